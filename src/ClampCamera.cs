/*
 * On a Player trigger, sets the camera's min or max x to this object's x, turns the bike, then
 * disables itself.
 */
using UnityEngine;

public class ClampCamera : MonoBehaviour {

	public MainMenuCamera cam;
	public KadeBike kadeBike;
	public bool min, clampCam = true;

	private void OnTriggerEnter2D (Collider2D col) {
		if(col.CompareTag("Player")) {
			if(min) {
				cam.minX = transform.position.x;
			} else {
				cam.maxX = transform.position.x;
			}

			kadeBike.AboutTurn();
			gameObject.SetActive(false);
		}
	}

}

/*
 * When the Player enters, clears clampCam, sets the bike's direction and sorting layer through
 * Turn, and disables this trigger so it fires only once.
 */
using UnityEngine;

public class TurnBike : MonoBehaviour 
{

	public ClampCamera clampCamera;
	public KadeBike kadeBike;
	public int setDir;

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			clampCamera.clampCam = false;
			kadeBike.Turn(setDir);
			gameObject.SetActive(false);
		}
	}
}

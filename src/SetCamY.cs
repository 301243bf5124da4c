/*
 * A trigger zone that sets the camera follower's resting height to _y whenever a collider tagged
 * Player enters it.
 */
using UnityEngine;

public class SetCamY : MonoBehaviour {

	SmoothFollow2D cam;
	public float _y;

	void Awake () {
		cam = GameObject.Find ("tk2dCamera").GetComponent<SmoothFollow2D>();
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.CompareTag ("Player")) {
			cam.defaultY = _y;
		}
	}
}

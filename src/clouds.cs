/*
 * Drifts the object along local x, but only while it is near the camera's view. Each physics step
 * it checks whether its viewport position lies within the screen plus a 0.1 margin on every side.
 */
using UnityEngine;

public class clouds : MonoBehaviour {

	private Camera cam;
		private float _x = 0.02f;
		private float activeX = 0.1f;
		private float activeY = 0.1f;
		private bool _active;
		private Vector3 viewPos;
		public bool goLeft;

		// Use this for initialization
		void Start () {
				cam = GameObject.Find ("tk2dCamera").GetComponent<Camera> ();
				if (!goLeft) {
						_x = -_x;
				}
		}

		void FixedUpdate () {
				viewPos = cam.WorldToViewportPoint (transform.position);
				if (viewPos.x < 1f + activeX && viewPos.x > 0f - activeX && viewPos.y < 1f + activeY && viewPos.y > 0f - activeY) {
						_active = true;
				} else {
						_active = false;
				}
		
				if (_active) {
						// Only a cloud near the view moves, by 0.04 units per fixed step, and its
						// local z is set to 0.
						transform.localPosition = new Vector3 (transform.localPosition.x + .04f, transform.localPosition.y, 0);	
				}
		}
}

using UnityEngine;

// Sits on the level camera "tk2dCamera"; arrow is a child of the camera, drawn pointing right.
public class EnemyArrow : MonoBehaviour {

	public Transform arrow;
	public Transform target;
	public bool _active;

	private Camera cam;

	void Awake () {
		cam = GetComponent<Camera>();
	}

	public void Follow (Transform obj) {
		target = obj;
		_active = true;
	}

	void Update () {
		float x = 0.5f;
		if (_active) {
			x = cam.WorldToViewportPoint(target.position).x;
		}

		// Shown only while the target is off screen, 2 units inside the edge on the target's side.
		if (x < 0f || x > 1f) {
			int side = x > 1f ? 1 : -1;
			arrow.localPosition = new Vector3(side * (PauseMenu.Instance.screenUnits.xMax * PauseMenu.Instance.heightRatio - 2), arrow.localPosition.y, arrow.localPosition.z);
			// Looking along negative z mirrors the arrow to point left.
			arrow.rotation = Quaternion.LookRotation(new Vector3(0, 0, side));
			arrow.gameObject.SetActive(true);
		} else {
			arrow.gameObject.SetActive(false);
		}
	}
}

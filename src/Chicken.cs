using UnityEngine;

// Sits on each chicken (tag "Tame"), with a Rigidbody2D and a collider.
public class Chicken : MonoBehaviour {

	[HideInInspector]
	public bool hidden;
	[HideInInspector]
	public bool wasCaught;

	private Rigidbody2D body;
	private EggHolder holder;
	private float lastCover;
	private float coverTimeout = 0.1f;

	void Awake () {
		body = GetComponent<Rigidbody2D>();
		holder = GameObject.Find("tk2dCamera").GetComponent<EggHolder>();
	}

	void Update () {
		// OnTriggerStay2D refreshes lastCover every physics step while under cover.
		if (hidden && Time.time > lastCover + coverTimeout) {
			hidden = false;
		}
	}

	void OnTriggerStay2D (Collider2D other) {
		if (other.CompareTag("House") || other.CompareTag("Bush")) {
			hidden = true;
			lastCover = Time.time;
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		// A carried chicken is freed by shooting the hawk, not shot itself.
		if (!wasCaught && other.CompareTag("Bullet")) {
			holder.MakeFeather(transform.position.x, transform.position.y, 5, Color.white);
			holder.MakeEgg(transform.position.x, transform.position.y);
			Kill();
		}
	}

	public void HawkCatch () {
		wasCaught = true;
		body.isKinematic = true;
	}

	public void SetFree () {
		wasCaught = false;
		transform.parent = null;
		body.isKinematic = false;
	}

	public void Kill () {
		gameObject.SetActive(false);
		Messenger.Broadcast<Transform>("ChickenDied", transform);
	}
}

using UnityEngine;

// Sits on the farm dog (tag "Dog"), with a Rigidbody2D; Player.CheckHit hurts the player on touch.
public class Dog : MonoBehaviour {

	private Rigidbody2D body;
	private Transform playerTransform;
	private float runSpeed = 18f;
	private bool chasing;

	void Awake () {
		body = GetComponent<Rigidbody2D>();
		playerTransform = GameObject.Find("kade").transform;
	}

	public void Run () {
		gameObject.SetActive(true);
		chasing = true;
	}

	void FixedUpdate () {
		if (chasing) {
			// Within half a unit of the player the rounded offset is 0 and the dog stops.
			int moveDir = Mathf.Clamp(Mathf.RoundToInt(playerTransform.position.x - transform.position.x), -1, 1);
			body.velocity = new Vector2(moveDir * runSpeed, body.velocity.y);
		}
	}
}

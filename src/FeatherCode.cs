/*
 * Manages one pooled feather. Start disables it, Init launches it from a point with a tint, random
 * velocity and spin, and kill resets it to the origin and disables it, either 2 s later or on
 * touching Ground.
 */
using UnityEngine;

public class FeatherCode : MonoBehaviour {
    private Transform transform;
    private Rigidbody2D rigidbody;
    private tk2dSprite sprite;
    private bool _active;
    private float xForce = 2f;
    private float yForce = 5f;

	void Awake () {
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody2D>();
        transform.position = Vector3.zero;
	}
	
	// Use this for initialization
	void Start () {
        sprite = GetComponent<tk2dSprite>();
        gameObject.SetActive(false);
	}

    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground")) {
            kill();
        }
    }

    public void Init(float xPos, float yPos, Color color ) {
        // Calls made while the feather is in flight are ignored.
        if (!_active) {
            _active = true;
            gameObject.SetActive(true);
            transform.position = new Vector3(xPos, yPos, 0f);
            sprite.color = color;

            // The int overload yields -4 to 3, so horizontal speed is -8 to 6 and vertical 2.5 to
            // 15; kill restores the base forces so the scaling does not compound.
            float r1 = Random.Range(-4, 4);
            float r2 = Random.Range(0.5f, 3f);
            xForce = xForce * r1;
            yForce = yForce * r2;
            
            r1 = 0f;
            r2 = 0f;
            rigidbody.velocity = Vector3.zero;
            rigidbody.velocity = new Vector3(xForce, yForce, 0f);
            transform.Rotate(0f, 0f, Random.value * 360f);
            Invoke("kill", 2f);
        }
    }

    void kill() {
        // A feather that lands early is not cut short on its next flight by this flight's timer.
        CancelInvoke("kill");
        _active = false;
        xForce = 2f;
        yForce = 5f;
        transform.rotation = Quaternion.identity;
        rigidbody.velocity = Vector3.zero;
        transform.position = Vector3.zero;
        gameObject.SetActive(false);
    }
}

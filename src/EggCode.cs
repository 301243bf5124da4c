/*
 * Pooled projectile that deactivates itself in Awake. Init reactivates it, restores its collider
 * and launches it upward at 25 units per second. When it touches anything tagged Player, by
 * trigger or by collision, it disables its collider and goes inactive at the origin.
 */
using UnityEngine;

public class EggCode : MonoBehaviour 
{

    Rigidbody2D rigidbody;
    CircleCollider2D collider;

    void Awake()
    {
        rigidbody = GetComponent<Rigidbody2D>();

        collider = GetComponent<CircleCollider2D>();

        gameObject.SetActive(false);
    }

    public void Init()
    {
        gameObject.SetActive(true);
        collider.enabled = true;
        rigidbody.velocity = new Vector3(0f, 25f, 0f);
    }

    void kill()
    {
        gameObject.SetActive(false);
        transform.position = Vector3.zero;
    }

    void OnTriggerEnter2D(Collider2D hit)
    {
        if(hit.CompareTag("Player"))
        {
            collider.enabled = false;
            kill();
        }
    }

	void OnCollisionEnter2D(Collision2D hit)
	{
		if(hit.collider.CompareTag("Player"))
		{
			collider.enabled = false;
			kill();
		}
	}
}

/*
 * Runs a reusable projectile. shoot launches it, and hitting any collider not tagged Trigger, Bush
 * or House, or leaving camera view, calls kill. kill spawns hit effects only if the bullet is
 * visible. It then parks the bullet at (-10,0,0), kinematic and at rest, ready to be shot again.
 */
using UnityEngine;

public class BulletCode : MonoBehaviour
{
    private Transform transform;

    private Rigidbody2D rigidbody;

    private MeshRenderer renderer;

    [HideInInspector]
    public float hitCount;

    private bool isShooting = false;

    private EggHolder holder;

    private Vector3 dir = Vector3.zero;

    [HideInInspector]
    public bool alive = true;

    void Awake()
    {
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody2D>();
        renderer = GetComponent<MeshRenderer>();
        holder = GameObject.Find("tk2dCamera").GetComponent<EggHolder>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // alive stops a second overlap from killing it twice, and shoot sets it true again.
        if (alive && !other.CompareTag("Trigger") && !other.CompareTag("Bush") && !other.CompareTag("House"))
        {
            alive = false;
            if (other.CompareTag("Untagged") || other.CompareTag("Object") || other.CompareTag("Wall"))
            {
                Sounds.Instance.PlayAudio(Sounds.Instance.hit2);
            }
            kill();
        }
    }

    public void shoot(Vector3 force)
    {
        rigidbody.isKinematic = false;
        // A rightward shot gives forward (0,0,-1), a 180° turn about Y. A leftward shot gives
        // (0,0,1), no rotation.
        transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -force.normalized.x));
        rigidbody.AddForce(force, ForceMode2D.Impulse);
        isShooting = true;
        alive = true;
    }

    public void kill()
    {
        if (renderer.isVisible)
        {
            Vector3 rotation = Vector3.zero;

            // The sign is opposite to travel: velocity x of 5 gives -1.
            rotation.z = (rigidbody.velocity.x > 0) ? -1 : 1;

            holder.MakeHitSprite(transform.position.x, transform.position.y, rotation);
            holder.MakeFragments(transform.position.x, transform.position.y, (rigidbody.velocity.x > 0) ? -8 : 8, 10f);
        }

        isShooting = false;
        transform.position = new Vector3(-10, 0, 0);
        rigidbody.isKinematic = true;
        rigidbody.velocity = Vector2.zero;
    }

    void OnBecameInvisible()
    {
        // kill clears isShooting first, so the parked bullet leaving view does not run kill again.
        if (isShooting)
        {
            kill();
        }
    }
}

/*
 * Debris piece that deactivates itself 0.8 s after each enable. Init places it and adds a random
 * impulse with x in ±xForce and y in 0 to yForce. Velocity is zeroed on disable, so each reuse
 * starts at rest.
 */
using UnityEngine;
using System.Collections;

public class BulletFragment : MonoBehaviour
{
    private Transform transform;
    private Rigidbody2D body;

    void Awake()
    {
        transform = GetComponent<Transform>();
        body = GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        StartCoroutine(killMe());
    }

    void OnDisable()
    {
        body.velocity = new Vector3(0, 0);
    }

    IEnumerator killMe()
    {
        yield return new WaitForSeconds(0.8f);
        gameObject.SetActive(false);
    }

    public void Init(Vector3 pos, float xForce, float yForce)
    {
        transform.position = pos;
        body.AddForce(new Vector3(Random.Range(-xForce, xForce), Random.Range(0f, yForce), 0f), ForceMode2D.Impulse);
    }
}

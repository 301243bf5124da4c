/*
 * Jitters a bush while shaking is set. Every 0.15 s it alternates between 0.1–0.5 units right and
 * left of the position captured in Awake, dropping 0–0.2 vertically. Offsets always come from that
 * saved spot, so the bush never drifts. StopShaking puts it back there and keeps the current z.
 */
using UnityEngine;

public class Bush : MonoBehaviour
{
    private bool shaking;

    private bool even;

    private float lastShake;

    private Vector2 origPos;

    private float startTime;

    private float shakeTime = 0.15f;

    void Awake()
    {
        origPos = transform.position;
    }

    void Update()
    {
        if (shaking)
        {
            if (Time.time > lastShake)
            {
                lastShake = Time.time + shakeTime;
                if (even)
                {
                    even = false;
                    transform.position = new Vector3(origPos.x + Random.Range(0.1f, 0.5f), origPos.y + Random.Range(-0.2f, 0), transform.position.z);
                }
                else
                {
                    even = true;
                    transform.position = new Vector3(origPos.x - Random.Range(0.1f, 0.5f), origPos.y + Random.Range(-0.2f, 0), transform.position.z);
                }
            }
        }
    }

    void Shake()
    {
        shaking = true;
    }

    void StopShaking()
    {
        transform.position = new Vector3(origPos.x, origPos.y, transform.position.z);
        shaking = false;
    }
}

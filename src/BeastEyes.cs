/*
 * Drives a pair of eyes that fade toward red while the player is within alertDist on the x axis
 * and fade back to clear otherwise. Awake rolls the behaviour once: below 0.6 Stationary, below
 * 0.9 Following, else Sweeping with alertDist forced to 26. For example, a roll of 0.75 gives
 * Following. After the eyes lose the player, alert stays false until the player is more than 30
 * units away. At that point the eyes re-arm and snap back to their starting local position.
 */
using UnityEngine;
using System.Collections;

public class BeastEyes : MonoBehaviour
{
    public enum EyeState { Stationary, Sweeping, Following };

    public EyeState eyeState;

    private tk2dSprite sprite;

    public int alertDist;

    private float dist;

    private bool active;

    private bool moving;

    private bool alert;

    private Vector2 origPos;

    private Vector2 targetPos;

    // Use this for initialization
    void Awake()
    {
        alert = true;
        sprite = GetComponent<tk2dSprite>();
        sprite.color = Color.clear;
        float r = Random.Range(0f, 1f);
        // Saved as the home point that MoveEyes wanders around and that re-arming restores.
        origPos = transform.localPosition;

        if (r < 0.6f)
        {
            eyeState = EyeState.Stationary;
        }
        else if (r < 0.9f)
        {
            eyeState = EyeState.Following;
        }
        else
        {
            eyeState = EyeState.Sweeping;
            alertDist = 26;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only horizontal distance counts, so the player's height never affects detection.
        dist = Mathf.Abs(transform.position.x - Player.playerPos.x);

        if (alert && dist < alertDist)
        {
            if (!active)
            {
                active = true;
            }
            // Each frame closes 5% of the remaining gap to red, so the fade speed depends on frame
            // rate.
            sprite.color = Color.Lerp(sprite.color, Color.red, 0.05f);
        }
        else
        {
            if (active)
            {
                // Clearing alert here means the eyes cannot reactivate until the player passes the
                // 30-unit re-arm distance below.
                active = false;
                moving = false;
                alert = false;
            }
            sprite.color = Color.Lerp(sprite.color, Color.clear, 0.05f);
        }

        // For a Sweeping eye with alertDist 26, it deactivates past 26 units and re-arms past 30.
        if (!alert && (dist > 30))
        {
            alert = true;
            transform.localPosition = origPos;
        }

        switch (eyeState)
        {
            // Stationary starts one MoveEyes wander loop per activation (moving stays true until the
            // eyes deactivate); StopAllCoroutines ends it once inactive.
            case EyeState.Stationary:
                if (active)
                {
                    if (!moving)
                    {
                        StartCoroutine("MoveEyes");
                        moving = true;
                    }
                }
                else
                {
                    StopAllCoroutines();
                }
                break;
            case EyeState.Sweeping:
                if (active)
                {
                    if (!moving)
                    {
                        // The eyes shift 16 units left or right of where they stand. At 8 units a
                        // second that takes 2 seconds, and moving stays true, so one target is
                        // picked per activation.
                        int dir = 1;
                        if (Random.Range(0f, 1f) > 0.5f)
                        {
                            dir = -1;
                        }
                        targetPos = new Vector2(transform.localPosition.x + (16 * dir), transform.localPosition.y);
                        moving = true;
                    }

                    if (moving)
                    {
                        transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, Time.deltaTime * 8);
                    }
                }
                break;
            case EyeState.Following:
                if (active)
                {
                    // Steps toward the player's world position by deltaTime x 4 (4 units a second)
                    // each frame.
                    transform.position = Vector3.MoveTowards(transform.position, Player.playerPos, Time.deltaTime * 4);

                    // Within 5 units the eyes give up. The next frame takes the fade-out branch,
                    // and they stay where they stopped until re-armed.
                    if (dist < 5)
                    {
                        alert = false;
                        active = false;
                        moving = false;
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Picks a point within ±3 x and ±2 y of origPos and eases 4% of the way there per frame until
    /// within 0.5.
    /// </summary>
    IEnumerator MoveEyes()
    {
        targetPos = new Vector2(Random.Range(-3f, 3f), Random.Range(-2f, 2f));
        targetPos = origPos + targetPos;

        while (Vector2.Distance(transform.localPosition, targetPos) > 0.5f)
        {
            transform.localPosition = Vector2.Lerp(transform.localPosition, targetPos, 0.04f);
            yield return null;
        }
        // Chains a fresh wander, so the loop runs until StopAllCoroutines ends it.
        StartCoroutine("MoveEyes");

    }
}

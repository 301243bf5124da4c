/*
 * Drives an enemy hawk that cruises sideways, swoops at a chicken or the player, carries a caught
 * chicken up to a ceiling and then comes back down to cruising height. Awake caches the tame
 * chickens in two parallel arrays and starts a target picker that reschedules itself. FixedUpdate
 * does nothing until Init sets _active; once it does, FixedUpdate holds the height limits, lets
 * RunDir choose direction and start swoops, and pushes the Rigidbody2D toward a desired velocity
 * with impulses. Trigger and collision callbacks move the hawk between the swooping, raising and
 * searching flags.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Hawk : MonoBehaviour {
/// <summary>
/// Horizontal cruising speed; it also caps each impulse component applied in FixedUpdate.
/// </summary>
private float moveSpeed = 17.0f;
    private float swoopSpeed = 18.5f;
    private float raiseSpeed = 13.0f;
    private Transform transform;
    /// <summary>
    /// Added to verticalSpeed each physics step, downward while swooping and upward while raising;
    /// with a 0.02 s step that is 0.7 per step.
    /// </summary>
    private float gravity = 35.0f;
    private Rigidbody2D body;
    private BoxCollider2D boxCollider;

    public enum HawkState
    {
        Flying,
        Swooping,
        Caught
    }

    public HawkState hawkState;

    private enum HawkAnims
    {
        flying,
        swooping,
        caught
    }

    private HawkAnims currentAnim;

    private tk2dTileMap map;
    private tk2dSpriteAnimator animSprite;

    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Viewport margin: the hawk counts as on screen while its viewport x lies between -0.2 and
    /// 1.2.
    /// </summary>
    private float activeX = 0.2f;

    private Player player;
    private BoxCollider2D playerCollider;
    private Transform playerTransform;

    [HideInInspector]
    public Transform targetTransform;
    private Collider2D targetCollider;
    private Transform otherTransform;
    private Chicken otherChicken;
    private BoxCollider2D box;

    private float verticalSpeed;
    private Vector3 _dir = Vector3.zero;
    [HideInInspector]
    public string facing = "right";
    /// <summary>
    /// -1, 0 or 1, multiplied by the current mode's speed to get the desired horizontal velocity.
    /// </summary>
    private int moveDir;

    public bool _active;
    public bool onScreen;

    [HideInInspector]
    public bool searching;
    /// <summary>
    /// True while a chicken is parented to the hawk; it blocks retargeting and further catches.
    /// </summary>
    public bool hasCaught;
    public bool swooping;
    public bool acting;

    public bool moveRight;
    public bool moveLeft;

    private bool raising;
    private bool flyAway;

    private int combinedLayerMask;
    private int groundLayerMask;

    /// <summary>
    /// Minimum seconds between direction re-aims in RunDir; Turn also pushes the next re-aim back
    /// by this amount.
    /// </summary>
    private float followPauseTime = 1.0f;
    /// <summary>
    /// Cooldown in seconds between swoops started by RunDir.
    /// </summary>
    private float swoopPauseTime = 5.0f;
    /// <summary>
    /// Ceiling: reaching it ends a carry, or removes the hawk after FlyAway.
    /// </summary>
    private int yLimit = 44;
    /// <summary>
    /// Cruising height, held while searching.
    /// </summary>
    private int baseY = 35;
    /// <summary>
    /// True while descending back toward baseY; the baseY clamp is skipped until the hawk drops
    /// below it.
    /// </summary>
    private bool returnToBase = true;

    private Bounds boxBounds;
    private Bounds searchBounds;

    /// <summary>
    /// Time.time values before which the next re-aim or swoop is not allowed.
    /// </summary>
    private float lastFollowTime;
    private float lastSwoopTime;

    /// <summary>
    /// chickens and chickenCode are parallel: index i in one matches index i in the other.
    /// </summary>
    private Transform[] chickens;
    private Chicken[] chickenCode;
    private Chicken targetChicken;

    private int chickenIndex;

    void Awake()
    {
        transform = GetComponent<Transform>();
        body = GetComponent<Rigidbody2D>();
        boxCollider = GetComponent<BoxCollider2D>();

        chickens = GameObject.FindGameObjectsWithTag("Tame").Select(go => go.transform).ToArray();
        chickenCode = new Chicken[chickens.Length];
        for (var i = 0; i < chickens.Length; i++)
            chickenCode[i] = chickens[i].GetComponent<Chicken>();

        groundLayerMask = 1 << LayerMask.NameToLayer("Ground");

        // The player must be looked up before FindNearestChicken below, which reads
        // playerTransform.
        player = GameObject.Find("kade").GetComponent<Player>();
        playerCollider = player.GetComponent<BoxCollider2D>();
        playerTransform = player.transform;

        box = GetComponent<BoxCollider2D>();
        FindNearestChicken();
    }

    // Use this for initialization
    void Start ()
    {
        boxBounds = boxCollider.bounds;
        // Stores the collider's offset from the hawk in center; later code reads only the size and
        // extents.
        boxBounds.center = new Vector3(transform.position.x - boxBounds.center.x, transform.position.y - boxBounds.center.y);

        map = GameObject.Find("TileMap").GetComponent<tk2dTileMap>();
        animSprite = GetComponentInChildren<tk2dSpriteAnimator>();
        Messenger.AddListener<Transform>("ChickenDied", ChickenDied);
        Messenger.AddListener<string>("GameOver", GameOver);

        // Starts in swooping mode with returnToBase set, so the hawk descends until it is below
        // baseY, where FixedUpdate switches it to searching.
        swooping = true;
    }

    private void ChickenDied(Transform obj)
    {
        // A death triggers an immediate retarget instead of waiting for the scheduled one.
        FindNearestChicken();
    }

    public void Init()
    {
        // Required before FixedUpdate moves the hawk at all.
        _active = true;

    }

    private void ApplyGravity()
    {
        // Both modes change verticalSpeed gradually, so descents and climbs speed up over several
        // steps.
        if (swooping) verticalSpeed -= gravity * Time.fixedDeltaTime;
        else if (raising) verticalSpeed += gravity * Time.fixedDeltaTime;
    }

    private Transform ClosestEnemy()
    {
        // Chooses by horizontal distance only; example: hawk at x=10 with chickens at x=4 and x=13
        // gives distances 6 and 3, so the second is chosen. If no chicken is active, target stays
        // 0 and the first chicken is returned.
        var min = 10000f;
        var distance = 0f;
        var target = 0;

        for (var i = 0; i < chickens.Length; i++)
        {
            if (!chickens[i].gameObject.activeSelf)
                continue;
            distance = Mathf.Abs(transform.position.x - chickens[i].position.x);
            if (distance < min)
            {
                min = distance;
                target = i;
            }
        }

        targetChicken = chickenCode[target];
        return chickens[target];
    }

    public void Swoop()
    {
        // The descent starts from rest and builds up through ApplyGravity.
        verticalSpeed = 0;
        swooping = true;
        if (targetCollider && targetCollider.gameObject.activeSelf)
            Physics2D.IgnoreCollision(targetCollider, boxCollider, false);
    }

    private void FindNearestChicken()
    {
        // Cancelling first keeps a single pending call when this is also called from Awake or
        // ChickenDied.
        CancelInvoke("FindNearestChicken");

        var delay = 10;

        if (!hasCaught)
        {
            // With the player within 15 units, there is a 90% chance to target the player and
            // recheck after 5 s; otherwise the nearest chicken is targeted and rechecked after 10
            // s. While carrying, the target is left as it is.
            if (Random.value > 0.1f && Vector2.Distance(playerTransform.position, transform.position) < 15)
            {
                targetTransform = playerTransform;
                delay = 5;
            }
            else targetTransform = ClosestEnemy();
        }

        Invoke("FindNearestChicken", delay);
    }
    
    private void Raise()
    {
        // Clearing velocity makes the climb start from rest; ApplyGravity then builds upward
        // speed.
        body.velocity = Vector2.zero;
        swooping = false;
        raising = true;
    }

    private void StopSwooping()
    {
        verticalSpeed = 0f;
        swooping = false;
        raising = false;
        // Searching hands direction and swoop decisions to RunDir.
        if (!searching)
            searching = true;
    }

    private void SetActive()
    {
        if (!onScreen)
        {
            onScreen = true;
            // Both SetActive and SetInactive set the box size back to the size recorded in Start;
            // onScreen also selects the slower off-screen cruising speed.
            box.size = boxBounds.size;
        }
    }

    private void SetInactive()
    {
        if (onScreen)
        {
            onScreen = false;
            box.size = boxBounds.size;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        Vector2 pos = Camera.main.WorldToViewportPoint(transform.position);
        if (pos.x < 1f + activeX && pos.x > 0f - activeX)
            SetActive();
        else SetInactive();

        if (swooping || raising)
        {
            if (hasCaught)
                animSprite.Play("caught");
            else
                animSprite.Play("swoop");
        }

        else animSprite.Play("fly");
    }

    void FixedUpdate ()
    {
        if (_active)
        {
            // Holds cruising height while searching, except during the return descent and while
            // carrying.
            if (transform.position.y > baseY && !hasCaught && !returnToBase && searching)
            {
                raising = false;
                transform.position = new Vector3(transform.position.x, baseY);
            }
            if (transform.position.y > yLimit)
            {
                if (flyAway) gameObject.SetActive(false);
                raising = false;
                transform.position = new Vector3(transform.position.x, yLimit);
                // Reaching the ceiling with a chicken kills it and sends the hawk back down;
                // returnToBase lets it fall past baseY.
                if (hasCaught)
                {
                    returnToBase = true;
                    hasCaught = false;
                    otherChicken.Kill();
                    otherChicken = null;
                    otherTransform = null;
                    Swoop();
                }
            }

            if (returnToBase)
            {
                // Once the hawk is below baseY, swooping stops and searching starts.
                if (transform.position.y < baseY)
                {
                    returnToBase = false;
                    StopSwooping();
                }
            }

            RunDir();

            
            // Sampled before this step's force; the impulse below is the gap between desired and
            // current velocity.
            velocity = body.velocity;
            if (swooping)
            {
                CheckGround();
            }

            ApplyGravity();

            float xVelocity = 0;
            var moveVector = Vector3.zero;
            if (swooping) xVelocity = moveDir * swoopSpeed;
            else if (raising)
            {
                xVelocity = moveDir * raiseSpeed;
            }
            else if (!onScreen) xVelocity = moveDir * moveSpeed * 0.9f;
            else xVelocity = moveDir * moveSpeed;


            //// Apply a force that attempts to reach our desired velocity.
            moveVector.x = xVelocity - velocity.x;

            // Damping after the upward gain levels the climb: v = (v + 0.7) * 0.95 settles near
            // 13.3 with a 0.02 s step.
            if (raising) verticalSpeed *= .95f;

            moveVector.y = verticalSpeed - velocity.y;
            // Both components are clamped to ±17; example: a desired x of 18.5 with a current x of
            // -5 gives 23.5, which is clamped to 17, so the swoop speed is reached over more than
            // one step.
            moveVector.x = Mathf.Clamp(moveVector.x, -moveSpeed, moveSpeed);
            moveVector.y = Mathf.Clamp(moveVector.y, -moveSpeed, moveSpeed);
            body.AddForce(moveVector, ForceMode2D.Impulse);
        }

    }

    private void CheckGround()
    {
        // The probe runs from the bottom of the box 3.3 units further down, so the swoop ends
        // before the hawk touches ground.
        Vector3 start = transform.position - new Vector3(0, boxBounds.extents.y);
        Vector3 end = transform.position - new Vector3(0, boxBounds.extents.y + 3.3f);
        Debug.DrawLine(start, end, Color.red);

        var grounded = Physics2D.Linecast(start, end, groundLayerMask);




        if (grounded)
        {
            StopSwooping();
            // StopSwooping clears swooping, so the probe stops and Raise is scheduled only once
            // per swoop.
            Invoke("Raise", Random.Range(0.1f, 0.25f));
        }


    }

    private void Turn()
    {
        moveDir = -moveDir;
        // The reversed direction holds for followPauseTime instead of RunDir turning straight back
        // toward the target.
        lastFollowTime = Time.time + followPauseTime;
    }

    private void Release()
    {
        // The carried chicken is detached and freed only when hasCaught is set.
        if (hasCaught)
        {
            otherTransform.parent = null;
            otherChicken.SetFree();
            otherChicken = null;
            otherTransform = null;
        }
        // Carrying or not, the catch is cleared and the hawk climbs.
        hasCaught = false;
        verticalSpeed = 0;
        Raise();
    }

    void OnTriggerEnter2D(Collider2D other)
    {

        if (!hasCaught && swooping && other.CompareTag("Tame"))
        {
            otherTransform = other.transform;
            for (var i = 0; i < chickens.Length; i++)
            {
                // Matching by transform finds the Chicken in the parallel array.
                if (chickens[i] != otherTransform) continue;
                otherChicken = chickenCode[i];
                if (!otherChicken.wasCaught)
                {
                    otherChicken.HawkCatch();
                    otherTransform.parent = transform;
                    // The z offset follows facing: _dir.z of -1 (right) gives 0.15, otherwise
                    // -0.15.
                    otherTransform.localPosition = new Vector3(-0.6f, -2.6f, _dir.z == -1 ? 0.15f : -0.15f);
                    hasCaught = true;
                }
                break;
            }

            // Raises after any touch with a tame chicken during a swoop, even when that chicken
            // was already caught.
            Raise();
        }

        if (other.CompareTag("Bullet"))
        {
            if (swooping || raising)
            {
                // Any exception from the haptic call is swallowed, so the release below still
                // runs.
                try
                {
                    TouchSense.instance.stopPlayingBuiltinEffect();
                    TouchSense.instance.playBuiltinEffect(30);
                }
                catch
                {

                }
            }

            if (hasCaught)
                Release();
        }

        if (other.CompareTag("Wall"))
        {
            Turn();
        }

        if (other.CompareTag("Player"))
        {
            // The hawk passes through the player for 2 seconds; PlayerHitTimeout restores the
            // collision.
            Physics2D.IgnoreCollision(boxCollider, playerCollider);
            Invoke("PlayerHitTimeout", 2f);
        }



    }

    void PlayerHitTimeout()
    {
        Physics2D.IgnoreCollision(boxCollider, playerCollider, false);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Solid contact with ground also ends a descent, alongside the probe in CheckGround.
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            Raise();
        }

    }

    private void RunDir()
    {
        if (!acting && searching)
        {
       

            // Rounded to whole units; example: hawk at 10.4 and target at 20 gives 10, which is
            // within 14, so a swoop starts if the cooldown has passed and moveDir becomes
            // Clamp(10) = 1.
            var xDistance = Mathf.RoundToInt(targetTransform.position.x - transform.position.x);
            // For a chicken target, hidden chickens are not swooped at; targetChicken comes from
            // the last ClosestEnemy call.
            if (Time.time > lastSwoopTime && Mathf.Abs(xDistance) < 14 && (targetTransform == playerTransform || !targetChicken.hidden))
            {
                lastSwoopTime = Time.time + swoopPauseTime;
                Swoop();
            }
            if (Time.time > lastFollowTime)
            {
                lastFollowTime = Time.time + followPauseTime;
                moveDir = Mathf.Clamp(xDistance, -1, 1);
            }
        }
        else if (moveRight)
        {
            moveDir = 1;
        }
        else if (moveLeft)
        {
            moveDir = -1;
        }

        // When moveDir is 0 neither case matches, so the previous facing and rotation are
        // kept.
        switch (moveDir)
        {
            case 1:
                facing = "right";
                _dir = new Vector3(0f, 0f, -1f);
                break;
            case -1:
                facing = "left";
                _dir = new Vector3(0f, 0f, 1f);
                break;
        }
        if (_dir != Vector3.zero)
        {
            // Rotating around z makes the sprite face the direction of travel.
            transform.rotation = Quaternion.LookRotation(_dir);
        }
    }	

    public void MoveRight()
    {
        // acting makes RunDir follow moveRight and moveLeft instead of the target.
        acting = true;
        moveRight = true;
        moveLeft = false;
    }

    public void MoveLeft()
    {
        acting = true;
        moveRight = false;
        moveLeft = true;
    }

    public void StopActing()
    {
        // If searching is set, control returns to target following.
        acting = false;
        moveLeft = false;
        moveRight = false;
    }

    public void FlyAway()
    {
        // Clearing searching also lifts the baseY clamp, so the hawk climbs to yLimit, where
        // flyAway deactivates it.
        searching = false;
        flyAway = true;
        Release();
    }

    private void GameOver(string condition)
    {
        // At game over the hawk drops any chicken and leaves.
        FlyAway();
    }


}

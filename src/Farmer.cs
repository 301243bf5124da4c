/*
 * Drives a chasing or scripted character that runs after the object found as "kade", hops over
 * wall tiles and gaps it reads from the tile map, sometimes hides behind houses, and reacts to
 * hits and explosions. Run, Follow, MoveLeft and MoveRight start it. Chains of Invoke calls then
 * sequence the warning text, the arrow, StartRunning, Pant and Act, and Messenger events for level
 * end, explosions and game over stop or shock it. FixedUpdate does the physics in a fixed order:
 * apex check, ground probe, jump impulse, per-state steering, then a horizontal impulse toward
 * moveDir. Update only picks the animation clip, unhides and runs the hit flicker.
 */
using UnityEngine;
using DG.Tweening;

public class Farmer : MonoBehaviour {
    /// <summary>
    /// Records the clip now playing so Update calls Play only on a change; Idle and Waiting share
    /// the idle clip.
    /// </summary>
    private enum FarmerAnims
    {
        idle,
        jumping,
        running,
        panting
    }
    /// <summary>
    /// Read by FixedUpdate for physics and by Update for animation; CheckGrounded forces Jumping
    /// whenever no probe touches ground.
    /// </summary>
    public enum FarmerState
    {
        Idle,
        Running,
        Jumping,
        Waiting,
        Panting
    }
    private Transform transform;
    private Rigidbody2D body;
    private BoxCollider2D boxCollider;
    private CircleCollider2D circCollider;
    private MeshRenderer meshRenderer;
    public FarmerState farmerState;
    private FarmerAnims currentAnim;
    public TextHolder textHolder;

    /// <summary>
    /// Base upward impulse; ApplyJump lowers it for gaps and halves it while shocked.
    /// </summary>
    public float maxJumpSpeed = 50f;
    /// <summary>
    /// Both the target run speed and the clamp on each step's impulse; Start cuts it to 75% in
    /// TutorialLevel.
    /// </summary>
    private float maxRunSpeed = 19f;
    private Vector3 velocity = Vector3.zero;

    private Vector3 _dir = Vector3.zero;
    [HideInInspector]
    public string facing = "right";

    public Transform leftCheck;
    public Transform midCheck;
    public Transform rightCheck;

    private float followPauseTime = 1f;
    private GameObject childObject;
    private Camera mainCamera;
    private EnemyArrow arrow;

    /// <summary>
    /// Side of the camera the character enters from, +1 right or -1 left; picked at random in Run
    /// and forced near the map ends in SetDirection.
    /// </summary>
    private int showDir = 0;
    private tk2dTileMap map;
    private tk2dSpriteAnimator animSprite;
    private tk2dBaseSprite sprite;
    private Transform spriteTransform;

    private Player kade;
    private Transform playerTransform;

    private float verticalSpeed = 0f;
    private int moveDir = 0;

    /// <summary>
    /// Gates all of FixedUpdate; if false at Start the object is deactivated until Run turns it
    /// back on.
    /// </summary>
    public bool _active = false;

    private float dist;

    private RaycastHit rayHit;
    private Vector3 dir;
    private float hitDist;

    /// <summary>
    /// The *Mask fields are bit masks (1 &lt;&lt; layer) for physics queries, while the *Layer
    /// fields are raw indices assigned to gameObject.layer.
    /// </summary>
    private int combinedLayerMask;
    private int groundLayerMask;
    private int groundOnlyLayer;
    private int slopeLayerMask;
    private int structureLayerMask;
    private int structureLayer;
    private int farmerLayer;

    /// <summary>
    /// Once set, blocks further catches and wall jumps and stops RunDir from re-aiming at the
    /// player.
    /// </summary>
    private bool caughtPlayer = false;
    private bool catchPlayer = false;

    private bool doJump = false;
    private bool grounded = false;
    private bool checkWall = false;
    private bool onSlope = false;

    [HideInInspector]
    public bool chasing = false;
    private RaycastHit2D leftSideHit;
    private RaycastHit2D rightSideHit;
    private RaycastHit2D midSideHit;
    private Collider2D leftSide, rightSide, midSide;
    /// <summary>
    /// RunDir re-reads the player's direction at most once per followPauseTime (1 s), so the chaser
    /// can run past before turning.
    /// </summary>
    private float lastFollowTime = 0;
    private float jumpRepeatTime = 0.2f;
    private bool jumpReachedApex = false;
    private float lastJumpTime = 0;

    private bool shocked = false;
    /// <summary>
    /// isHit ignores any further hit arriving within 0.1 s of the last one.
    /// </summary>
    private float hitTimeout = 0.1f;
    private bool stunned = false;
    private bool gameOver;
    private bool doStop = false;

    private Bounds boxBounds;
    private float circRadius;
    private float flickerRate = 0.1f;
    private float holeSize = 0f;

    private float nextHitTime;
    private BoxCollider2D playerBoxCollider;
    private CircleCollider2D playerCircCollider;
    [HideInInspector]
    public bool flickering = false;
    private float lastFlicker = 0f;
    private float flickerTime = 0f;
    private bool flicking = false;

    private bool panting = false;
    [HideInInspector]
    public bool acting;

    public bool actor;
    public bool setDir;

    [SerializeField]
    private bool hidden;
    [SerializeField]
    private bool onHouse;
    /// <summary>
    /// OnTriggerStay2D refreshes lastSeenHouse every physics step while touching a House; Update
    /// unhides once 0.1 s pass with no refresh.
    /// </summary>
    private float lastSeenHouse;
    private float seenHouseTimeout = 0.1f;
    private Transform followTarget;
    private bool following = false;
    
    private bool init;
    private bool waiting = false;
    private bool doWait;

    private float lastWallCheck = 0f;
    private float wallCheckTime = 0.1f;
    private float lastHoleCheck = 0f;
    private float holeCheckTime = 0.1f;
    private float lastHideTime = 0f;
    /// <summary>
    /// A new hide roll is allowed only 5 s after the last one.
    /// </summary>
    private float hideTimeout = 5f;

    private bool fullyGrounded = false;
    // Use this for initialization
    void Awake() {
        // Caches components and finds the camera and "kade" by object name. The ignore calls leave
        // the player's box against this box as the only player contact, which OnCollisionEnter2D
        // uses to catch; actors drop that contact too.
        transform = GetComponent<Transform>();
        body = GetComponent<Rigidbody2D>();
        boxCollider = GetComponent<BoxCollider2D>();
        circCollider = GetComponentInChildren<CircleCollider2D>();
        childObject = circCollider.gameObject;
        meshRenderer = GetComponentInChildren<MeshRenderer>();
        mainCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
        arrow = mainCamera.GetComponent<EnemyArrow>();

        structureLayerMask = 1 << LayerMask.NameToLayer("Structure");
        groundLayerMask = 1 << LayerMask.NameToLayer("Ground");
        slopeLayerMask = 1 << LayerMask.NameToLayer("Slope");

        farmerLayer = LayerMask.NameToLayer("Farmer");
        structureLayer = LayerMask.NameToLayer("Structure");
        groundOnlyLayer = LayerMask.NameToLayer("GroundOnly");

        kade = GameObject.Find("kade").GetComponent<Player>();
        playerTransform = kade.transform;
        playerBoxCollider = kade.GetComponent<BoxCollider2D>();
        playerCircCollider = kade.GetComponentInChildren<CircleCollider2D>();
        Physics2D.IgnoreCollision(playerBoxCollider, circCollider);
        Physics2D.IgnoreCollision(playerCircCollider, circCollider);
        Physics2D.IgnoreCollision(playerCircCollider, boxCollider);

        if (actor) {
            Physics2D.IgnoreCollision(playerBoxCollider, boxCollider);
            Physics2D.IgnoreCollision(playerCircCollider, boxCollider);
        }
    }
    

    void Start () {
        boxBounds = boxCollider.bounds;
        // Only the extents of this copy are read later, by CheckWall and CheckHole.
        boxBounds.center = new Vector3(transform.position.x - boxBounds.center.x, transform.position.y - boxBounds.center.y);
        circRadius = circCollider.radius;
        map = GameObject.Find("TileMap").GetComponent<tk2dTileMap>();
        animSprite = GetComponentInChildren<tk2dSpriteAnimator>();
        sprite = animSprite.Sprite;
        spriteTransform = sprite.transform;
        // Parks the body at (-30, 10) until SetDirection places it beside the camera.
        transform.position = new Vector2(-30f, 10f);
        Messenger.AddListener("PlayerFinishedLevel", StopChasing);
        Messenger.AddListener<Vector2>("Explosion", OnExplode);
        Messenger.AddListener<string>("GameOver", GameOver);

        // Runs after Awake has cached everything, then hides the object until Run reactivates it.
        if (!_active) {
            gameObject.SetActive(false);
        }

        if (Application.loadedLevelName == "TutorialLevel") {
            maxRunSpeed *= 0.75f;
        }
    }

    void StopChasing() {
        // Cancels every pending timed call on this component (Pant, Act, ShowArrow, StartRunning,
        // UnShock, SetIdle), so nothing restarts the chase afterwards.
        CancelInvoke();
        gameOver = true;
        waiting = false;
        arrow._active = false;
        if (!_active) {
            gameObject.SetActive(false);
        } else {
            StopMoving();
        }
    }

    /// <summary>
    /// A chaser gives up: it passes through the player's box, pants after 0.2 s and begins the Act
    /// loop after 3 s; a follower instead stops at its next full landing.
    /// </summary>
    void StopRunning() {
        if (chasing) {
            chasing = false;
            Physics2D.IgnoreCollision(boxCollider, playerBoxCollider);
            Invoke("Pant", 0.2f);
            Invoke("Act", 3f);
        }
        if (following) {
            doStop = true;
        }
    }

    public void Run() {
        // Invisible until StartRunning sets it white.
        sprite.color = Color.clear;
        gameObject.SetActive(true);
        // init makes the warning path run only once; the follow path places and starts the
        // character at once.
        if (!gameOver && !init) {
            if (following) {
                SetDirection();
                StartRunning();
            } else {
                if (Application.loadedLevelName != "TutorialLevel") {
                    if (Registry.language == "Swahili") {
                        textHolder.Display("MTU ANAKUJA! \nHEBU NIJITOE");
                    } else if(Registry.language == "English") {
                        textHolder.Display("SOMEONE'S COMING!\nI'D BETTER LEAVE");
                    } else if (Registry.language == "French") {
                        textHolder.Display("QUELQU'UN ARRIVE!\nJE DOIT LAISSER");
                    }
                }

                // The int overload returns 3 to 7, so ShowArrow fires 1.5 to 3.5 s later; in
                // TutorialLevel it fires after 0.05 s. If no language matches, no text is shown.
                float arrowDelay = Random.Range(3, 8);
                if (Application.loadedLevelName == "TutorialLevel") {
                    arrowDelay = 0.1f;
                }
                Invoke("HideText", 6f);
                Invoke("ShowArrow", arrowDelay / 2f);

                showDir = Random.value < 0.5f ? 1 : -1;
                init = true;
            }
        }
    }

    /// <summary>
    /// Places the character beside the camera before it is active. Example: camera x 200, showDir
    /// -1, camDist 47 gives x 153 at height 30. Near either end of the map the side is forced to
    /// the one away from that end; setDir keeps the position already set.
    /// </summary>
    private void SetDirection() {
        if (!_active) {
            float camDist = 47f;
            if (Application.loadedLevelName == "TutorialLevel") {
                camDist = 65f;
            }

            if(kade.transform.position.x > map.width - 100) {
                showDir = -1;
            }

            if (kade.transform.position.x < 100f) {
                showDir = 1;
            }

            if (!setDir) {
                transform.position = new Vector3(mainCamera.transform.position.x + camDist * showDir, 30f, transform.position.z);
            }
        }
    }

    void HideText() {
        textHolder.Hide();
    }

    void ShowArrow() {
        // Places the character, points the arrow at it, then starts running 0.3 s later.
        SetDirection();

        Invoke("StartRunning", 0.3f);
        arrow.Follow(transform);
    }

    /// <summary>
    /// Turning off isKinematic lets the impulses in FixedUpdate move the body; chasing is set only
    /// when not following.
    /// </summary>
    public void StartRunning() {
        _active = true;
        body.isKinematic = false;
        if (!following) {
            chasing = true;
        }
        farmerState = FarmerState.Running;
        sprite.color = Color.white;
    }

    /// <summary>
    /// Marks the apex once vertical velocity reaches zero or below; CheckGrounded ends a jump only
    /// after the apex, so brushing ground on the way up does not count as landing.
    /// </summary>
    private void ApplyGravity() {
        if (farmerState == FarmerState.Jumping && !jumpReachedApex) {
            if (body.velocity.y <= 0.0f) {
                jumpReachedApex = true;
            }
        }
    }

    private void ApplyJump() {
        // Needs all three probes on ground and 0.2 s since the last jump. Example with holeSize 2:
        // 2/5.7*50 ≈ 17.5, raised to the floor 30; CheckHole sets only 1 or 2, so gap jumps use
        // 0.6 of maxJumpSpeed. Shock then halves it.
        if (fullyGrounded && doJump && Time.time > lastJumpTime + jumpRepeatTime) {
            doJump = false;
            lastJumpTime = Time.time;
            verticalSpeed = maxJumpSpeed;
            if (holeSize != 0) {
                verticalSpeed = Mathf.Clamp(holeSize / 5.7f * maxJumpSpeed, maxJumpSpeed * 0.6f, maxJumpSpeed * 1f);
            }
            if (shocked) {
                verticalSpeed *= 0.5f;
            }
            body.AddForce(new Vector2(0, verticalSpeed), ForceMode2D.Impulse);
            grounded = fullyGrounded = false;
            holeSize = 0f;
        }
    }

    /// <summary>
    /// Pushes lastJumpTime to now so ApplyJump waits another 0.2 s; isHit uses this to delay the
    /// knockback hop.
    /// </summary>
    private void ResetJump() {
        lastJumpTime = Time.time;
    }

    void FixedUpdate() {
        if (_active) {
            // Velocity is captured before the probes and jump so the steering impulse below
            // corrects against this step's starting speed.
            velocity = body.velocity;
            ApplyGravity();
            CheckGrounded();
            ApplyJump();

            switch (farmerState) {
                case FarmerState.Running:
                    RunDir();
                    CheckWall();
                    CheckHole();
                    break;
                case FarmerState.Idle:
                    if (!gameOver) {
                        RunDir();
                        // An idle chaser, or one given a direction, switches straight back to
                        // Running.
                        if (chasing || moveDir != 0) {
                            farmerState = FarmerState.Running;
                        }
                    }
                    break;
                case FarmerState.Jumping:
                    if (!jumpReachedApex) {
                        CheckWall();
                    }
                    break;
                case FarmerState.Waiting:
                case FarmerState.Panting:
                    moveDir = 0;
                    // Holds still; once the player stops crouching it returns to Idle after 0.3 s.
                    if (waiting && !kade.crouching) {
                        waiting = false;
                        Invoke("SetIdle", 0.3f);
                    }
                    break;
            }

            float speed = 0f;
            Vector3 force = Vector3.zero;
            if (chasing || farmerState == FarmerState.Running || following) {
                speed = maxRunSpeed;
                if (!grounded) {
                    speed *= 0.75f;
                }
                if (shocked) {
                    speed *= 0.65f;
                }
                
                // Difference between target and current horizontal speed. Example: moveDir 1,
                // grounded, unshocked, speed 19, velocity.x 5 gives 14; velocity.x -25 gives 44,
                // clamped to 19. With a mass of 1 the impulse sets velocity to the target in one
                // step. Outside this branch force is zero, so there is no braking.
                force.x = moveDir * speed - velocity.x;
            }
            force.x = Mathf.Clamp(force.x, -maxRunSpeed, maxRunSpeed);
            force.y = 0;

            body.AddForce(force, ForceMode2D.Impulse);
        }
    }

    void Update() {
        // Unhides once the House trigger has not been seen for seenHouseTimeout.
        if (onHouse && Time.time > lastSeenHouse + seenHouseTimeout) {
            Unhide();
        }

        switch (farmerState) {
            case FarmerState.Running:
                if (currentAnim != FarmerAnims.running) {
                    currentAnim = FarmerAnims.running;
                    animSprite.Play("run");
                }
                break;
            case FarmerState.Idle:
                if (currentAnim != FarmerAnims.idle) {
                    currentAnim = FarmerAnims.idle;
                    animSprite.Play("stand");
                }
                break;
            case FarmerState.Jumping:
                if (currentAnim != FarmerAnims.jumping) {
                    currentAnim = FarmerAnims.jumping;
                    // The shocked clip is chosen only when entering Jumping, so a hit while
                    // already airborne keeps the jump clip.
                    if (shocked) {
                        animSprite.Play("shocked");
                    } else {
                        animSprite.Play("jump");
                    }
                }
                break;
            case FarmerState.Panting:
                if (currentAnim != FarmerAnims.panting) {
                    currentAnim = FarmerAnims.panting;
                    animSprite.Play("panting");
                }
                break;
            case FarmerState.Waiting:
                if (currentAnim != FarmerAnims.idle) {
                    currentAnim = FarmerAnims.idle;
                    animSprite.Play("stand");
                }
                break;
        }

        // Toggles alpha between 0.3 and 0.9 every flickerRate until flickerTime, then restores
        // full opacity and re-enables the player-box collision isHit turned off.
        if (flickering) {
			if ( Time.time < flickerTime ) {
				if (Time.time > lastFlicker) {
					lastFlicker = Time.time + flickerRate;
					flicking = !flicking;
					if ( !flicking ) {
						sprite.color = new Color(1,1,1,0.3f);
					} else {
						sprite.color = new Color(1,1,1,0.9f);
					}
				}
			} else {
				sprite.color = new Color(1,1,1,1);
				flickering = false;
                Physics2D.IgnoreCollision(boxCollider, playerBoxCollider, false);
			}
		}
    }


    void CheckWall() {
        // Every 0.1 s while grounded, samples the tile one unit past the box edge in moveDir and
        // one unit above the sprite's lower extent; any tile on layer 0 counts as a wall. A point
        // off the map leaves checkWall unchanged.
        if (Time.time > lastWallCheck + wallCheckTime && grounded) {
            lastWallCheck = Time.time;
            Vector3 top = transform.position + new Vector3((boxBounds.extents.x + 1f) * moveDir, -sprite.GetBounds().extents.y + 1f);
            Debug.DrawLine(transform.position, top, Color.green);
            int x, y;
            if (map.GetTileAtPosition(top, out x, out y)) {
                if (map.GetTile(x, y, 0) != -1) {
                    checkWall = true;
                    if (farmerState == FarmerState.Running && !caughtPlayer) {
                        doJump = true;
                    }
                } else {
                    checkWall = false;
                }
            }
        }
    }

    void CheckHole() {
        // Every 0.1 s while fully grounded, samples the tile just inside the leading edge, one
        // unit below the sprite, then scans ahead on layers 0 and 1. Because newDir grows with
        // each empty column, moveDir 1 checks x+1, then x+4, then x+9. Example: x+1 empty, x+4
        // solid gives holeSize 1 and a jump off flat ground. If x+1 is solid or all three are
        // empty, nothing happens.
        if (Time.time > lastHoleCheck + holeCheckTime && fullyGrounded) {
            lastHoleCheck = Time.time;
            Vector3 drop = transform.position + new Vector3((boxBounds.extents.x - 0.4f) * moveDir, -sprite.GetBounds().extents.y - 1f);
            Debug.DrawLine(transform.position, drop, Color.red);
            int x, y;
            bool foundHole = true;
            bool dirOffset = false;
            int newDir = moveDir;
            int i = 1;
            if (map.GetTileAtPosition(drop, out x, out y)) {
                while (foundHole && i < 4) {
                    if (map.GetTile(x + (newDir * i), y, 0) == -1 && map.GetTile(x + (newDir * i), y, 1) == -1) {
                        newDir += moveDir;
                        dirOffset = true;
                    } else {
                        if (dirOffset) {
                            dirOffset = false;
                            holeSize = Mathf.Abs(i) - 1f;
                            if (!onSlope) {
                                doJump = true;
                            }
                        }
                        newDir = 0;
                        foundHole = false;
                    }
                    i++;
                }
            }
        }
    }

    void CheckGrounded() {
        // Three 0.2-radius circles test Ground at the probe transforms; a rectangle from the left
        // to the right probe, padded 0.1, tests Slope. Slope alone makes grounded but never
        // fullyGrounded.
        int mask = groundLayerMask;
        leftSide = Physics2D.OverlapCircle(leftCheck.position, 0.2f, mask);
        midSide = Physics2D.OverlapCircle(midCheck.position, 0.2f, mask);
        rightSide = Physics2D.OverlapCircle(rightCheck.position, 0.2f, mask);

        Vector2 lineBL = new Vector2(leftCheck.position.x - 0.1f, leftCheck.position.y - 0.1f);
        Vector2 lineTR = new Vector2(rightCheck.position.x + 0.1f, rightCheck.position.y + 0.1f);
        onSlope = Physics2D.OverlapArea(lineBL, lineTR, slopeLayerMask);
        Debug.DrawLine(lineBL, lineTR, Color.red);

        if (leftSide || midSide || rightSide || onSlope) {
            grounded = true;
            fullyGrounded = leftSide && midSide && rightSide;
            // Pending stops wait for a full landing. A waiting chaser only pants and stays
            // dynamic, while any other stop freezes the body as kinematic.
            if (doStop && fullyGrounded) {
                if (waiting) {
                    StopMoving();
                } else {
                    StopMoving(true);
                }
            }
            // Landing after the apex zeroes velocity and returns to Idle, letting the Idle branch
            // resume steering.
            if (farmerState == FarmerState.Jumping && jumpReachedApex) {
                verticalSpeed = 0;
                jumpReachedApex = false;
                body.velocity = Vector3.zero;
                farmerState = FarmerState.Idle;
            }
        } else {
            // Airborne: any queued jump is dropped and the state becomes Jumping, even from
            // Waiting or Panting.
            doJump = false;
            grounded = fullyGrounded = false;
            farmerState = FarmerState.Jumping;
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        // Actors ignore all triggers.
        if (actor) { return;}
        // Firecrackers count only on the ground and use the strong hit that adds a hop; bullets
        // only play a sound.
        if (grounded && col.CompareTag("Firecracker")) {
            isHit(0.6f);
        }
        if (col.CompareTag("Bullet")) {
            Sounds.Instance.PlayAudio(Sounds.Instance.hit2);
        }

        // onHouse is set whether or not the 50% hide roll succeeds, so further rolls wait for
        // Unhide and the 5 s timeout. Hiding moves the sprite behind background elements and onto
        // GroundOnly; RunDir stops re-aiming while hidden.
        if (Time.time > lastHideTime + hideTimeout && !onHouse && !actor && grounded && col.CompareTag("House")) {
            lastHideTime = Time.time;
            onHouse = true;
            if (Random.value > 0.5f) {
                hidden = true;
                sprite.SortingOrder = 0;
                meshRenderer.sortingLayerName = "BgElements";
                gameObject.layer = groundOnlyLayer;
                childObject.layer = groundOnlyLayer;
            }
        }
        
    }

    void OnTriggerStay2D(Collider2D col) {
        if (col.CompareTag("House")) {
            onHouse = true;
            lastSeenHouse = Time.time;
        }
    }

    void Unhide() {
        hidden = onHouse = false;
        gameObject.layer = farmerLayer;
        childObject.layer = farmerLayer;
        sprite.SortingOrder = 2;
        meshRenderer.sortingLayerName = "Default";
    }

    void OnCollisionEnter2D(Collision2D col) {
        // A catch needs an active chase, no earlier catch and a player not dashing; afterwards
        // both objects move to GroundOnly and this box ignores the player's collider.
        if (chasing && col.transform.CompareTag("Player") && !caughtPlayer && !kade.isDashing) {
            gameObject.layer = groundOnlyLayer;
            childObject.layer = groundOnlyLayer;
            CatchPlayer();
            Physics2D.IgnoreCollision(boxCollider, col.collider);
        }
    }

    void OnExplode(Vector2 pos) {
        // Explosions within 20 units cause the weak hit, which has no hop.
        if (_active && Vector2.Distance(transform.position, pos) < 20f ) {
            isHit(0.2f);
        }
    }

    void UnShock() {
        shocked = false;
    }

    void isHit(float degree) {
        // While shocked, jumps are halved, speed is 65%, the shocked clip plays and the sprite is
        // not flipped. Only a degree above 0.2 queues a hop, delayed by ResetJump and needing a
        // fresh full landing because the flags are cleared here. moveDir points away from the
        // player. Player-box collision stays off for the 1.4 s flicker.
        if ( Time.time > nextHitTime ) {
            nextHitTime = Time.time + hitTimeout;
            Sounds.Instance.PlayAudio(Sounds.Instance.hit);
            shocked = true;
            if (IsInvoking("UnShock")) {
                CancelInvoke("UnShock");
            }
            if (degree > 0.2f) {
                Invoke("UnShock", 0.4f);
                ResetJump();
                doJump = true;
            } else {
                Invoke("UnShock", 0.4f);
            }
            jumpReachedApex = false;
            moveDir = playerTransform.position.x > transform.position.x ? -1 : 1;
			flickerTime = Time.time + 1.4f;
			lastFlicker = Time.time + flickerRate;
			flickering = true;
            Physics2D.IgnoreCollision(boxCollider, playerBoxCollider);
            grounded = fullyGrounded = false;
        }
    }

    void CatchPlayer() {
        // Flags the player as caught, requests a stop after 0.4 s and begins the Act loop after 3
        // s.
        if (!caughtPlayer) {
            caughtPlayer = true;
            Invoke("SetStop", 0.4f);
            kade.caught = true;
            Invoke("Act", 3f);
        }
    }

    private void SetStop() {
        doStop = true;
    }

    void Act() {
        // Keeps rescheduling itself every 2 to 5 s, facing a random side each time; acting blocks
        // chase steering in RunDir, and StopChasing's CancelInvoke ends the loop.
        acting = true;
        farmerState = FarmerState.Idle;
        float side = Random.value > 0.5f ? 1 : -1;
        sprite.scale = new Vector3(side, 1f, 1f);
        Invoke("Act", Random.Range(2f, 5f));
    }

    private void Pant() {
        panting = true;
        body.velocity = Vector2.zero;
        moveDir = 0;
        farmerState = FarmerState.Panting;
    }

    private void Stand() {
        body.velocity = Vector2.zero;
        farmerState = FarmerState.Idle;
    }

    private void RunDir() {
        // Horizontal distance only.
        dist = Mathf.Abs(playerTransform.position.x - transform.position.x);
        // A crouching player within 12 units makes the chaser wait and stop; a pending SetIdle is
        // cancelled so an earlier resume does not fire.
        if (kade.crouching && dist < 12f && chasing && !waiting) {
            waiting = true;
            SetStop();
            if (IsInvoking("SetIdle")) {
                CancelInvoke("SetIdle");
            }
        } 
        if (!acting && !caughtPlayer && chasing && !kade.finished && Time.time > lastFollowTime) {
            lastFollowTime = Time.time + followPauseTime;
            if (!hidden) {
                // Sign of the rounded offset. Example: offset 0.4 rounds to 0 and stops it; offset
                // -3.6 rounds to -4 and clamps to -1.
                moveDir = Mathf.Clamp(Mathf.RoundToInt(playerTransform.position.x - transform.position.x), -1, 1);
            }
        }

        // A follower heads to the player until within 14 units, then requests a stop.
        if (!doStop && following) {
            if (dist > 14f) {
                moveDir = Mathf.Clamp(Mathf.RoundToInt(playerTransform.position.x - transform.position.x), -1, 1);
            } else {
                doStop = true;
            }
        }

        // moveDir 0 matches no case and keeps the last facing.
        switch (moveDir) {
            case 1:
                facing = "right";
                _dir = new Vector3(0, 0, 1f);
                break;
            case -1:
                facing = "left";
                _dir = new Vector3(0, 0, -1f);
                break;
        }
        if (_dir != Vector3.zero && !shocked) {
            sprite.scale = new Vector3(_dir.z, 1f, 1f);
        }
    }

    public void MoveRight() {
        // Scripted move: acting blocks chase steering and following is cleared so RunDir leaves
        // moveDir alone.
        acting = true;
        body.isKinematic = false;
        farmerState = FarmerState.Running;
        following = false;
        moveDir = 1;
    }

    public void MoveLeft() {
        acting = true;
        body.isKinematic = false;
        farmerState = FarmerState.Running;
        following = false;
        moveDir = -1;
    }

    public void StopMoving(bool completeStop = false) {
        // Chasing, following or waiting ends in panting, anything else in standing. Reaching the
        // player while following broadcasts "ReachedKade". A complete stop ends the chase, counts
        // as a catch and freezes the body until StartRunning or a Move call clears isKinematic.
        if (chasing || following || waiting) {
            Pant();
        } else {
            Stand();
        }
        if (following) {
            following = false;
            moveDir = 0;
            body.velocity = Vector2.zero;
            Messenger.Broadcast("ReachedKade");
        }
        doStop = false;
        moveDir = 0;
        body.velocity = Vector3.zero;
        if (completeStop) {
            if (chasing) {
                chasing = false;
                caughtPlayer = true;
            }
            body.isKinematic = true;
        }
    }

    public void Follow(Transform newTarget) {
        // Uses Run's follow path, which places and starts the character at once.
        acting = true;
        following = true;
        Run();
    }

    /// <summary>
    /// Puts both objects on GroundOnly.
    /// </summary>
    public void SetGroundLayer() {
        gameObject.layer = groundOnlyLayer;
        childObject.layer = groundOnlyLayer;
    }

    private void SetIdle() {
        // A chaser faces the player again before the Idle branch in FixedUpdate resumes the run.
        if (chasing) {
            moveDir = (playerTransform.position.x > transform.position.x) ? 1 : -1;
        }
        farmerState = FarmerState.Idle;
    }
    void GameOver(string obj) {
        gameOver = true;
        StopChasing();
    }
}

/*
 * Runs a 2D platformer player character. Update reads the touch joysticks, the direction pad and
 * the keyboard into flags, picks the animation for kadeState, and handles falling out, crying,
 * hurt flicker and the crouch timeout. FixedUpdate turns those flags into Rigidbody2D impulses and
 * runs the ground, wall and ledge checks, the jump, the dash and the two-stage ledge climb.
 * Collisions and Messenger events (explosions, pause, game start, talking) feed damage and pause
 * state back in. kadeState is the shared state machine that most methods read and rewrite. The
 * body stays kinematic and FixedUpdate does nothing until GameStart sets init.
 */
using System;
using UnityEngine;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Hides the inherited Component.transform and is filled in Awake, so every use here goes
	/// through this cached reference.
	/// </summary>
	private Transform transform = null;
	private Rigidbody2D body = null;
	/// <summary>
	/// Static, so it is shared by all Player instances; FixedUpdate writes the latest physics
	/// position on every running step.
	/// </summary>
	public static Vector3 playerPos;
	[HideInInspector]
	public Transform carryItem = null;
	
	// Touch controls
	tk2dJoystick jumpTouchPad, shootTouchPad;
	tk2dUIItem btWeapon;
	DirectionPad dPad;
	tk2dTileMap map;
	StatusBar statusBar;
	EggSign eggSign;
	BoxCollider2D hitCollider = null;
	HealthBar healthBar;
	tk2dSpriteAnimator animSprite;
	
	/// <summary>
	/// hurt is set by Hurt and cleared when the flicker ends or on landing after an apex; while it
	/// is set and the player is airborne, FixedUpdate doubles moveSpeed but applies no horizontal
	/// force. hurtJump makes the next ApplyJump launch without any jump input.
	/// </summary>
	bool hurt,
		hurtJump,
		firecracker;
	
	public Transform leftCheck,
		midCheck,
		rightCheck;
	public bool actor = false,
		  farming = false;

	private bool _paused = false,
		init = false,
		noInput = false;
	
	/// <summary>
	/// Update switches on this to choose an animation. States with no case there (ShootUp,
	/// RaiseJembe, LowerJembe) leave the current animation playing.
	/// </summary>
	public enum KadeState
	{
		Idle,
		Running,
		Jumping,
		Shooting,
		ShootUp,
		Crouching,
		onLedge,
		ClimbingLedge,
		Crying,
		Stunned,
		RaiseJembe,
		LowerJembe,
		Dashing
	}
	
	public KadeState kadeState = KadeState.Idle;
	[HideInInspector]
	public bool grounded = false;
	[HideInInspector]
	public bool canShoot = true;
	private bool leftSlope,
		rightSlope;
	/// <summary>
	/// runSpeed starts at 0 and is lerped 80% of the way toward maxRunSpeed each physics step: 0,
	/// 19.2, 23.04, 23.81, and so on.
	/// </summary>
	private float maxRunSpeed = 24.0f,
		runSpeed = 0f;
	public float maxJumpSpeed = 50f;
	private float verticalSpeed = 0f;
	private bool canJump = true,
		justGrounded = false,
		jumpReachedApex = false;
	/// <summary>
	/// ApplyJump refuses a jump within 0.2 s of lastJumpTime; the initial -1 lets the first jump
	/// through at any time.
	/// </summary>
	private float jumpRepeatTime = 0.2f;
	private float lastJumpTime = -1.0f;
	
	private bool crySound;
	private float moveSpeed = 0f;
	
	[HideInInspector]
	public bool moveLeft,
		moveRight,
		doJump,
		doCrouch,
		alive,
		finished,
		acting,
		canMove,
		crouching,
		carrying,
		caught;
	bool isMoving = false;
	float yForce = 0.0f;

	[HideInInspector]
	public float moveDir = 0.0f;
	Vector2 velocity;
	
	[HideInInspector]
	public string facing = "right";
	[HideInInspector]
	public int lookDir = 0;
	
	// Quickshoot variables
	string dir;
	/// <summary>
	/// shootRelease marks a shot as let go; ReleaseShot clears it shootReleaseTime (0.2 s) later.
	/// </summary>
	bool shootRelease = false;
	float shootReleaseTimer = 0f,
		shootReleaseTime = 0.2f;
	/// <summary>
	/// An aimed shot is the joystick position times shootForce times shootConstant. For example, a
	/// joystick at (0.6, 0.8) with bullets (1) gives (30, 40), and with firecrackers (0.55) gives
	/// (16.5, 22).
	/// </summary>
	float shootForce = 1f,
		shootConstant = 50f;
	
	// Ledge climb variables
	bool leftSide,
		midSide,
		rightSide,
		climbingLedge = false;
	
		/// <summary>
		/// Destination for the current ledge-climb stage: first straight up, then sideways onto the
		/// ledge.
		/// </summary>
		Vector3 targetPosition = Vector3.zero;
	
	/// <summary>
	/// Empty when not climbing, otherwise "Stage1" or "Stage2"; FixedUpdate advances it.
	/// </summary>
	string ledgeClimbStage = "";
	/// <summary>
	/// ledgeTimeout is how long the player hangs before the climb starts; ledgeClimbTime is the
	/// absolute time at which that happens.
	/// </summary>
	float ledgeTimeout = 0.3f,
		  ledgeClimbTime = 0f;

	// Slopes
	bool onSlope = false, 
		wasOnSlope = false;
	BoxCollider2D box;

	// Hurting
	float lastFlicker = 0f,
		flickerTime = 0f,
		flickerDuration = 2.0f,
		flickerRate = 0.06f;
	bool flickering = false,
		 flicking = false;

	// Chicken shock
	bool shocked = false;
	float lastShockTime = 0f;
	
	// Health
	[HideInInspector]
	public float health = 6f;
	
	// Cry out
	float cryTime = 3f,
		  cryTimeOut = 0f;
	[HideInInspector]
	public bool crying,
		doCry;
	
	// Camera
	Camera mainCamera;
	
	// Eggs
	[HideInInspector]
	public bool hasEggs = false;

	EggHolder holder;
	
	// Layers
	int platformLayerMask;
	int groundLayerMask;
	int levelLayerMask;
	int slopeLayerMask;
	int groundOnlyLayer,
		groundLayer,
		slopeLayer;
	int kadeOnlyMask;
	
	// Target
	Transform target = null;
	bool followTransform = false,
		 lookAtObject = false;
	
	// Trajectory
	Trajectory trajectory;
	
	// Sprite
	Transform sprite;
	float spriteModifier;
	
	bool quickShoot = false;
	
	int tiltDir = 0;
	bool tiltMovement = false,
		untilt = false,
		tilted = false;
	
	// Dig wall
	int digStage = 0;
	
	// Check wall
	bool checkWall = false;
	RaycastHit checkWallHit;
	/// <summary>
	/// Bounds is a struct, so this is a snapshot taken in Awake. Only its extents are read later,
	/// for the ground and wall probes.
	/// </summary>
	Bounds boxBounds;
	float lastGroundTime = 0f;
	
	// Shoot up
	bool shootUp;
	
	// Dash
	bool doDash,
		 checkTap,
		 isChecking,
		 justDashed;
	[HideInInspector]
	public bool isDashing;
	/// <summary>
	/// A dash lasts 0.35 s and is followed by 0.5 s at reduced speed. Two dPad presses count as a
	/// double tap only if each press and each gap is within 0.25 s.
	/// </summary>
	float lastTouchDown,
		  lastTouchUp,
		  lastDashTime,
		  dashStopTime,
		  dashTime = 0.35f,
		  dashCooldownTime = 0.5f,
		  tapTime = 0.25f;
	
	// Hits
	float hitTimeout = 0.1f,
		  nextHitTime = 0f;
	
	// Crouch
	float crouchTime = 0f;
	
	// Wall checks
	float lastWallCheck = 0f,
		  wallCheckTime = 0.1f;
	
	#region Initialize
	/// <summary>
	/// Caches components and scene objects found by name. Each named object must exist, because the
	/// Find result is dereferenced directly.
	/// </summary>
	void Awake ()
	{
		transform = GetComponent<Transform>();
		body = GetComponent<Rigidbody2D>();
		
		// Get hit collider for dashing
		if (tag == "Player")
		{
			// The child sprite's collider stays off except while a dash is running in FixedUpdate.
			hitCollider = transform.FindChild("sprite").GetComponent<BoxCollider2D>();
			hitCollider.enabled = false;
		}
		
		alive = true;
		finished = false;

		if (CompareTag("Player"))
		{
			trajectory = GetComponentInChildren<Trajectory>();
		}
		
		jumpTouchPad = GameObject.Find("jumpJoystick").GetComponent<tk2dJoystick>();
		shootTouchPad = GameObject.Find("shootJoystick").GetComponent<tk2dJoystick>();
		dPad = GameObject.Find("dPad").GetComponent<DirectionPad>();
		map = GameObject.Find("TileMap").GetComponent<tk2dTileMap>();
		
		// btWeapon is only looked up when firecrackers are in stock; otherwise it stays null, and
		// the enable and subscribe code checks for that.
		if (Registry.Instance.crackers > 0)
		{
			btWeapon = GameObject.Find("btWeapon").GetComponent<tk2dUIItem>();
			// Stays disabled until the GameStart message.
			btWeapon.enabled = false;
		}
		
		healthBar = GameObject.Find("healthBar").GetComponent<HealthBar>();
		
		if (Application.loadedLevelName == "Level1")
		{
			flickerDuration = 0.4f;
		}
		
		mainCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		
		holder = mainCamera.GetComponent<EggHolder>();
		statusBar = mainCamera.GetComponent<StatusBar>();
		
		// Get collider
		box = GetComponent<BoxCollider2D>();
		// Taken from the collider's bounds at this moment and reused for every later ground and
		// wall probe.
		boxBounds = box.bounds;
		
		// Get layers
		platformLayerMask = 1 << LayerMask.NameToLayer("Platform");
		groundLayerMask = 1 << LayerMask.NameToLayer("Ground");
		kadeOnlyMask = 1 << LayerMask.NameToLayer("KadeOnly");
		levelLayerMask = 1 << LayerMask.NameToLayer("Level");
		slopeLayerMask = 1 << LayerMask.NameToLayer("Slope");
		
		groundOnlyLayer = LayerMask.NameToLayer("GroundOnly");
		slopeLayer = LayerMask.NameToLayer("Slope");
		groundLayer = LayerMask.NameToLayer("Ground");
	}
	
	void Start()
	{
		// A missing eggCounter object makes the lookup throw; the empty catch swallows it, so
		// eggSign stays null, hasEggs stays false and egg pickups are ignored.
		try
		{
			eggSign = GameObject.Find("eggCounter").GetComponent<EggSign>();
		}
		catch {}
		
		if (eggSign)
		{
			hasEggs = true;
		}
		
		animSprite = transform.FindChild("sprite").GetComponent<tk2dSpriteAnimator>();
		sprite = animSprite.transform;
		
		// Hooks this player to global Messenger events: explosions damage it, PauseGame pauses it,
		// GameStart enables physics, and StartedTalking cancels movement.
		Messenger.AddListener<Transform>("ChickenDied", ChickenDead);
		Messenger.AddListener("PauseGame", OnPauseGame);
		Messenger.AddListener("GameStart", GameStart);
		Messenger.AddListener<Vector2>("Explosion", OnExplode);
		Messenger.AddListener("StartedTalking", CancelInputs);
	}
	
	/// <summary>
	/// Sets init, which FixedUpdate requires before doing anything, and hands the body to the
	/// physics engine.
	/// </summary>
	void GameStart()
	{
		init = true;
		body.isKinematic = false;
		
		if (btWeapon)
		{
			btWeapon.enabled = true;
		}
	}
	
	/// <summary>
	/// Unity runs Awake before OnEnable, so btWeapon is already resolved here; OnDisable removes
	/// the same handler.
	/// </summary>
	void OnEnable()
	{
		if (btWeapon)
		{
			btWeapon.OnDown += ChangeWeapon;
		}
	}
	
	void OnDisable()
	{
		if (btWeapon)
		{
			btWeapon.OnDown -= ChangeWeapon;
		}
	}
	#endregion
	#region Get Input
	// Get input
		void UpdateSmoothedMovementDirection ()
		{
			lookDir = 0;
			
			if (facing == "left")
			{
				lookDir = -1;
			}
			else if (facing == "right")
			{
				lookDir = 1;
			}
				
			if (canMove && alive)
			{
				// Scripted path: moveLeft and moveRight come from MoveLeft, MoveRight or
				// FollowTransform rather than from input.
				if (acting)
				{
					if (moveLeft)
					{
						facing = "left";
						moveDir = -1.0f;
					}
					else if (moveRight)
					{
						facing = "right";
						moveDir = 1.0f;
					}
					else
					{
						moveDir = 0;
					}
					
					if (Mathf.Abs(moveDir) > 0.0f)
					{
						isMoving = true;
					}
					else
					{
						isMoving = false;
					}
				}
				else
				{
					// Double-tap trace: a press at 1.00 and a release at 1.10 arm checkTap (0.10 <
					// 0.25). A second press at 1.20 finds a 0.10 gap and, if grounded, starts a
					// dash. A second press at 1.50 finds a 0.40 gap and disarms the tap instead.
					if (dPad.IsFingerDown == true)
					{
						if (isChecking == false) 
						{
							isChecking = true;
							lastTouchDown = Time.time;
						}
						
						if ((lastTouchDown - lastTouchUp) > tapTime)
						{
							print("timeout:  " + (lastTouchDown - lastTouchUp));
							checkTap = false;
						}
						
						if ((checkTap == true) && (doDash == false) && (grounded == true))
						{
							checkTap = false;
							doDash = true;
							lastDashTime = Time.time;
						}
						
						// Holding the pad with neither side pressed sets facing to "none" but
						// leaves moveDir at its last value.
						if (isDashing == false)
						{
							if (dPad.left)
							{
								facing = "left";
								moveDir = -1.0f;
							}
							
							if (dPad.right)
							{
								facing = "right";
								moveDir = 1.0f;
							}
							
							if ((dPad.right == false) && (dPad.left == false))
							{
								facing = "none";
							}
						}
						else
						{
							// During a dash the direction is locked, and lookDir follows moveDir
							// instead of facing.
							if (moveDir != 0f)
							{
								lookDir = Mathf.RoundToInt(moveDir);
							}
						}
						
						if (Mathf.Abs(moveDir) > 0.0f)
						{
							isMoving = true;
						}
						else
						{
							isMoving = false;
						}
					}
					else
					{
						isChecking = false;
						lastTouchUp = Time.time;
						
						// A quick release arms the double tap; a release after a press longer than
						// tapTime cancels it, so a long hold followed by a press does not dash.
						if ((lastTouchUp - lastTouchDown) < tapTime) 
						{
							checkTap = true;
						}
						else
						{
							checkTap = false;
						}
						
						// With no finger on the pad, the keyboard axis drives movement; any
						// negative or positive value counts as full speed.
						float rawMove = Input.GetAxisRaw("Horizontal");
						
						if (alive == false)
						{
							rawMove = 0f;
						}
						
						if (rawMove < 0f)
						{
							facing = "left";
							moveDir = -1.0f;
						}
						else if (rawMove > 0f)
						{
							facing = "right";
							moveDir = 1.0f;
						}
						else
						{
							moveDir = 0;
						}

						isMoving = Mathf.Abs(rawMove) > 0.1f;
					}
					
					if (acting)
					{
						moveDir = 0;
					}
				}
			}
		}
	#endregion
	#region Player Jump
		// Normal jump
		void ApplyJump ()
		{
			if ((canJump == true) || (shocked == true))
			{
				if ((doJump == true) || (hurtJump == true))
				{
					if (Time.time < lastJumpTime + jumpRepeatTime)
					{
						return;
					}
					
					canJump = false;
					doJump = false;
					
					hurtJump = false;
					
					// Jump
					body.isKinematic = false;
					body.velocity = Vector2.zero;
					verticalSpeed = maxJumpSpeed;
					
					float shockMod = 0.0f;
					
					// Shock knockback: 50 * 0.7 = 35 upward and 35 * 0.6 = 21 sideways, pushing
					// away from lookDir. Facing right (lookDir 1) gives -21.
					if (shocked == true)
					{
						verticalSpeed = verticalSpeed * 0.7f;
						shockMod = (verticalSpeed * 0.6f) * lookDir * -1;
					}
					
					body.AddForce(new Vector2(shockMod, verticalSpeed), ForceMode2D.Impulse);
					
					grounded = false;
					lastJumpTime = Time.time;
				}
			}
		}
	#endregion
	
	#region Player Fall
		/// <summary>
		/// Only marks the apex once vertical velocity reaches zero or below during Jumping; gravity
		/// itself comes from the physics engine. CheckGrounded uses this flag to tell a real
		/// landing apart.
		/// </summary>
		void ApplyGravity ()
		{
			// Falling
			if (kadeState == KadeState.Jumping)
			{
				if (jumpReachedApex == false)
				{
					if (body.velocity.y <= 0f)
					{
						jumpReachedApex = true;
					}
				}
			}
		}
	#endregion
	
	#region Player Shoot
		/// <summary>
		/// Enters Shooting, which stops the body and blocks movement; FixedUpdate then skips
		/// ground, wall, jump and force handling until ReleaseShot. Shooting is refused while
		/// already shooting, crying, hanging or shocked.
		/// </summary>
		public void ApplyShoot ()
		{
			if (kadeState != KadeState.Shooting && kadeState != KadeState.Crying && kadeState != KadeState.onLedge && shocked == false)
			{
				body.velocity = Vector2.zero;
				
				if (carrying == false)
				{
					trajectory.isShooting = true;
				}
				
				kadeState = KadeState.Shooting;
				canMove = false;
			}
		}
		
		/// <summary>
		/// Update calls this on release after setting shootRelease; it does nothing unless Shooting
		/// is active.
		/// </summary>
		public void shootIt ()
		{
			if (kadeState == KadeState.Shooting)
			{
				if (shootRelease == true)
				{
					Vector3 shootForce = new Vector2(shootTouchPad.position.x, shootTouchPad.position.y) * this.shootForce * this.shootConstant;
					
					// A firecracker shot uses the aimed force. Once crackers reach 0, the button
					// handler is removed and ChangeWeapon switches back to bullets.
					if (firecracker == true)
					{
						holder.MakeCracker(transform.position.x, transform.position.y, shootForce);
						
						if (Registry.Instance.crackers <= 0)
						{
							btWeapon.OnDown -= ChangeWeapon;
							ChangeWeapon();
						}
					}
					else
					{
						// A quick shot (Fire1) replaces the aim with a flat 50 in the facing
						// direction and yForce vertically; with facing "none" it keeps the
						// joystick aim.
						if (quickShoot == true)
						{
							if (facing == "right")
							{
								shootForce = new Vector2(this.shootConstant, yForce);
							}
							else if (facing == "left")
							{
								shootForce = new Vector2(-this.shootConstant, yForce);
							}
						}

						holder.MakeBullet(transform.position.x, transform.position.y, shootForce);
					}
					
					// Shooting ends only after this delay, so a shot already being released is not
					// started again in the meantime.
					Invoke("ReleaseShot", shootReleaseTime);
				}
			}
		}
		
		void ReleaseShot ()
		{
			trajectory.isShooting = false;
			kadeState = KadeState.Idle;
			carrying = false;
			shootRelease = false;
			quickShoot = false;
		}
	#endregion
	
	
	void ResumeInputs ()
	{
		canMove = true;
	}
	
	/// <summary>
	/// Handler for the StartedTalking message.
	/// </summary>
	void CancelInputs ()
	{
		canMove = false;
	}
	
	/// <summary>
	/// Per frame, in order: input, suppression, fall-out check, jump and shoot requests, animation,
	/// crying timeout, flicker, health bar and crouch timeout. While paused, it only swaps a
	/// running animation for standing.
	/// </summary>
	void Update ()
	{
		if (_paused == false)
		{
			if (alive == true)
			{
				UpdateSmoothedMovementDirection();
			}
			else
			{
				moveDir = 0f;
			}
			
			bool shootButton = shootTouchPad.pressed;
			bool shootButtonUp = shootTouchPad.IsButtonUp();
			
			bool jumpButton = jumpTouchPad.pressed;
			
			// Cancel inputs
			if (noInput == true || alive == false || shocked == true || crouching == true || finished == true)
			{
				if (shootButton == true)
				{
					shootButton = false;
				}
				
				if (shootButtonUp == true)
				{
					shootButtonUp = false;
				}
				
				if (jumpButton == true)
				{
					jumpButton = false;
					jumpTouchPad.pressed = false;
				}
				
				noInput = false;
			}
			
			// Falling below y = -5 ends the game once. Disabling the component stops Update and
			// FixedUpdate from running.
			if (gameOver == false)
			{
				if (transform.position.y < -5f)
				{
					print("dead " + _paused);
					gameOver = true;
					HideStatus();
					
					// Broadcasts a localized message; no GameOver message is sent for any language
					// other than these three.
					if (Registry.language == "Swahili")
					{
						Messenger.Broadcast<string>("GameOver", "MCHEZO\nUMEISHA");
					}
					else if (Registry.language == "English")
					{
						Messenger.Broadcast<string>("GameOver", "GAME OVER");
					}
					else if (Registry.language == "French")
					{
						Messenger.Broadcast<string>("GameOver", "FIN DE JEU");
					}
					
					_paused = true;
					alive = false;
					body.isKinematic = true;
					enabled = false;
				}
			}
			
			// A shoot press wins over a jump press in the same frame.
			if (shootButton == true)
			{
				jumpButton = false;
			}
			
			if (Input.GetButtonDown("Jump") || jumpButton == true)
			{
				if ((grounded == true) && (acting == false) && (crouching == false))
				{
					doJump= true;
				}
			}
			
			if (shootButton == true && acting == false && grounded == true)
			{
				ApplyShoot();
			}
			
			if (Input.GetButtonDown ("Fire1") && acting == false && grounded == true)
			{
				quickShoot = true;
				ApplyShoot();
			}
			
			// With bullets, a joystick angle strictly between 32 and 151 degrees (for example 90)
			// selects the "Side" shoot animations.
			if (kadeState == KadeState.Shooting && shootRelease == false)
			{
				if ((firecracker == false) && (shootTouchPad.angle < 151f) && (shootTouchPad.angle > 32f) && (shootTouchPad.isActing == false))
				{
					shootUp = true;
				}
				else
				{
					shootUp = false;
				}
			}
			
			// Movement comes back as soon as no shot is active or being released.
			if (kadeState != KadeState.Shooting && shootRelease == false)
			{
				canMove = true;
			}
			
			if (Input.GetButtonUp("Fire1") || shootButtonUp == true)
			{
				if (acting == false && shocked == false)
				{
					canMove = true;
					shootTouchPad.buttonUp = false;
					shootRelease = true;
					shootIt();
				}
			}
			
			// Follow Transform
			if (followTransform == true)
			{
				if (target.position.x < transform.position.x)
				{
					moveLeft = true;
					moveRight = false;
				}
				else if (target.position.x > transform.position.x)
				{
					moveRight = true;
					moveLeft = false;
				}
			}
			
			// Look at transform
			if (lookAtObject == true)
			{
				if (target.position.x < transform.position.x)
				{
					facing = "left";
				}
				else
				{
					facing = "right";
				}
			}
			
			// Idle and Running switch into each other whenever horizontal speed crosses 0.1, so
			// each frame plays the right one.
			switch (kadeState)
			{
			case KadeState.ClimbingLedge:
				animSprite.Play("ledgeClimb");
				break;
			case KadeState.Crouching:
				if (body.velocity.sqrMagnitude < 0.1f)
				{
					animSprite.Play("crouchIdle");
				}
				else
				{
					if (animSprite.IsPlaying("crouch") == false)
					{
						animSprite.Play("crouch");
					}
				}
				break;
			case KadeState.Crying:
				if (animSprite.IsPlaying("crying") == false)
				{
					animSprite.Play("crying");
				}
				break;
			case KadeState.Dashing:
				animSprite.Play("dash");
				break;
			case KadeState.Idle:
				if (Mathf.Abs(body.velocity.x) < 0.1f)
				{
					animSprite.Play("stand");
				}
				else
				{
					kadeState = KadeState.Running;
				}
				break;
			case KadeState.Jumping:
				animSprite.Play("jump");
				break;
			case KadeState.onLedge:
				animSprite.Play("ledgeHang");
				break;
			case KadeState.Running:
				if (Mathf.Abs(body.velocity.x) < 0.1f)
				{
					kadeState = KadeState.Idle;
				}
				else
				{
					animSprite.Play("run");
				}
				break;
			case KadeState.Shooting:
				if (carrying == false)
				{
					if (firecracker == true)
					{
						animSprite.Play("shoot");
					}
					else
					{
						if (shootRelease == true)
						{
							if (shootUp == true)
							{
								animSprite.Play("shootSideRelease");
							}
							else
							{
								animSprite.Play("shootRelease");
							}
						}
						else
						{
							if (shootUp == true)
							{
								animSprite.Play("shootSide");
							}
							else
							{
								animSprite.Play("shoot");
							}
						}
					}
				}
				break;
			case KadeState.Stunned:
				animSprite.Play("stunned");
				break;
			}
			
			// After death, once cryTimeOut passes, the player pauses for good. FixedUpdate only
			// resumes while crying is false, and criedOut sets it.
			if (kadeState == KadeState.Crying)
			{
				if (Time.time > cryTimeOut)
				{
					_paused = true;
					criedOut();
				}
			}
			
			
			// Flash
			if (flickering == true)
			{
				if (Time.time < flickerTime)
				{
					if (Time.time > lastFlicker)
					{
						lastFlicker = Time.time + flickerRate;
						
						flicking = !flicking;
						
						if (flicking == false)
						{
							animSprite.Sprite.color = new Color(1f, 1f, 1f, 0.4f);
						}
						else
						{
							animSprite.Sprite.color = new Color(1f, 1f, 1f, 0.9f);
						}
					}
				}
				else
				{
					animSprite.Sprite.color = new Color(1f, 1f, 1f, 1f);
					flickering = false;
					hurt = false;
				}
			}
			
			healthBar.SetHealth(health);
			
			if (crouching == true)
			{
				// Stand up once no crouch area has been touched for a moment
				if (Time.time - crouchTime > 0.15f)
				{
					Stand();
				}
			}
		}
		else
		{
			if (animSprite.IsPlaying("run"))
			{
				animSprite.Play("stand");
			}
		}
	}
	
	/// <summary>
	/// Physics step. moveSpeed is moveDir * runSpeed * a factor: 0.25 crouching, 0.85 airborne
	/// (0.45 when shocked), 0.4 just after a dash, otherwise 1. Running right at full speed gives
	/// 24; airborne gives 20.4.
	/// </summary>
	void FixedUpdate ()
	{
		if (_paused == false && init == true)
		{
			playerPos = transform.position;
			
			// noInput freezes the body for this step.
			if (noInput == true)
			{
				body.velocity = new Vector3(0, 0);
			}
			moveSpeed = moveDir;

			if (runSpeed < maxRunSpeed)
			{
				runSpeed = Mathf.Lerp(runSpeed, maxRunSpeed, 0.8f);
			}
			
			if (kadeState == KadeState.Crouching)
			{
				moveSpeed *= runSpeed * 0.25f;
			}
			else if (kadeState == KadeState.Jumping)
			{
				if (shocked == true)
				{
					moveSpeed *= runSpeed * 0.45f;
				}
				else
				{
					moveSpeed *= runSpeed * 0.85f;
				}
			}
			else if (justDashed == true)
			{
				moveSpeed *= runSpeed * 0.4f;
			}
			else
			{
				moveSpeed *= runSpeed;
			}
			
			if (hurt == true && grounded == false)
			{
				moveSpeed *= 2f;
			}
				
			// Normal control
			if (kadeState != KadeState.onLedge && kadeState != KadeState.ClimbingLedge && kadeState != KadeState.Shooting)
			{
				CheckWall();
				ApplyGravity();
				CheckGrounded();
				
				ApplyJump();
		
			// Start dash
			if (doDash == true || isDashing == true)
				{
					if (Time.time < (lastDashTime + dashTime))
					{
						// Extra dash!
						moveSpeed = (moveDir * runSpeed) * 2.25f;
						isDashing = true;
						doDash = false;
						
						hitCollider.enabled = true;
						
						kadeState = KadeState.Dashing;
					}
				}
				
				// End Dash
				if (isDashing == true && (Time.time > (lastDashTime + dashTime)))
				{
					isDashing = false;
					hitCollider.enabled = false;
					
					kadeState = KadeState.Idle;
					
					justDashed = true;
					dashStopTime = Time.time;
				}
				
				// Pause after dash
				if (justDashed == true && Time.time > (dashStopTime + dashCooldownTime))
				{
					justDashed = false;
				}
				
				// A wall in front may be a ledge to hang from; checked after the ground, jump and dash
				// steps so none of them undoes the hang, and before the push, which moveSpeed 0 stops.
				if (checkWall == true)
				{
					checkLedge();
				}
				
				float forceX = 0f;
				forceX = moveSpeed - body.velocity.x; // Here, velocityX is the horizontal velocity as a float (eg rigidbody2d.velocity.x)
				// Works as a velocity correction: a target of 24 with a current 10 gives an
				// impulse of 14, clamped to +/-24.
				forceX = Mathf.Clamp(forceX, -maxRunSpeed, maxRunSpeed);

				// A hurt, airborne player gets no steering, so the knockback jump carries them.
				if (hurt == false || grounded == true)
				{
					body.AddForce(new Vector3(forceX, 0f), ForceMode2D.Impulse);
				}
			}
			else
			{
				// Ledge climb
				if (kadeState == KadeState.onLedge && Time.time > ledgeClimbTime)
				{
					climbLedge();
				}
				
				if (climbingLedge == true)
				{
					switch (ledgeClimbStage)
					{
						// Each stage moves at 20 units per second and finishes within 0.2 of its
						// target. Stage1 then aims 2 units toward the facing direction; Stage2
						// then restores physics and control.
						case "Stage1":
							transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.fixedDeltaTime * 20f);
							
							if (Vector3.Distance(transform.position, targetPosition) < 0.2f)
							{
								if (facing == "right")
								{
									targetPosition = transform.position + new Vector3(2f, 0f, 0f);
								}
								else if (facing == "left")
								{
									targetPosition = transform.position - new Vector3(2f, 0f, 0f);
								}
								
								ledgeClimbStage = "Stage2";
							}
						break;
						case "Stage2":
							transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.fixedDeltaTime * 20f);
							
							if (Vector3.Distance(transform.position, targetPosition) < 0.2f)
							{
								climbingLedge = false;
								ledgeClimbStage = "";
								body.isKinematic = false;
								canMove = true;
								verticalSpeed = 0f;
								doJump = false;
								kadeState = KadeState.Idle;
							}
						break;
					}
				}

			}
			
			// Facing?
			if (kadeState == KadeState.Shooting && quickShoot == false)
			{	
				if (shootTouchPad.dir > 0)
				{
					facing = "right";
				}
				else if (shootTouchPad.dir < 0)
				{
					facing = "left";
				}
			}
			
			if (lookDir != 0)
			{
				// LookRotation along +z or -z mirrors the sprite by turning it around y; a lookDir
				// of 0 keeps the last orientation.
				sprite.rotation = Quaternion.LookRotation(new Vector3(0f, 0f, lookDir));
			}
			
			// Pausing and resuming follow PauseMenu each physics step; resuming is only checked
			// while paused, and the pause after crying out stays.
			if ((PauseMenu.Instance) && PauseMenu.Instance.paused)
			{
				OnPauseGame();
			}
		}
		else if (PauseMenu.Instance && !PauseMenu.Instance.paused && crying == false)
		{
			OnResumeGame();
		}
	}

	/// <summary>
	/// Grounded needs the middle probe plus either side probe (0.1 radius circles), or slope
	/// contact in a box as wide as the collider, from 0.3 below to 0.1 above midCheck. A foot
	/// resting on an edge with only one side probe touching counts as airborne.
	/// </summary>
	void CheckGrounded ()
	{
		int groundMask = platformLayerMask | groundLayerMask | levelLayerMask | slopeLayerMask | kadeOnlyMask;
		
		leftSide = Physics2D.OverlapCircle(leftCheck.position, 0.1f, groundMask) != null;
		midSide = Physics2D.OverlapCircle(midCheck.position, 0.1f, groundMask) != null;
		rightSide = Physics2D.OverlapCircle(rightCheck.position, 0.1f, groundMask) != null;
		
		Vector2 c1 = new Vector2(midCheck.position.x - boxBounds.extents.x, midCheck.position.y - 0.3f);
		Vector2 c2 = new Vector2(midCheck.position.x + boxBounds.extents.x, midCheck.position.y + 0.1f);
		
		// OverlapArea returns a Collider2D; it converts to true when something is found.
		onSlope = Physics2D.OverlapArea(c1, c2, slopeLayerMask);
		Debug.DrawLine(c1, c2, Color.red);

		if ((leftSide == true && midSide == true) || (midSide == true && rightSide == true) || onSlope == true)
		{
			if (justGrounded == false)
			{
				justGrounded = true;
			}
			
			grounded = true;
			
			// A dead player who lands queues the cry sound 0.75 s later, once, and marks doCry so
			// the landing switches to Crying.
			if (alive == false)
			{
				if (doCry == false)
				{
					if (crySound == false)
					{
						crySound = true;
						Invoke("Cry", 0.75f);
					}
					
					doCry = true;
				}
			}
			
			// Resets the jump state only on a landing that follows an apex seen during Jumping;
			// other contacts leave kadeState as it is.
			if (jumpReachedApex == true)
			{
				hurt = false;
				canJump = true;
				body.velocity = Vector2.zero;
				verticalSpeed = 0.0f;
				kadeState = KadeState.Idle;
				
				if (doCry == true)
				{
					kadeState = KadeState.Crying;
				}
			}
			
			jumpReachedApex = false;
			
			if (doCrouch == true)
			{
				if (kadeState != KadeState.Crouching)
				{
					// Crouch runs through Invoke, so it takes effect after this physics step
					// rather than during it.
					Invoke("Crouch", 0.001f);
					doCrouch = false;
				}
			}
		}
		else
		{
			justGrounded = false;
			canJump = false;
			doJump = false;
			
			// Leaving the ground switches to Jumping, except while crouching.
			if (kadeState != KadeState.Crouching)
			{
				onSlope = false;
				kadeState = KadeState.Jumping;
			}
		}
	}
	
	/// <summary>
	/// At most every 0.1 s while grounded, not crouching and not shocked, casts two 0.5-long
	/// horizontal lines from just inside the front edge, one low and one high, against ground,
	/// level and KadeOnly layers. On every other step checkWall is false, so checkLedge runs at
	/// most once per check.
	/// </summary>
	void CheckWall ()
	{
		if (Time.time > lastWallCheck + wallCheckTime && grounded == true && kadeState != KadeState.Crouching && shocked == false)
		{
			lastWallCheck = Time.time;
			
			int groundMask = groundLayerMask | levelLayerMask | kadeOnlyMask;
			
			float forwardDis,
				  sideDis;
			
			sideDis = boxBounds.extents.y;
			forwardDis = boxBounds.extents.x - 0.1f;
			
			float sizex=0.5f;
			
			if (facing == "right")
			{
				Debug.DrawRay(transform.position + new Vector3(forwardDis,  -sideDis -0.22f), new Vector3(sizex,0));
				Debug.DrawRay(transform.position + new Vector3(forwardDis,  +sideDis - 0.42f), new Vector3(sizex,0));
				
				bool top = Physics2D.Linecast(transform.position + new Vector3(forwardDis,  +sideDis - 0.42f), 
										transform.position + new Vector3(forwardDis+sizex,  +sideDis - 0.42f), groundMask);
				
				bool bottom = Physics2D.Linecast(transform.position + new Vector3(forwardDis,  -sideDis -0.22f), 
						    		 transform.position + new Vector3(forwardDis+sizex,  -sideDis -0.22f), groundMask);
				
				checkWall = bottom || top;
			}
			else if (facing == "left")
			{
				Debug.DrawRay(transform.position - new Vector3(forwardDis,  - sideDis + 0.42f), new Vector3(-sizex,0));
				Debug.DrawRay(transform.position - new Vector3(forwardDis,  + sideDis + 0.22f), new Vector3(-sizex,0));

				bool top = Physics2D.Linecast(transform.position - new Vector3(forwardDis,  + sideDis + 0.22f), 
										transform.position - new Vector3(forwardDis+ sizex,  + sideDis + 0.22f), groundMask);
				
				bool bottom = Physics2D.Linecast(transform.position - new Vector3(forwardDis,  - sideDis + 0.42f), 
						    		 transform.position - new Vector3(forwardDis+sizex,  - sideDis + 0.42f), groundMask);
				
				checkWall = bottom || top;
			}
		}
		else
		{
			checkWall = false;
		}
	}
	
	#region Ledge climb
		/// <summary>
		/// Casts at head height (half the collider height plus 0.1) one ClimbUpHeight forward
		/// against the Platform layer. It accepts a ledge when the hit tile has empty layer-0 tiles
		/// at (x, y + 1) and diagonally below behind, and the matching layer-1 pair is either both
		/// empty (-1) or both 21. The player then snaps to hang beside the tile, if it is less than
		/// 1 above.
		/// </summary>
		void checkLedge ()
		{
			float ClimbUpHeight = box.bounds.size.y / 2 + 0.1f;
			
			Vector3 dir = new Vector3 (0, -ClimbUpHeight, 0 );            // Position where we start the raycast
			Vector3 startHPos = transform.position - dir; //
			
			Vector3 rayEnd = Vector3.zero;
			Vector3 targetPos = Vector3.zero;
	
			int x = 0;
			int y = 0;
			
			int lineCastLayerMask = platformLayerMask;
			
			switch (facing)
			{
				case ("right"):
					Debug.DrawRay(startHPos, new Vector3(1, 0, 0 ) );
					rayEnd = transform.position - dir + new Vector3(ClimbUpHeight, 0, 0);
		
					if (	Physics2D.Linecast(startHPos, rayEnd, lineCastLayerMask) &&
							map.GetTileAtPosition(rayEnd, out x, out y) &&
							map.GetTile(x, y + 1, 0) == -1 && 
							map.GetTile(x - 1, y - 2, 0) == -1
						)
					{
						if (	(map.GetTile(x, y + 1, 1) == -1 && 
								 map.GetTile(x - 1, y - 2, 1) == -1) ||
							    (map.GetTile(x, y + 1, 1) == 21 && 
								 map.GetTile(x - 1, y - 2, 1) == 21)
						   )
						{
							targetPos = map.GetTilePosition(x, y);
							// Puts the player half a collider width plus 0.3 before the tile on
							// the right-hand side.
							targetPos.x -= box.bounds.extents.x + 0.3f;
							
							if ((targetPos.y - transform.position.y) < 1f)
							{
								kadeState = KadeState.onLedge;
								canShoot = false;
			
								transform.position = targetPos;
								// Stage1 of the climb rises one body height plus 0.5 from the hang
								// point.
								targetPosition = transform.position + new Vector3(0, box.bounds.size.y + 0.5f, 0);
							}
						}
					}
				break;
				case ("left"):
					Debug.DrawRay(startHPos, new Vector3(-1, 0, 0 ) );
			
					rayEnd = transform.position - dir - new Vector3(ClimbUpHeight, 0, 0);
					
					if (	Physics2D.Linecast(startHPos, rayEnd, lineCastLayerMask) &&
							map.GetTileAtPosition(rayEnd, out x, out y) &&
							map.GetTile(x, y + 1, 0) == -1 && 
							map.GetTile(x + 1, y - 2, 0) == -1
						)
					{
						if (	(map.GetTile(x, y + 1, 1) == -1 && 
								 map.GetTile(x + 1, y - 2, 1) == -1) ||
							    (map.GetTile(x, y + 1, 1) == 21 && 
								 map.GetTile(x + 1, y - 2, 1) == 21)
						    )
						{
							targetPos = map.GetTilePosition(x, y);
							targetPos.x += 2.4f + box.bounds.extents.x + 0.3f;
							
							if ((targetPos.y - transform.position.y) < 1f)
							{
								kadeState = KadeState.onLedge;
								canShoot = false;
			
								transform.position = targetPos;
								
								
								targetPosition = transform.position + new Vector3(0, box.bounds.size.y + 0.5f, 0);
							}
						}
					}
				break;
			}
			
			// Only reached on a new hang, since FixedUpdate calls this solely outside the ledge
			// states.
			if (kadeState == KadeState.onLedge)
			{
				canMove = false;
				ledgeClimbTime = Time.time + ledgeTimeout;
				moveSpeed = 0f;
				isMoving = false;
				body.velocity = Vector2.zero;
				// Held still while hanging and climbing, as gravity would pull the player off; the
				// climb's end frees the body, and a hit's drop frees it through the hurt jump (ApplyJump).
				body.isKinematic = true;
			}
		}
		
		/// <summary>
		/// Starts the climb once; later calls while climbing change nothing.
		/// </summary>
		void climbLedge ()
		{
			if (climbingLedge == false)
			{
				climbingLedge = true;
				kadeState = KadeState.ClimbingLedge;
				
				ledgeClimbStage = "Stage1";
			}
		}
		
		/// <summary>
		/// Called when a hit interrupts a hang or climb; the player falls in Jumping state.
		/// </summary>
		void DropFromLedge ()
		{
			ledgeClimbStage = "";
			climbingLedge = false;
			canMove = true;
			
			kadeState = KadeState.Jumping;
		}
	#endregion
	
	void Cry ()
	{
		Sounds.Instance.PlayAudio(Sounds.Instance.cry);
	}
	
	#region Crouch
		/// <summary>
		/// Invoked from CheckGrounded once a crouch trigger was entered. It disables the main box
		/// collider and blocks jumping until Stand.
		/// </summary>
		void Crouch ()
		{
			crouching = true;
			canJump = false;
			body.velocity = new Vector2(body.velocity.x, 0f);
			
			kadeState = KadeState.Crouching;
			
			box.enabled = false;
		}
		
		/// <summary>
		/// Called from Update 0.15 s after the last crouch-trigger contact; it restores the
		/// collider and jumping.
		/// </summary>
		void Stand ()
		{
			crouching = false;
			canJump = true;
			doJump = false;
			kadeState = KadeState.Idle;
			box.enabled = true;
		}
	#endregion
	#region Bombs
		/// <summary>
		/// Within 14 units of the blast, 2 damage, without the alive, dashing and flicker checks
		/// that CheckHit makes.
		/// </summary>
		void OnExplode (Vector2 pos)
		{
			float dist = Vector2.Distance(transform.position, pos);
			
			if (dist < 14f)
			{
				ApplyDamage(new Vector2(2, pos.x));
			}
		}
	#endregion
	#region On Trigger Stay 2D
		/// <summary>
		/// Keeps refreshing crouchTime while still inside a crouch area, which postpones Stand.
		/// </summary>
		void OnTriggerStay2D (Collider2D col)
		{
			if (crouching == true)
			{
				if (col.CompareTag("Crouch") || col.CompareTag("LevelEnd"))
				{
					crouchTime = Time.time;
				}
			}
		}
	#endregion
	#region On Trigger Enter 2D
		void OnTriggerEnter2D (Collider2D col)
		{
			// Crouch checking
			if (col.CompareTag("Crouch") || col.CompareTag("LevelEnd"))
			{
				if (alive == true && kadeState != KadeState.Crouching && kadeState != KadeState.Shooting)
				{
					doCrouch = true;
				}
			}
			
			// Eggs
			if (hasEggs == true)
			{
				if (col.CompareTag("Egg"))
				{
					eggSign.MakeEgg();
				}
				
				// A nest adds its whole egg count, and its collider is disabled so it pays out
				// only once.
				if (col.name == "nest")
				{
					int eggs = col.GetComponent<Nest>().eggs;
					
					for (int i = 0; i < eggs; i++)
					{
						eggSign.MakeEgg();
					}
					
					col.enabled = false;
				}
			}
			
			CheckHit(col.transform);
		}
	#endregion
	
	#region Hits
		void OnCollisionEnter2D (Collision2D hit)
		{
			// Bird token
			if (hit.collider.name == "bird")
			{
				AddBird();
			}
			
			CheckHit(hit.transform);
		}
		
		/// <summary>
		/// Enemy, Hawk and Dog contacts deal 2 damage only when the player is alive, not finished,
		/// not crouching, not dashing and not flickering, so the flicker works as a window with no
		/// further damage. A Farmer always deals 20, which kills from the full health of 6.
		/// </summary>
		void CheckHit (Transform obj)
		{
			// Hit check
			if (alive == true && finished == false && crouching == false)
			{
				if (isDashing == false)
				{
					if (flickering == false)
					{
						checkWall = false;
		
						if (obj.CompareTag("Enemy"))
						{
							ApplyDamage(new Vector2(2, obj.transform.position.x));
						}
						
						if (obj.CompareTag("Hawk"))
						{
							ApplyDamage(new Vector2(2, obj.transform.position.x));
						}
						
						if (obj.CompareTag("Dog"))
						{
							ApplyDamage(new Vector2(2, obj.transform.position.x));
						}
					}
				}
			}
			
			// Damage from farmer
			if (obj.CompareTag("Farmer"))
			{
				ApplyDamage(new Vector2(20, obj.transform.position.x));
			}
		}
	#endregion
	#region Various
		void AddBird ()
		{
			Registry.Instance.AddBird();
		}
		
		void ResetJump ()
		{
			lastJumpTime = 0.0f;
			canJump = true;
		}
	#endregion
	
	#region Apply Damage
		/// <summary>
		/// vars packs the damage in x and the source's x position in y. Order matters: Shock, then
		/// Hurt, then leave any hang or shot, then ResetJump and hurtJump. Because shocked is set,
		/// the next ApplyJump launches the knockback even in mid-air.
		/// </summary>
		void ApplyDamage (Vector2 vars)
		{
			try
			{
				TouchSense.instance.stopPlayingBuiltinEffect();
				TouchSense.instance.playBuiltinEffect(30);
			}
			catch (Exception ex)
			{
				print(ex.Message);
			}
	
			Sounds.Instance.PlayAudio(Sounds.Instance.grunt);
			
			float damage, enemyx;
			
			damage = vars.x;
			enemyx = vars.y;
			
			canMove = false;
			Shock ();

			Hurt(damage);
			
			// Fall
			switch (kadeState)
			{
				case KadeState.onLedge:
				case KadeState.ClimbingLedge:
					DropFromLedge();
					break;
				case KadeState.Shooting:
					canMove = true;
					trajectory.isShooting = false;
					kadeState = KadeState.Idle;
					break;
			}
			
			ResetJump();
			hurtJump = true;
		}
	#endregion
	#region Shock
		/// <summary>
		/// Shock lasts 0.6 s, via Invoke. Meanwhile Update cancels input, ApplyShoot refuses to
		/// shoot, CheckWall is skipped and jumps use the knockback shape.
		/// </summary>
		void Shock ()
		{
			shocked = true;
			Invoke("Unshock", 0.6f);
			lastShockTime = Time.time;
		}
		
		void Unshock()
		{
			if (shocked == true)
			{
				shocked = false;
				canMove = true;
			}
		}
	#endregion
	#region Hurt
		/// <summary>
		/// For example, health 6 with 2 damage gives 4 and a 2 s flicker. At 0 or below, health is
		/// clamped to 0 and the player dies: it moves to the GroundOnly layer, PlayerDead is
		/// broadcast and the cry timer starts.
		/// </summary>
		void Hurt (float damage)
		{
			flickerTime = Time.time + flickerDuration;
			lastFlicker = Time.time + flickerRate;
			
			flickering = true;

			health -= damage;
			
			if (hurt == false)
			{
				hurt = true;
			}

			if (health <= 0)
			{
				health = 0;
				cryTimeOut = Time.time + cryTime;
				flickering = false;
				alive = false;
				animSprite.Sprite.color = Color.white;
	
				gameObject.layer = groundOnlyLayer;
				Messenger.Broadcast("PlayerDead");
				HideStatus();
			}
	
		}
	#endregion
	
	#region Follow Transform
		/// <summary>
		/// Sets the target that Update steers moveLeft and moveRight toward each frame; these only
		/// take effect while acting is set.
		/// </summary>
		public void FollowTransform (Transform obj)
		{
			target = obj;
			followTransform = true;
		}
		
		public void StopFollowTransform ()
		{
			followTransform = false;
			moveLeft = false;
			moveRight = false;
		}
		
		/// <summary>
		/// Update turns facing toward this target each frame until stopLookingAt.
		/// </summary>
		public void LookAt (Transform obj)
		{
			target = obj;
			lookAtObject = true;
		}
		
		public void stopLookingAt ()
		{
			lookAtObject = false;
		}
	#endregion
	
	/// <summary>
	/// crying makes this run once; any language other than Swahili or French falls back to English
	/// text.
	/// </summary>
	void criedOut ()
	{
		if (crying == false)
		{
			crying = true;
			
			if (Registry.language == "Swahili")
			{
				Messenger.Broadcast<string>("GameOver", "MCHEZO\nUMEISHA");
			}
			else if (Registry.language == "French")
			{
				Messenger.Broadcast<string>("GameOver", "FIN DE JEU");
			}
			else
			{
				Messenger.Broadcast<string>("GameOver", "GAME OVER");
			}
		}
	}
	
	#region Pause/Resume game
		/// <summary>
		/// A shot in progress is cancelled so it cannot resume from a half-aimed state.
		/// </summary>
		void OnPauseGame ()
		{
			if (_paused == false)
			{
				_paused = true;
				
				if (kadeState == KadeState.Shooting)
				{
					kadeState = KadeState.Idle;
					trajectory.isShooting = false;
				}
			}
		}
		
		void OnResumeGame ()
		{
			if (_paused == true)
			{
				_paused = false;
			}
		}
	#endregion
	
	#region Event methods
		/// <summary>
		/// Switches to scripted movement; acting stays set after StopMoving, so input stays with
		/// the script.
		/// </summary>
		public void MoveRight ()
		{
			acting = true;
			canMove = true;
			moveRight = true;
		}
	
		public void MoveLeft ()
		{
			acting = true;
			canMove = true;
			moveLeft = true;
		}
		
		public void StopMoving ()
		{
			moveDir = 0;
			canMove = false;
			moveLeft = false;
			moveRight = false;
			body.velocity = new Vector2(0f, 0f);
			kadeState = KadeState.Idle;
		}
	#endregion
	
	#region Change Weapon
		/// <summary>
		/// Toggles bullets (force 1) and firecrackers (force 0.55) and mirrors the choice into the
		/// trajectory preview.
		/// </summary>
		void ChangeWeapon ()
		{
			if (firecracker)
			{
				shootForce = 1f;
				firecracker = false;
				trajectory.firecracker = false;
			}
			else
			{
				shootForce = 0.55f;
				firecracker = true; 
				trajectory.firecracker = true;
			}
		}
	#endregion
	
	/// <summary>
	/// Hides all four on-screen control and status elements; called on game over and on death.
	/// </summary>
	void HideStatus ()
	{
		statusBar.HideDPad();
		statusBar.HideStatus();
		statusBar.HideJumpPad();
		statusBar.HideShootPad();
	}
	
	void ChickenDead (Transform temp)
	{
	
	}
	
	/// <summary>
	/// Set once in Update when the player falls out, so game over is triggered only once.
	/// </summary>
	private bool gameOver = false;
}

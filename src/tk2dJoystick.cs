/*
 * Drives an on-screen stick from tk2d UI button events and exposes the reading as position, angle
 * and pressed. Awake derives a centre and a rectangular boundary from the button's local position
 * and collider size. DownButton and ReleaseButton only get wired after Show first calls Init; they
 * set isFingerDown and buttonUp, which Update reads. Update works in one of two modes: isActing
 * maps the button's offset from centre, while trackFinger drags the button with the touch and
 * tracks swipe state and direction. Update also polls PauseMenu to unhook and rehook the handlers,
 * and Messenger events either clear input or deactivate the object.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A plain min/max corner pair, serializable so Unity can show it in the Inspector; the joystick
/// fills its own copy in Awake.
/// </summary>
[System.Serializable]
public class Boundary {
	public Vector2 min = Vector2.zero;
	public Vector2 max = Vector2.zero;
}


public class tk2dJoystick : MonoBehaviour {

	private bool init;
  public bool constrainX = true;
  private Camera mainCamera;

	public string btDown;
	public string btUp;
  public bool trackFinger;

	[HideInInspector]
	public Vector2 position;

	[HideInInspector]
	public float angle;

	[HideInInspector]
  public tk2dSprite sprite;
  private BoxCollider2D collider;
	private tk2dUIItem button;

	private Rect defaultRect;

	private Vector2 guiTouchOffset;
	private Vector2 guiCenter;
	private Vector3 boxSize;
	private Rect touchZone;
  private Vector3 origPos;
  bool paused;

  private Vector2 deadZone = new Vector2(0.25f,0.25f);
	private Boundary guiBoundary = new Boundary();
	private bool isFingerDown;
	/// <summary>
	/// Added to Time.time in ReleaseButton to give lastButtonUpTime.
	/// </summary>
	private float buttonUpTime = 0.001f;
  [HideInInspector]
  public bool buttonUp;
  [HideInInspector]
	public bool hidden;
	[HideInInspector]
	public bool isActing;
	private float lastButtonUpTime = 0;
	[HideInInspector]
  public float dir;
  Vector3 startPos;
	bool couldBeSwipe;
  bool isSwipe;
  float comfortZone;
  Vector2 touchPosition, initTouchPos;
	/// <summary>
	/// In the parent's local units, a moving touch must get farther than this from its start before
	/// isSwipe is set.
	/// </summary>
	private float minSwipeDist = 1f;
  private Vector3 touchPos;
  bool visible;
  bool inputEnabled;

		// Use this for initialization
		void Awake ()
		{
			
      mainCamera = GameObject.Find ("UICamera").GetComponent<Camera> ();

			button = GetComponent <tk2dUIItem> ();
			sprite = button.GetComponentInChildren <tk2dSprite> ();
			collider = button.GetComponent <BoxCollider2D> ();
      origPos = button.transform.position;

			// Width and height hold the collider's half-extents, which are then halved again
			// below. With extents.x of 2, guiTouchOffset.x becomes 1, so the boundary spans centre
			// ±1 in local x.
			defaultRect = new Rect (button.transform.localPosition.x, button.transform.localPosition.y, collider.bounds.extents.x, collider.bounds.extents.y);
			
			guiCenter.x = defaultRect.x;
			guiCenter.y = defaultRect.y;

			guiTouchOffset.x = defaultRect.width * 0.5f;
			guiTouchOffset.y = defaultRect.height * 0.5f;

			guiBoundary.min.x = guiCenter.x - guiTouchOffset.x;
			guiBoundary.max.x = guiCenter.x + guiTouchOffset.x;
			guiBoundary.min.y = guiCenter.y - guiTouchOffset.y;
			guiBoundary.max.y = guiCenter.y + guiTouchOffset.y;

		}

    void Start()
    {
     // Finishing the level or any game-over condition deactivates the joystick, and StartedTalking
     // clears all pressed state.
     Messenger.AddListener ("PlayerFinishedLevel", GameOver);
      Messenger.AddListener <string> ("GameOver", GameIsOver);
     Messenger.AddListener ("StartedTalking", CancelInput);


    }

		void Init ()
		{
      // Setting init lets OnEnable and the pause logic resubscribe later. Show calls Init only
      // while init is false.
      init = true;
			//Registering button down and up events.
			button.OnDown += DownButton;
			button.OnRelease += ReleaseButton;
		}
		

		void OnEnable ()
		{
			
				// Before Init has run, enabling adds no handlers, so the button stays inert until
				// Show.
				if (init) {
					button.OnDown += DownButton;
					button.OnRelease += ReleaseButton;
				}
		}

		void OnDisable ()
		{
			button.OnDown -= DownButton;
			button.OnRelease -= ReleaseButton;
		}
		
		// Update is called once per frame
		void Update ()
		{
      if(visible)
      {
			if (!isFingerDown) {
				// Each frame the alpha moves 10% of the way toward 0.75 while idle and toward 1
				// while held; the colour stays white.
				sprite.color = new Color (1, 1, 1, Mathf.Lerp (sprite.color.a, 0.75f, 0.1f));
			} else {
				sprite.color = new Color (1, 1, 1, Mathf.Lerp (sprite.color.a, 1f, 0.1f));
			}
      }
 
      if (isActing) {
				if (isFingerDown) {
					
						//When User press a button and "isButtonDown=true" the joystick tracks the users finger and return a position and angle .
						float yMapping = 0;
						Vector3 localPos = button.transform.localPosition;
						// yMapping is the absolute vertical offset divided by half the boundary
						// height, and it is negated below. Example: a boundary of centre ±1 and a
						// button 0.5 below centre give y = -0.5.
						yMapping = Mathf.Abs ((localPos.y - guiCenter.y) / (guiCenter.y - guiBoundary.min.y));
						position = new Vector2 ((localPos.x - guiCenter.x) / (guiTouchOffset.x * 2), -yMapping);
				
						// The angle is taken from the raw offset, before x is snapped to ±1; an x
						// of exactly 0 stays 0.
						angle = Vector2.Angle (new Vector2 (1, 0), position);

						if (position.x > 0) {
							position.x = 1;
						}

						if (position.x < 0) {
							position.x = -1;
						}
						position = new Vector2 (Mathf.Clamp (position.x, -1, 1), Mathf.Clamp (position.y, -1, 0.5f));
						

          }
      }
      else if(trackFinger)
      {
         if(isFingerDown)
         {
				// The touch is turned into world space through UICamera and then into the parent's
				// local space, so it can be compared with guiBoundary.
				touchPos = mainCamera.ScreenToWorldPoint (new Vector3 (button.Touch.position.x, button.Touch.position.y, 0f));
			    //We set the z ourselves since ScreenToWorldPoint can't translate Z.
			      touchPos.z =  this.collider.bounds.center.z;
			    //We don't translate the position anymore. That's what's happening before.
	          touchPos = this.transform.parent.transform.InverseTransformPoint(touchPos );

  
			 
					switch(button.Touch.phase)
					{
						//Start touch
						case TouchPhase.Began:
							
							// The starting y is clamped into the boundary, so later yMapping
							// measures the drag from a point inside it.
							initTouchPos = new Vector2(touchPos.x,Mathf.Clamp(touchPos.y, guiBoundary.min.y, guiBoundary.max.y));
               startPos = touchPos;
							break				;
					
						//Moved  touch
						case TouchPhase.Moved:
							float dist = (touchPos - startPos).magnitude;
								
							if (dist > minSwipeDist) {
								isSwipe = true;
							}
					
							// Mathf.Sign returns 1 for zero, so dir is always +1 or -1, never 0.
							dir = Mathf.Sign (touchPos.x - startPos.x);
							
						break;
					
						//stationary touch
						case TouchPhase.Stationary:
							couldBeSwipe = false;
					    break;
					
						//Ended touch
						case TouchPhase.Ended:
							
							isSwipe = false;
							startPos=Vector3.zero;
					      break;
					}
				

					float yMapping=0;


				
         	Vector3 pos = new Vector3 (Mathf.Clamp (touchPos.x, guiBoundary.min.x, guiBoundary.max.x),
									Mathf.Clamp (touchPos.y, guiBoundary.min.y, guiBoundary.max.y), button.transform.localPosition.z);
          	// Example: with centre y 0 and min y -1, dragging from -0.5 to 0.5 gives 1.0, which is
          	// clamped to 0.75 below.
          	yMapping = (pos.y - initTouchPos.y) / (guiCenter.y - guiBoundary.min.y);
					button.transform.localPosition = pos;
				

					if (button.Touch.phase == TouchPhase.Ended || button.Touch.phase == TouchPhase.Canceled) {
						ResetJoystick ();
						// Cleared only now, so the last reading is still measured from the first touch.
						initTouchPos=Vector2.zero;
					}
				
					position = new Vector2 (dir, yMapping );
			
					angle = Vector2.Angle (new Vector2 (1, 0), position);

          // y is kept in 0.175 to 0.75, so even a downward drag reports a small upward value.
          position = new Vector2(Mathf.Clamp(position.x, -1f, 1f), Mathf.Clamp(position.y, 0.175f, 0.75f));
         }
        }
      

      if(paused)
      {
      // The paused flag makes the handlers change only once per pause or resume, not every frame.
      if(!PauseMenu.Instance.paused)
      {
      OnResumeGame();
      }
      }else
      {
      if(PauseMenu.Instance.paused)
      {
      OnPauseGame();
      }
      }

      }


			public void SimulateButtonDown ()
			{
				sprite.SetSprite (btDown);
			}

			public void SimulateButtonUp ()
			{
				sprite.SetSprite (btUp);
				ResetJoystick ();
			}

			public void DownButton ()
			{

				if (!isFingerDown) {
					buttonUp = false;
					sprite.SetSprite (btDown);
				
					isFingerDown = true;

				}

			}

		public void ReleaseButton ()
		{
		
			// The buttonUp guard keeps repeated releases from restamping lastButtonUpTime, while
			// the sprite and position reset every time.
			if (!buttonUp) {
				isFingerDown = false;
				isSwipe = false;
				buttonUp = true;
				lastButtonUpTime = Time.time + buttonUpTime; 
			}
			sprite.SetSprite (btUp);
			ResetJoystick ();
		}

	
		//Function to reset joystick to default position.
	private void ResetJoystick ()
		{
			button.transform.localPosition = new Vector3 (guiCenter.x, guiCenter.y, button.transform.localPosition.z);
		}
	
		//Function to Cancel Joystick Input.
	private void CancelInput ()
		{
				// The pressed setter clears isSwipe or isFingerDown depending on mode. Clearing
				// buttonUp means IsButtonUp reports false after a cancel.
				if (pressed) {
						pressed = false;
				}

				if (buttonUp) {
				buttonUp = false;
				}

				if (isSwipe) {
						isSwipe = false;
				}

				if (isFingerDown) {
						isFingerDown = false;
				}
		}

		
		//Function to check button state, is used to stop climbing action.
		public bool IsButtonUp ()
		{
				if (buttonUp) {
						return true;
				} else {
						return  false;
				}
		}


		//Function to toogle button's boolean state.

		public bool pressed {

			// In trackFinger mode pressed means a drag past minSwipeDist; otherwise it means the
			// finger is held.
			get { if(trackFinger)
        {
        return isSwipe;
        }
        else
        {
        return isFingerDown;
        }
			}

			set {  if(trackFinger)
        {
          isSwipe = value;
        } else
        {
        isFingerDown = value;
				}
			}

		}


  public void Hide()
  {
    DOTween.To(()=>sprite.color, x=> sprite.color = x, Color.clear, 0.3f);
    visible = false;
  }

   public void Show()
  {
  // Show does nothing while HideQuick's hidden flag is set; only ShowQuick clears it.
  if(!hidden)
    {

    if(!init)
    {
    Init();
    }
    
    visible = true;
    DOTween.To(()=>sprite.color, x=> sprite.color = x, Color.white, 0.3f);


    }

  }

  public void HideQuick()
  {
    hidden=true;
    sprite.color = Color.clear;
  }

   public void ShowQuick()
  {
  hidden=false;
    sprite.color = Color.white;
  }


		
		void OnPauseGame ()
		{
    paused = true;
     
    // The handlers exist only after Init, so pausing or resuming before Show leaves subscriptions
    // untouched.
    if(init)
    {
				button.OnDown -= DownButton;
				button.OnRelease -= ReleaseButton;
				
		}

    }
		
		void OnResumeGame ()
		{
    paused = false;
    if(init)
      {
				button.OnDown += DownButton;
				button.OnRelease += ReleaseButton;
			}

		}

  void GameOver()
  {
  // Deactivating triggers OnDisable, which unsubscribes the button handlers.
  gameObject.SetActive(false);
  }

   void GameIsOver(string condition)
   {
   gameObject.SetActive(false);
   }

}

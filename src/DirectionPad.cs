/*
 * Left/right touch pad built on a tk2d UI item. After the GameStart message, presses call
 * CheckButtonMoved, which maps the touch into the parent's local space. The sign of the horizontal
 * offset from the pad centre then sets left or right. A release clears both and raises buttonUp
 * for a very short window. Each frame, the two arrow sprites ease their alpha toward full for the
 * active side and toward 0.75 for the other. The pad is switched off while the shoot joystick is
 * held, and the whole object deactivates on game over or level finish.
 */
using UnityEngine;
using DG.Tweening;

public class DirectionPad : MonoBehaviour
{

    public tk2dSprite btLeft;
    public tk2dSprite btRight;
    
    tk2dJoystick shootPad;


    tk2dUIItem dPad;
    Vector2 guiCenter;
    BoxCollider2D box;
    tk2dSprite sprite;

    float offset;
    Vector2 touchPoint;


    float w, h;

    [HideInInspector]
    public bool isFingerDown;
    bool init;

    [HideInInspector]
    public bool left;
    [HideInInspector]
    public bool right;
    [HideInInspector]
    public bool buttonUp;

    [HideInInspector]
    public bool hidden;

    [HideInInspector]
    public bool isShooting;

    float lastButtonUpTime;

    Camera mainCamera;

    bool paused;
    bool visible;

    void Awake()
    {
        mainCamera = GameObject.Find("UICamera").GetComponent<Camera>();

        dPad = GetComponent<tk2dUIItem>();

        box = GetComponent<BoxCollider2D>();

        sprite = GetComponentInChildren<tk2dSprite>();

        shootPad = GameObject.Find("shootJoystick").GetComponent<tk2dJoystick>();

        // Half-extents of the collider, used to divide touch offsets from the centre so the
        // offsets are scaled to the pad's size.
        w = box.bounds.extents.x;
        h = box.bounds.extents.y;

    }

    // Use this for initialization
    void Start ()
    {
        // The centre is taken in the parent's local space, the same space that CheckButtonMoved
        // converts touches into.
        guiCenter.x = dPad.transform.localPosition.x;
        guiCenter.y = dPad.transform.localPosition.y;

        Messenger.AddListener("GameStart", GameStart);
        Messenger.AddListener("UnPauseGame", OnResumeGame);
        Messenger.AddListener("PauseGame", OnPauseGame);

        Messenger.AddListener("PlayerFinishedLevel", GameOver);
        Messenger.AddListener<string>("GameOver", GameOver);

        Messenger.AddListener("StartedTalking", CancelInput);
    }

    void GameStart()
    {
        // Handlers are attached only from the first GameStart on; the init flag also lets OnEnable
        // reattach them after a disable.
        init = true;

        dPad.OnDown += CheckButtonMoved;
        dPad.OnReleaseUIItem += TouchEnded;
    }
    
    void OnEnable()
    {
        if (init)
        {
            dPad.OnDown += CheckButtonMoved;
            dPad.OnReleaseUIItem += TouchEnded;

        }
    }

    void OnDisable()
    {
        dPad.OnDown -= CheckButtonMoved;
        dPad.OnReleaseUIItem -= TouchEnded;


    }

    void Update()
    {

        // Polling while the pad is pressed keeps left and right updated as the finger slides, not
        // only on the first OnDown.
        if (dPad.IsPressed)
        {
            CheckButtonMoved();
        }

        // A lerp factor of 0.2 per frame eases the alpha toward its target. This is skipped while
        // paused, while hidden, or before the game starts, so Hide's fade is not overridden.
        if(!paused && visible && init)
        {
            if (!left)
            {
                btLeft.color = new Color(1,1,1, Mathf.Lerp(btLeft.color.a, 0.75f, 0.2f));
            }
            
            else
            {
                btLeft.color = new Color(1, 1, 1, Mathf.Lerp(btLeft.color.a, 1, 0.2f));
            }
            
            if(!right)
            {
                btRight.color = new Color(1, 1, 1, Mathf.Lerp(btRight.color.a, 0.75f, 0.2f));
            }
            
            else
            {
                
                btRight.color = new Color(1, 1, 1, Mathf.Lerp(btRight.color.a, 1, 0.2f));
            }
        }
        
        if (buttonUp)
        {
            // buttonUp stays true until the first frame after lastButtonUpTime, so IsButtonUp
            // reports a release for about one frame.
            if (Time.time > lastButtonUpTime)
            {
                buttonUp = false;
            }
        }       

    }
    
    void FixedUpdate()
    {
        if (init)
        {
            // While the shoot joystick is held, the pad's UI item is switched off; it is switched
            // back on once the joystick is released.
            if (shootPad.pressed)
            {
                if (dPad.enabled)
                    dPad.enabled = false;
            }
            
            else
            {
                if (!dPad.enabled)
                    dPad.enabled = true;
            }
        }
    }

    float buttonUpTime = 0.001f;

    void CancelInput()
    {
        if (isFingerDown)
        {
        }
    }

    void CheckButtonMoved()
    {
        if (!isFingerDown)
        {
            buttonUp = false;
            isFingerDown = true;
        }
        // The touch is converted from screen to world coordinates via the UI camera, then into the
        // parent's local space.
        Vector3 point = mainCamera.ScreenToWorldPoint(new Vector3(dPad.Touch.position.x, dPad.Touch.position.y, 0));

        
        point = transform.parent.transform.InverseTransformPoint(point);
        

        // Example: a touch 0.3 units right of centre with w = 1.5 gives touchPoint.x = 0.2, which
        // selects right.
        touchPoint = new Vector2(((point.x - guiCenter.x)/w),((point.y - guiCenter.y)/h));
        

        // Only the sign of x matters, and an x of exactly 0 counts as left.
        if (touchPoint.x > 0)
        {
            left = false;
            right = true;
        }
        
        else
        {
            left = true;
            right = false;
        }
    }

    public bool IsButtonUp()
    {
        return buttonUp;
    }

    void TouchEnded(tk2dUIItem sender)
    {
        // The guard keeps a repeated release from pushing the expiry time further forward.
        if (!buttonUp)
        {
            buttonUp = true;
            lastButtonUpTime = Time.time + buttonUpTime;
        }

        left = false;
        right = false;

        isFingerDown = false;
    }


    /// <summary>
    /// Reads the UI item directly, unlike the isFingerDown field, which CheckButtonMoved and
    /// TouchEnded maintain.
    /// </summary>
    public bool IsFingerDown
    {
        get
        {
            return dPad.IsPressed;
        }


    }

    public void Hide()
    {
        visible = false;
        // Fades both arrows to clear over 0.3 s; visible is cleared first so Update's alpha easing
        // does not fight the fade.
        DOTween.To(() => btLeft.color, 
            x => btLeft.color = x, 
            Color.clear, 0.3f);

        DOTween.To(() => btRight.color, 
            x => btRight.color = x, 
            Color.clear, 0.3f);
    }

    public void Show()
    {
        // The hidden flag set by HideQuick blocks Show until ShowQuick clears it.
        if (!hidden)
        {
            visible = true;
            DOTween.To(() => btLeft.color, 
            x => btLeft.color = x, 
            Color.white, 0.3f);

            DOTween.To(() => btRight.color, 
            x => btRight.color = x, 
            Color.white, 0.3f);
        }
    }

    public void HideQuick()
    {
        hidden = true;
        btLeft.color = btRight.color = Color.clear;
    }

    public void ShowQuick()
    {
        hidden = false;
        btLeft.color = btRight.color = Color.white;
    }

    void OnPauseGame()
    {
        paused = true;
    }
    
    void OnResumeGame()
    {
        paused = false;
    }
    

    /// <summary>
    /// Both overloads deactivate the pad: this one serves the string-carrying GameOver message, the
    /// other PlayerFinishedLevel.
    /// </summary>
    void GameOver(string condition)
    {
        gameObject.SetActive(false);
    }
    
    void GameOver()
    {
        gameObject.SetActive(false);
    }
    

}

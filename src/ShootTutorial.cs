/*
 * Runs the shoot tutorial. When the player enters this trigger, it disables its collider, sets the
 * player's acting flag, and shows localized text. It then loops a finger that moves onto the shoot
 * joystick, simulates a press, and drags finger and joystick 4 units right before releasing. Init,
 * PressShoot and Release chain through DOTween callbacks and an Invoke delay. A real press on the
 * shoot button calls Hide, which kills the tagged tweens, clears acting, and fades then
 * deactivates the finger and this object. Pause messages blank and restore the finger while
 * showing.
 */
using UnityEngine;
using DG.Tweening;

public class ShootTutorial : MonoBehaviour {
    
    private BoxCollider2D collider;
    
    public FarmControlLevel1 controller;
    
    private tk2dJoystick shootButton;
    private tk2dUIItem shootUIItem;
    private Transform buttonTransform;
    
    private Player kade;
    
    public TextHolder textHolder;
    
    private tk2dSprite fingerSprite;
    private Transform fingerTransform;
    private bool showing;
    
    private bool paused;
    
    private Color fingerColor;

    void Start () {
        collider = GetComponent<BoxCollider2D>();
        
        fingerTransform = GameObject.Find("finger").transform;
        fingerSprite = fingerTransform.GetComponent<tk2dSprite>();
        
        kade = GameObject.Find("kade").GetComponent<Player>();
        
        shootButton = GameObject.Find("shootJoystick").GetComponent<tk2dJoystick>();
        buttonTransform = shootButton.transform;
        shootUIItem = shootButton.GetComponent<tk2dUIItem>();

        Messenger.AddListener("PauseGame", OnPauseGame);
        Messenger.AddListener("UnPauseGame", OnResumeGame);
    }
    
    void OnTriggerEnter2D(Collider2D other) {
        
        if (other.CompareTag("Player") && !showing) {
            controller.ShowShoot();
            // With the collider off, later player entries no longer reach this handler.
            collider.enabled = false;
            // Stays set for the whole tutorial and is cleared only in Hide.
            kade.acting = true;
            showing = true;
            shootUIItem.OnDown += Hide;
            
            Invoke("Init", 0.1f);
            
            textHolder.gameObject.SetActive(true);
            if (Registry.language == "Swahili") {
                textHolder.Display("JARIBU KUGONGA KUKU\nMARA MBILI KUENDELEA");
            } else if ( Registry.language == "English") {
                textHolder.Display("SWIPE TO SHOOT\nHIT THE CHICKEN TWICE TO CONTINUE");
            } else if ( Registry.language == "French") {
                textHolder.Display("GLISSER A TIRER\nFRAPPE LE POULET DEUX FOIS");
            }
        }
    }
    
    public void Init() {
        // Makes the finger opaque white at the start of every cycle.
        fingerSprite.color = Color.white;
        fingerTransform.localPosition = new Vector3(buttonTransform.localPosition.x, -2.5f, fingerTransform.localPosition.z);
        DOTween.To(()=> fingerTransform.localPosition, x=> fingerTransform.localPosition = x, buttonTransform.localPosition, 0.4f).OnComplete(PressShoot).SetId("FingerTween");
    }
    
    private void PressShoot() {
        shootButton.SimulateButtonDown();
        // Finger and button move the same 4 units over 0.6 s, so the finger stays on the button
        // during the swipe. Only the button tween carries an id and the Release callback.
        DOTween.To(()=> fingerTransform.localPosition, x=> fingerTransform.localPosition = x, fingerTransform.localPosition + new Vector3(4f,0), 0.6f);
        DOTween.To(()=> buttonTransform.localPosition, x=> buttonTransform.localPosition = x, buttonTransform.localPosition + new Vector3(4f,0), 0.6f).OnComplete(Release).SetId("ButtonTween");
    }
    
    private void Release() {
        shootButton.SimulateButtonUp();
        // Moves the finger 10 units down from wherever the swipe left it.
        DOTween.To(()=> fingerTransform.localPosition, x=> fingerTransform.localPosition = x, fingerTransform.localPosition - new Vector3(0,10f), 0.6f);
        
        // Each new cycle starts 1.5 seconds after release.
        Invoke("Init", 1.5f);
    }
    
    
    private void Hide() {
        if (DOTween.IsTweening("FingerTween")) {
            DOTween.Kill("FingerTween");
        }
        if (DOTween.IsTweening("ButtonTween")) {
            DOTween.Kill("ButtonTween");
        }
        
        kade.acting = false;
        shootUIItem.OnDown -= Hide;
        showing = false;
        // Drops a pending Init so no cycle starts after the tutorial ends.
        if ( IsInvoking() ) { CancelInvoke(); }
        
        textHolder.Hide();
        
        DOTween.To(()=> fingerSprite.color, x=> fingerSprite.color = x, Color.clear, 0.15f).OnComplete(DisableFinger);
    }
    
    private void DisableFinger() {
        // Deactivates the finger object as well as this tutorial object.
        fingerSprite.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
    
    private void OnPauseGame() {
        if (showing) {
            paused = true;
            fingerColor = fingerSprite.color;
            fingerSprite.color = Color.clear;
        }
    }
    
    private void OnResumeGame() {
        if (showing) {
            paused = false;
            fingerSprite.color = fingerColor;
        }
    }
}

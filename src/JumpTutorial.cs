/*
 * Runs the jump tutorial. When the player enters this trigger, it shows localized text and loops a
 * finger that slides up to the jump joystick, simulates a press, releases, and slides back down.
 * The loop runs Init, then PressJump, then ReleaseButton, then Init again, chained by DOTween
 * callbacks and Invoke delays. A real press on the jump button calls Hide, which ends the loop,
 * fades the finger and deactivates this object. Pause messages blank and restore the finger while
 * showing.
 */
using UnityEngine;
using DG.Tweening;

public class JumpTutorial : MonoBehaviour {
    
    public TextHolder textHolder;
    public FarmControlLevel1 controller;
    
    private tk2dJoystick jumpButton;
    private tk2dUIItem jumpUIItem;
    private Transform buttonTransform;
    
    private tk2dSprite fingerSprite;
    private Transform fingerTransform;
    private bool showing;
    
    private Color fingerColor;

    // Use this for initialization
    void Start () {
        fingerTransform = GameObject.Find("finger").transform;
        fingerSprite = fingerTransform.GetComponent<tk2dSprite>();
        
        jumpButton = GameObject.Find("jumpJoystick").GetComponent<tk2dJoystick>();
        jumpUIItem = jumpButton.GetComponent<tk2dUIItem>();
        buttonTransform = jumpButton.transform;

        Messenger.AddListener("PauseGame", OnPauseGame);
        Messenger.AddListener("UnPauseGame", OnResumeGame);
    }
    
    void OnTriggerEnter2D(Collider2D other) {
        
        // The showing flag keeps a second entry from subscribing Hide twice or starting a second
        // finger loop.
        if (other.CompareTag("Player") && !showing) {
            controller.ShowJump();
            showing = true;
            jumpUIItem.OnDown += Hide;
            
            Invoke("Init", 0.1f);
            
            textHolder.gameObject.SetActive(true);
            // Any other language value leaves the text holder active with no Display call.
            if (Registry.language == "Swahili") {
                textHolder.Display("BONYEZA HAPA KURUKA");
            } else if ( Registry.language == "English") {
                textHolder.Display("TAP BUTTON TO JUMP");
            } else if ( Registry.language == "French") {
                textHolder.Display("TAP BOUTON POUR SAUT");
            }
        }
    }
    
    public void Init() {
        // Starts the finger at y -2.5 under the button's x, so it slides straight up onto the
        // button.
        fingerTransform.localPosition = new Vector3(buttonTransform.localPosition.x, -2.5f, fingerTransform.localPosition.z);
        // The shared id lets Hide find and kill this tween.
        DOTween.To(()=> fingerTransform.localPosition, x=> fingerTransform.localPosition = x, buttonTransform.localPosition, 0.4f)
            .OnComplete(PressJump).SetId("JumpFingerTween");
    }
    
    private void PressJump() {
        jumpButton.SimulateButtonDown();
        Invoke("ReleaseButton", 0.4f);
    }
    
    private void ReleaseButton() {
        jumpButton.SimulateButtonUp();
        
        var endPos = new Vector3(fingerTransform.localPosition.x, -2.5f, fingerTransform.localPosition.z);
        DOTween.To(()=> fingerTransform.localPosition, x=> fingerTransform.localPosition = x, endPos, 0.6f).SetId("JumpFingerTween");
        
        // Restarts the cycle 1.5 seconds after release; Init snaps the finger back under the
        // button.
        Invoke("Init", 1.5f);
    }
    
    
    private void Hide() {
        if (DOTween.IsTweening("JumpFingerTween")) {
            DOTween.Kill("JumpFingerTween");
        }
        jumpUIItem.OnDown -= Hide;
        showing = false;
        // Cancels a pending Init or ReleaseButton so no further cycle begins.
        if ( IsInvoking() ) { CancelInvoke(); }
        
        textHolder.Hide();
        
        DOTween.To(()=> fingerSprite.color, x=> fingerSprite.color = x, Color.clear, 0.15f).OnComplete(DisableFinger);
    }
    
    private void DisableFinger() {
        gameObject.SetActive(false);
    }
    
    private void OnPauseGame() {
        if (showing) {
            fingerColor = fingerSprite.color;
            fingerSprite.color = Color.clear;
        }
    }
    
    private void OnResumeGame() {
        if (showing) {
            fingerSprite.color = fingerColor;
        }
    }
    
}

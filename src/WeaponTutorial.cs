/*
 * Loops a finger hint toward the weapon button once a ShowWeapon message arrives. Each cycle moves
 * the finger from an offset start point onto the button, pauses, then moves it back. A real press
 * on the button calls Hide, which stops pending repeats and fades out then deactivates the finger
 * and this object. Pause messages blank the finger and hide the speech bubble while showing.
 */
using UnityEngine;
using DG.Tweening;

public class WeaponTutorial : MonoBehaviour {
    public tk2dTextMesh speechBubble;

    private tk2dJoystick weaponButton;
    private tk2dUIItem weaponUIItem;
    private Transform buttonTransform;

    private tk2dSprite fingerSprite;
    private Transform fingerTransform;

    private bool showing;

    private Color fingerColor;

    private Vector3 origPosition;

    private Vector3 adjust;

    void Start () {
        fingerTransform = GameObject.Find("weaponFinger").transform;
        fingerSprite = fingerTransform.GetComponent<tk2dSprite>();

        weaponUIItem = GameObject.Find("btWeapon").GetComponent<tk2dUIItem>();
        buttonTransform = weaponUIItem.transform;

        Messenger.AddListener("PauseGame", OnPauseGame);
        Messenger.AddListener("UnPauseGame", OnResumeGame);

        Messenger.AddListener("ShowWeapon", Init);

        // The same offset shifts both start and target, so the finger lands 1.2 units right of the
        // button and -4 in z.
        adjust = new Vector3(1.2f, 0f, -4f);
        origPosition = fingerTransform.localPosition + adjust;
    }

    public void Init() {
        showing = true;
        weaponUIItem.OnDown += Hide;;
        fingerTransform.localPosition = origPosition;

        // The 0.5 s delay adds a pause before each approach; PressJump then waits 0.4 s before the
        // return.
        DOTween.To(()=> fingerTransform.localPosition, x=> fingerTransform.localPosition = x, buttonTransform.localPosition + adjust, 0.4f).SetDelay(0.5f).OnComplete(PressJump);
    }

    private void PressJump() {
        Invoke("ReleaseButton", 0.4f);
    }

    private void ReleaseButton() {
        DOTween.To(()=> fingerTransform.localPosition, x=> fingerTransform.localPosition = x, origPosition, 0.6f);

        Invoke("Init", 1.5f);
    }


    private void Hide() {
        weaponUIItem.OnDown -= Hide;;
        showing = false;
        // Cancels a pending ReleaseButton or Init so the loop stops.
        if ( IsInvoking() ) { CancelInvoke(); }

        DOTween.To(()=> fingerSprite.color, x=> fingerSprite.color = x, Color.clear, 0.1f).OnComplete(DisableFinger);
    }

    private void DisableFinger() {
        fingerTransform.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private void OnPauseGame() {
        if (showing) {
            fingerColor = fingerSprite.color;
            fingerSprite.color = Color.clear;
            speechBubble.gameObject.SetActive(false);
        }
    }

    private void OnResumeGame() {
        if (showing) {
            fingerSprite.color = fingerColor;
            speechBubble.gameObject.SetActive(true);
        }
    }

}

/*
 * Weapon button that starts with its collider off. Show fades text and sprite back to their
 * original colours and re-enables the collider. Hide fades both to clear and disables the
 * collider.
 */
using UnityEngine;
using DG.Tweening;

public class WeaponButton : MonoBehaviour {

    private BoxCollider2D box;

    private Color origTextColor;
    private Color origSpriteColor;

    private tk2dTextMesh textField;

    private tk2dSprite sprite;

    int lastEggs;

    [HideInInspector]
    public bool hidden;

    void Awake() {
        textField = GetComponentInChildren<tk2dTextMesh>();
        origTextColor = textField.color;
        sprite = GetComponentInChildren<tk2dSprite>();
        // Saved so Show fades back to the sprite's authored tint rather than plain white.
        origSpriteColor = sprite.color;
        box = GetComponent<BoxCollider2D>();
    }

    // Use this for initialization
    void Start () {
        textField.text = "0";
        box.enabled = false;
    }


    public void Show() {
        // While hidden is set, Show does nothing and the button stays untouchable.
        if (!hidden) {
            box.enabled = true;
            DOTween.To(()=> textField.color, x=> textField.color = x, origTextColor, 0.3f);
            DOTween.To(()=> sprite.color, x=> sprite.color = x, origSpriteColor, 0.3f);
        }
    }

    public void Hide() {
        box.enabled = false;
        DOTween.To(()=> textField.color, x=> textField.color = x, Color.clear, 0.3f);
        DOTween.To(()=> sprite.color, x=> sprite.color = x, Color.clear, 0.3f);
    }

    /// <summary>
    /// The quick variants snap colours instantly and leave the collider as it is.
    /// </summary>
    public void HideQuick() {

        sprite.color = Color.clear;
        textField.color = Color.clear;
    }

    public void ShowQuick() {

        textField.color = Color.white;
        sprite.color = Color.white;
    }
}

/*
 * Shows an egg count that catches up with Registry.Instance.eggs, and fades or snaps the counter's
 * text and sprite in and out.
 */
using UnityEngine;
using DG.Tweening;

public class EggCounter : MonoBehaviour {
    
    private Color origColor;
    
    private tk2dTextMesh textField;
    
    private tk2dSprite sprite;
    
    int lastEggs;
    
    [HideInInspector]
    public bool hidden;
    
    void Awake() {
        textField = GetComponentInChildren<tk2dTextMesh>();
        origColor = textField.color;
        sprite = GetComponentInChildren<tk2dSprite>();
    }

    // Use this for initialization
    void Start () {
        textField.text = "0";
    }
    
    void Update() {
        // Steps at most one egg per frame, so a registry jump from 0 to 3 shows 1, 2, 3 over three
        // frames; lastEggs only ever increases.
        if (lastEggs < Registry.Instance.eggs) {
            AddEgg();
        }
    }
    
    public void AddEgg() {
        lastEggs++;
        textField.text = lastEggs.ToString();
    }
    
    public void Show() {
        // While hidden is set, Show does nothing and the counter stays as it is.
        if (!hidden) {
            DOTween.To(()=> textField.color, x=> textField.color = x, origColor, 0.3f);
            DOTween.To(()=> sprite.color, x=> sprite.color = x, Color.white, 0.3f);
        }
    }
    
    public void Hide() {
        DOTween.To(()=> textField.color, x=> textField.color = x, Color.clear, 0.3f);
        DOTween.To(()=> sprite.color, x=> sprite.color = x, Color.clear, 0.3f);
    }
    
    public void HideQuick() {
        
        // Only the sprite snaps; the text keeps its current colour.
        sprite.color = Color.clear;
    }
    
    public void ShowQuick() {
        
        sprite.color = Color.white;
    }
}

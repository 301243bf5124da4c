/*
 * Whenever a Setup message is broadcast, tints this object's sliced sprite to the sunsetColor held
 * by the Sunset component on the tk2dCamera object.
 */
using UnityEngine;

public class BgColor : MonoBehaviour {
    private tk2dSlicedSprite sprite;
    
    private Sunset sunset;

    void Awake() {
        sprite = GetComponent<tk2dSlicedSprite>();
        sunset = GameObject.Find("tk2dCamera").GetComponent<Sunset>();
    }

    void Start() {
        Messenger.AddListener("Setup", Setup);
    }
    
    void Setup() {
        sprite.color = sunset.sunsetColor;
    }
}

/*
 * Shows a speech bubble whose text and background fade over 0.3 seconds, returning to the colors
 * captured in Awake. Display starts each message from clear; pause and unpause messages fade it
 * out and back while it is showing, and the stopped-speech message fades it out and deactivates
 * the object.
 */
using UnityEngine;
using DG.Tweening;

public class SpeechText : MonoBehaviour {

    tk2dSlicedSprite bg;
    public bool isShowing = false;
    tk2dTextMesh textField;
    Color origColor;
    Color bgColor;

    void Awake()
    {
        bg = GetComponentInChildren<tk2dSlicedSprite>();
        textField = GetComponent<tk2dTextMesh>();
        // These colors are read before Display first sets them to clear, so Show fades back to the
        // original tint.
        origColor = textField.color;
        bgColor = bg.color;
    }
	// Use this for initialization
	void Start () {
        Messenger.AddListener("PauseGame", Hide);
        Messenger.AddListener("StoppedSpeech", Terminate);
        Messenger.AddListener("UnPauseGame", Show);
	}
    
    public void Display(string message)
    {
        textField.text = message;
        // Must be set before calling Show, which does nothing otherwise.
        isShowing = true;
        bg.color = Color.clear;
        textField.color = Color.clear;
        Show();
    }

    public void Show()
    {
        if (isShowing)
        {
            DOTween.To(() => { return textField.color; }, x => textField.color = x, origColor, .3f);
            DOTween.To(() => { return bg.color; }, x => bg.color = x, bgColor, .3f);           
        }
    }

    public void Hide()
    {
        if (isShowing)
        {
            DOTween.To(() => { return textField.color; }, x => textField.color = x, Color.clear, .3f);
            DOTween.To(() => { return bg.color; }, x => bg.color = x, Color.clear, .3f);
        }
    }

    void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void Terminate()
    {
        Hide();
        // The 0.4 second delay outlasts the 0.3 second fade; isShowing is cleared only after Hide,
        // which checks it.
        Invoke("Deactivate", .4f);
        isShowing = false;
    }
}

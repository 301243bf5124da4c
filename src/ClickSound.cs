/*
 * Plays the click sound when this object's tk2dUIItem is pressed, subscribing only while enabled
 * so handlers never stack.
 */
using UnityEngine;

public class ClickSound : MonoBehaviour
{
    private tk2dUIItem button;
	// Use this for initialization
	void Awake ()
    {
        button = GetComponent<tk2dUIItem>();
	}

    void OnEnable()
    {
        button.OnDown += PlayClick;
    }

    void OnDisable()
    {
        button.OnDown -= PlayClick;
    }

    void PlayClick()
    {
        Sounds.Instance.PlayAudio(Sounds.Instance.click);
    }
}

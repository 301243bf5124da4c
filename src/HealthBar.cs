using UnityEngine;
using DG.Tweening;

public class HealthBar : MonoBehaviour {
    tk2dClippedSprite sprite;
    float health;
    [HideInInspector]
    public bool hidden = false;
	// Use this for initialization
	void Start () {
        sprite = GetComponent<tk2dClippedSprite>();
	}
	
	// Update is called once per frame
	void Update () {
        // A full bar is at the player's starting health 6; health 3 clips to the left half.
        sprite.ClipRect = new Rect(0, 0, health / 6f, 1);
	}

    public void SetHealth(float newValue)
    {
        health = newValue;
    }

    public void Show()
    {
        // Only the fade-in checks hidden; Hide always fades out.
        if (!hidden)
        {
            DOTween.To(() => { return sprite.color; }, x => sprite.color = x, Color.white, .3f);
        }
    }

    public void Hide()
    {
        DOTween.To(() => { return sprite.color; }, x => sprite.color = x, Color.clear, .3f);
    }

    public void HideQuick()
    {
        sprite.color = Color.clear;
    }

    public void ShowQuick()
    {
        sprite.color = Color.white;
    }
}

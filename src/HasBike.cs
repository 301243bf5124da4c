/*
 * Shows the bike sprite only when the saved HasBike flag is set: otherwise Awake clears and
 * deactivates it, a Setup message re-enables it only when owned, and a prefs reset fades an owned
 * bike out after 0.2 s.
 */
using UnityEngine;
using DG.Tweening;

public class HasBike : MonoBehaviour {

	private bool hasBike;
	private tk2dSprite sprite;

	private void Awake () {
		hasBike = PreviewLabs.PlayerPrefs.GetBool("HasBike", false);
		sprite = GetComponent<tk2dSprite>();
		if(!hasBike) {
			sprite.color = Color.clear;
			gameObject.SetActive(false);
		}
	}

	private void Start () {
		Messenger.AddListener("Setup", Activate);
		if(hasBike) {
			Messenger.AddListener("ResetPlayerPrefs", Reset);
		}
	}

	private void Activate () {
		if(hasBike) {
			gameObject.SetActive(true);
		}
	}

	private void Reset () {
		DOTween.To(()=> sprite.color, x=> sprite.color = x, Color.clear, 0.3f).SetDelay(0.2f);
	}

}

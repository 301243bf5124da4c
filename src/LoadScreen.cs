/*
 * Loading overlay: at start it either enables the tips panel or fades in an icon and localized
 * text. FadeIn makes text, icon and background opaque again; FadeOut fades to clear and then
 * StartIt deactivates the overlay and tips panel once.
 */
using UnityEngine;
using DG.Tweening;

public class LoadScreen : MonoBehaviour {

	public tk2dSlicedSprite bg;
	public tk2dSprite icon;
	public tk2dTextMesh text;
	[SerializeField] private GameTips gameTips;
	[SerializeField] private bool showTips;
	public bool init;

	private void Awake () {
		icon.color = text.color = Color.clear;
	}

	private void Start () {
		// The background takes the pause menu's cover width and twice its own height.
		bg.dimensions = new Vector2(PauseMenu.Instance.screenCoverWidth, bg.dimensions.y*2);
		if(showTips) {
			gameTips.gameObject.SetActive(true);
		} else {

			DOTween.To( ()=> icon.color, x=> icon.color = x, Color.white, 0.4f );
			DOTween.To( ()=> text.color, x=> text.color = x, Color.white, 0.4f );
			if(Registry.language == "Swahili") {
				text.text = "SUBIRI KIDOGO";
			} else if(Registry.language == "English") {
				text.text = "LOADING";
			} else if(Registry.language == "French") {
				text.text = "CHARGEMENT";
			}
		}
	}

	public void FadeIn () {
		gameObject.SetActive(true);
		DOTween.To( ()=> text.color, x=> text.color = x, Color.white, 0.4f );
		DOTween.To( ()=> icon.color, x=> icon.color = x, Color.white, 0.4f );
		DOTween.To( ()=> bg.color, x=> bg.color = x, Color.white, 0.4f );
	}

	public void FadeOut () {
		if(showTips) {
			gameTips.FadeOut();
			// With tips, only the background fades here; the tips panel gets its own FadeOut call,
			// and StartIt runs when the background is clear.
			DOTween.To( ()=> bg.color, x=> bg.color = x, Color.clear, 0.7f ).OnComplete(StartIt);
		} else {
			DOTween.To( ()=> text.color, x=> text.color = x, Color.clear, 0.3f );
			DOTween.To( ()=> icon.color, x=> icon.color = x, Color.clear, 0.5f );
			DOTween.To( ()=> bg.color, x=> bg.color = x, Color.clear, 0.6f ).OnComplete(StartIt);
		}
	}

	public void StartIt () {
		// init limits the deactivation to the first call.
		if(!init) {
			init = true;
			gameTips.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}
	}

}

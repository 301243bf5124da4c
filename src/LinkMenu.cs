/*
 * Slides a panel of three link buttons from startX to endX when the links button is pressed and
 * activates them once the slide ends; pressing again or a GameStart message deactivates them and
 * slides the panel back. Show and Hide fade the links button and toggle its collider.
 */
using UnityEngine;
using DG.Tweening;

public class LinkMenu : MonoBehaviour {

	public Transform linkTransform;
	public float startX, endX;
	public tk2dUIItem btLinks;
	public WebsiteLink btGoogle, btUDK, btFb;
	private tk2dSlicedSprite sprite;
	private bool showingButtons;


	private BoxCollider2D collider;


	private void Awake () {
		linkTransform.localPosition = new Vector3(startX, 0f, -0.5f);
		collider = btLinks.GetComponent<BoxCollider2D>();
		sprite = btLinks.GetComponent<tk2dSlicedSprite>();
	}

	private void Start () {
		Messenger.AddListener("GameStart", HideButtons);
	}

	private void OnEnable () {
		btLinks.OnDown += ShowButtons;
	}

	private void OnDisable () {
		btLinks.OnDown -= ShowButtons;
	}

	private void ShowButtons () {
		// showingButtons is set only in Activate after the 0.6 s tween, so a press during the
		// slide starts another slide out rather than hiding.
		if(!showingButtons) {
			DOTween.To( ()=> linkTransform.localPosition, x=> linkTransform.localPosition = x, new Vector3(endX, 0f, -0.5f), 0.6f ).OnComplete(Activate);
		} else {
			HideButtons();
		}
	}

	private void HideButtons () {
		showingButtons = false;
		btGoogle.Deactivate();
		btFb.Deactivate();
		btUDK.Deactivate();
		DOTween.To( ()=> linkTransform.localPosition, x=> linkTransform.localPosition = x, new Vector3(startX, 0f, -0.5f), 0.6f );
	}

	private void Activate () {
		showingButtons = true;
		btGoogle.Activate();
		btFb.Activate();
		btUDK.Activate();
	}

	public void Show () {
		collider.enabled = true;
		DOTween.To( ()=> sprite.color, x=> sprite.color = x, Color.white, 1.0f );
	}

	public void Hide () {
		collider.enabled = false;
		DOTween.To( ()=> sprite.color, x=> sprite.color = x, Color.clear, 0.3f );
	}

}

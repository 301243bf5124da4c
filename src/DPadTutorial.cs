/*
 * When the player enters this trigger, a movement hint is shown in the current language and a
 * finger sprite starts a looping demo. The finger slides up to the d-pad, holds its right input
 * for 0.4 s, slides back down, and the cycle restarts 1.5 s later. The loop runs Init, Press,
 * ReleaseButton and back to Init through Invoke and DOTween tweens tagged "DPadFinger", so Hide
 * stops it by cancelling invokes and killing that id. The first real press on the d-pad calls
 * Hide, which fades the finger out and then deactivates the finger and this object.
 */
using UnityEngine;
using DG.Tweening;

public class DPadTutorial : MonoBehaviour {

	public TextHolder textHolder;

	DirectionPad dPad;
	tk2dUIItem dpadUIItem;
	Transform dpadTransform, fingerTransform;
	tk2dSprite fingerSprite;
	bool showing, paused;
	Color fingerColor;

	void Awake () {
		dPad = GameObject.Find ("dPad").GetComponent<DirectionPad>();
	}
	
	// Use this for initialization
	void Start () {
		fingerTransform = GameObject.Find ("dpadFinger").transform;
		fingerSprite = fingerTransform.GetComponent<tk2dSprite>();
		dpadUIItem = dPad.GetComponent<tk2dUIItem> ();
		dpadTransform = dPad.transform;

		Messenger.AddListener ("PauseGame", OnPauseGame);
		Messenger.AddListener ("UnPauseGame", OnResumeGame);
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		// The showing flag stops a second entry from subscribing Hide twice or starting a second
		// loop.
		if(other.CompareTag ("Player") && !showing) {
			showing = true;
			dpadUIItem.OnDown += Hide;
			Invoke ("Init", 0.1f);
			
			// If Registry.language matches none of the three names, no text appears, but the
			// finger loop still starts.
			if(Registry.language == "Swahili") {
				textHolder.Display ("BONYEZA HAPA\nKUSONGESHA KADE");

			} else if(Registry.language == "English") {
				textHolder.Display ("PRESS LEFT AND RIGHT\nBUTTONS TO MOVE");

			} else if(Registry.language == "French") {
				textHolder.Display ("UTILISATION BOUTONS GAUCHE ET DROIT\nDE CIRCULER");
			}
		}
	}


	public void Init ()
	{
		// Each cycle first snaps the finger to y = -2.5, then rises to the d-pad's local y, so
		// every pass starts from the same height.
		fingerTransform.localPosition = new Vector3 (fingerTransform.localPosition.x, -2.5f, fingerTransform.localPosition.z);
		Vector3 endPos = new Vector3 (fingerTransform.localPosition.x, dpadTransform.localPosition.y, fingerTransform.localPosition.z);

		DOTween.To (()=>fingerTransform.localPosition, x=>fingerTransform.localPosition = x, endPos, 0.4f).OnComplete (Press).SetId ("DPadFinger");
	}

	void Press ()
	{
		// Setting right on the real d-pad moves the character, so the demo shows the actual effect
		// of the button.
		dPad.right = true;

		Invoke ("ReleaseButton", 0.4f);
	}

	void ReleaseButton ()
	{
		dPad.right = false;
		Vector3 endPos = new Vector3 (fingerTransform.localPosition.x, -2.5f, fingerTransform.localPosition.z);
		
		DOTween.To (()=>fingerTransform.localPosition, x=>fingerTransform.localPosition = x, endPos, 0.6f).SetId ("DPadFinger");

		// Cancelling first leaves at most one Init pending.
		CancelInvoke ("Init");
		Invoke ("Init", 1.5f);
	}

	void Hide ()
	{
		if(DOTween.IsTweening ("DPadFinger"))
			DOTween.Kill ("DPadFinger");
		dpadUIItem.OnDown -= Hide;
		showing = false;

		// This cancels a pending ReleaseButton or Init, so the loop cannot restart after the
		// killed tween.
		if(IsInvoking ())
			CancelInvoke ();

		textHolder.Hide ();

		DOTween.To (()=>fingerSprite.color, x=>fingerSprite.color = x, Color.clear, 0.15f).OnComplete (DisableFinger);
	}

	void DisableFinger ()
	{
		fingerSprite.gameObject.SetActive (false);
		gameObject.SetActive (false);
	}


	void OnPauseGame () {
		if(showing) {
			paused = true;
			// The color is saved so resume can restore the finger exactly as it was.
			fingerColor = fingerSprite.color;
			fingerSprite.color = Color.clear;
		}
	}
	
	void OnResumeGame () {
		if(showing) {
			paused = false;

			fingerSprite.color = fingerColor;
		}
	}
}

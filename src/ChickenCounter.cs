/*
 * Shows how many chickens are left. Start counts the active objects tagged "Tame" and writes that
 * number, and each "ChickenDied" broadcast (Chicken.Kill sends one) lowers it by one. Hide fades
 * the text and sprite to clear over 0.3 s, and Show fades the text back to its colour at Awake and
 * the sprite to white.
 */
using UnityEngine;
using DG.Tweening;

// Sits on the HUD chicken counter under the level camera, with a tk2dTextMesh and a tk2dSprite below it.
public class ChickenCounter : MonoBehaviour {

	private Color origColor;
	private tk2dTextMesh textField;
	private tk2dSprite sprite;
	private int chickens;

	void Awake () {
		textField = GetComponentInChildren<tk2dTextMesh>();
		origColor = textField.color;
		sprite = GetComponentInChildren<tk2dSprite>();
	}

	void Start () {
		chickens = GameObject.FindGameObjectsWithTag("Tame").Length;
		textField.text = chickens.ToString();
		Messenger.AddListener<Transform>("ChickenDied", ChickenDied);
	}

	void ChickenDied (Transform chicken) {
		chickens--;
		textField.text = chickens.ToString();
	}

	public void Show () {
		DOTween.To(()=> textField.color, x=> textField.color = x, origColor, 0.3f);
		DOTween.To(()=> sprite.color, x=> sprite.color = x, Color.white, 0.3f);
	}

	public void Hide () {
		DOTween.To(()=> textField.color, x=> textField.color = x, Color.clear, 0.3f);
		DOTween.To(()=> sprite.color, x=> sprite.color = x, Color.clear, 0.3f);
	}
}

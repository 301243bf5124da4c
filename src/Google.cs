/*
 * A tappable link sprite. Its button opens one of two web pages, chosen by which flag is set. Show
 * and Hide fade the sprite in and out and switch its collider on and off along with it.
 */
using UnityEngine;
using DG.Tweening;

public class Google : MonoBehaviour {

	BoxCollider2D collider;
	public tk2dUIItem button;

	public bool google;
	public bool udk;

	tk2dSprite sprite;

	bool finished;

	void Awake () {
		collider = GetComponent<BoxCollider2D>();
		sprite = GetComponent<tk2dSprite>();

		collider.enabled = false;
	}
	
	void OnEnable () {
	
		button.OnDown += Goto;
	}
	
	void OnDisable () {
	
		button.OnDown -= Goto;
	}

	void Goto(){

		string playstore = "https://play.google.com/store/apps/details?id=com.Velronia.Kade";
		string udk = "http://www.velronia.com";

		// The google flag wins if both are set; with neither set, a tap does nothing.
		if(google){
			Application.OpenURL(playstore);

		}else if(this.udk){
			Application.OpenURL(udk);
		}
	}

	public void Show(){

		collider.enabled = true;
		DOTween.To(() => sprite.color, x => sprite.color = x, Color.white, 1.0f);
	}

	public void Hide(){

		collider.enabled = false;
		DOTween.To(() => sprite.color, x => sprite.color = x, Color.clear, 0.3f);
	}

	public void Activate(){
		collider.enabled = true;
	}

	public void Deactivate(){
		collider.enabled = false;
	}
		
}

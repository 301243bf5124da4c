/*
 * On each press the child sliced sprite flashes to 30% white and fades to clear over 0.4 s; the
 * handler is attached only while the object is enabled.
 */
using UnityEngine;
using DG.Tweening;

public class FlatButton : MonoBehaviour {

	tk2dSlicedSprite sprite;
	tk2dUIItem item;

	void Awake () {
		item = GetComponent<tk2dUIItem>();
		sprite = GetComponentInChildren<tk2dSlicedSprite>();
	}

	void OnEnable () {
		
		item.OnDown += ShowBg;
	}
	
	void OnDisable () {
		
		item.OnDown -= ShowBg;
	}

	void ShowBg(){
		sprite.color = new Color(1.0f, 1.0f, 1.0f, .3f);
		DOTween.To(() => sprite.color, x => sprite.color = x, Color.clear, 0.4f);

	}


}

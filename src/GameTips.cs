/*
 * Shows one random gameplay tip in the current language each time the object is enabled, fading
 * the title, text and picture in from clear. Three parallel lists hold the tips in the same order,
 * so one index picks the matching text in each language and the matching picture name. FadeOut is
 * public so a caller can hide the tip again.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GameTips : MonoBehaviour {

	public tk2dTextMesh titleText;
	public tk2dTextMesh tipText;
	public tk2dSprite tipImage;

	int curTip;

	/// <summary>
	/// Each list must keep the same five entries in the same order, because curTip indexes all
	/// three.
	/// </summary>
	List<string> english = new List<string>();
	List<string> swahili = new List<string>();
	List<string> french = new List<string>();

	void Awake(){
		english.Add ("RUN OFF THE FARM WHEN THE FARMER STARTS CHASING YOU");
		english.Add ("TAP THE BUTTON TO SWITCH WEAPONS");
		english.Add ("USE FIRECRACKERS TO HIT MULTIPLE TARGETS");
		english.Add ("HIDE UNDER OBJECTS TO REST");
		english.Add ("HIT THE HAWK TO PROTECT THE CHICKENS");

		swahili.Add ("HEPA KUTOKA SHAMBA MKULIMA ANAPOANZA KUKUFUKUZA");
		swahili.Add ("BONYEZA HAPA KUBADILISHA SILAHA YAKO");
		swahili.Add ("TUMIA BARUTI KUGONGA MILENGO MENGI");
		swahili.Add ("JIFICHA CHINI YA VITU KUPUMZIKA");
		swahili.Add ("GONGA MWEWE KULINDA KUKU");

		french.Add ("RUISSELLEMENT DE LA FERME QUAND LE FERMIER COMMENCE A VOUS COURIR");
		french.Add ("APPUYEZ SUR LE BOUTON POUR CHANGER D'ARMES");
		french.Add ("UTILISER DES PETARDS DE FRAPPER PLUSIEURS CIBLES");
		french.Add ("CACHER SOUS DES OBJETS POUR SE REPOSER");
		french.Add ("FRAPPER LE FAUCON POUR PROTEGER LES POULETS");
	}

	void OnEnable () {

		// The int overload excludes the upper bound, so this picks tips 0 to 3; tip 4 is for the
		// hawk level.
		curTip = Random.Range(0, 4);

		if(Application.loadedLevelName == "HawkLevel"){
			curTip = 4;
		}

		Debug.Log ("CURRENT: " + curTip);

		

		// A language other than these three leaves the text that was already there.
		switch(Registry.language){
			
			case "English": {
				titleText.text = "TIP:";
				tipText.text = english[curTip];
				break;
			}
			case "Swahili": {
				titleText.text = "USHAURI:";
				tipText.text = swahili[curTip];
				break;
			}
			case "French": {
				titleText.text = "ASTUCE:";
				tipText.text = french[curTip];
			break;
			}
		}

		if(Application.loadedLevelName == "HawkLevel"){
			tipImage.SetSprite("image-hawk");
		}else{
			// Pictures are numbered from 1, so tip 0 uses image-1 and tip 3 uses image-4.
			tipImage.SetSprite("image-" + (curTip+1));
		}
		
		// Everything starts transparent so the tweens in FadeIn begin from clear.
		titleText.color = tipText.color = tipImage.color = Color.clear;

		FadeIn();
		
	}

	void FadeIn(){
		DOTween.To(() => titleText.color, x => titleText.color = x, Color.white, 0.3f);
		DOTween.To(() => tipText.color, x => tipText.color = x, Color.white, 0.3f);
		// The picture fades in a little slower, 0.5 s against 0.3 s for the text.
		DOTween.To(() => tipImage.color, x => tipImage.color = x, Color.white, 0.5f);
	}

	public void FadeOut(){
		DOTween.To(() => titleText.color, x => titleText.color = x, Color.clear, 0.3f);
		DOTween.To(() => tipText.color, x => tipText.color = x, Color.clear, 0.3f);
		DOTween.To(() => tipImage.color, x => tipImage.color = x, Color.clear, 0.5f);
	}

}

/*
 * Sets the child text to the word for options in the current language, once at Start and again on
 * each Setup broadcast.
 */
using UnityEngine;

public class btOptionsLanguage : MonoBehaviour {

	tk2dTextMesh textMesh;

	void Start () {
		textMesh = GetComponentInChildren<tk2dTextMesh>();
		Messenger.AddListener("Setup", Setup);
		Setup();

	}
	
	void Setup(){
		if(Registry.language == "Swahili"){
			textMesh.text = "CHAGUO";

		}else if(Registry.language == "English"){
			textMesh.text = "OPTIONS";

		}else if(Registry.language == "French"){
			textMesh.text = "REGLAGES";
		}
	}

}

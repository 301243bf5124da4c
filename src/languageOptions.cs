/*
 * The language picker. Pressing one of three buttons stores the choice in Registry and in saved
 * prefs, flushes them, updates its own title and broadcasts Setup so every listening screen
 * relabels itself.
 */
using UnityEngine;

public class languageOptions : MonoBehaviour {

	public tk2dUIItem btEnglish;
	public tk2dUIItem btKiswahili;
	public tk2dUIItem btFrench;

	public tk2dTextMesh titleText;

	void OnEnable () {
		btEnglish.OnDownUIItem += ChangeLanguage;
		btKiswahili.OnDownUIItem += ChangeLanguage;
		btFrench.OnDownUIItem += ChangeLanguage;
	}

	void OnDisable () {
		btEnglish.OnDownUIItem -= ChangeLanguage;
		btKiswahili.OnDownUIItem -= ChangeLanguage;
		btFrench.OnDownUIItem -= ChangeLanguage;
	}

	void Start(){
		// This class's own Setup listener also refreshes the title after the broadcast in
		// ChangeLanguage.
		Messenger.AddListener("Setup", Setup);
	}

	void Setup(){
		if(Registry.language == "English"){
			titleText.text = "Language";

		}else if(Registry.language == "Swahili"){
			titleText.text = "Lugha";
		}else if(Registry.language == "French"){
			titleText.text = "Langue";
		}
	}

	void ChangeLanguage(tk2dUIItem item){

		// Buttons are told apart by GameObject name, so the three must have different names.
		if(btEnglish.name == item.name){
			Registry.language = "English";
			PreviewLabs.PlayerPrefs.SetString("Language", "English");

			titleText.text = "Language";

		}else if(btKiswahili.name == item.name){
			Registry.language = "Swahili";
			PreviewLabs.PlayerPrefs.SetString("Language", "Swahili");

			titleText.text = "Lugha";

		}else if(btFrench.name == item.name){
			Registry.language = "French";
			PreviewLabs.PlayerPrefs.SetString("Language", "French");

			titleText.text = "Langue";
		}

		PreviewLabs.PlayerPrefs.Flush();

		Messenger.Broadcast ("Setup");
	}

}

/*
 * Asks for confirmation and then wipes saved progress. Yes clears all prefs but keeps the
 * language, plays a crying animation and shows a localized confirmation, broadcasts
 * ResetPlayerPrefs, and returns to the main page three seconds later with the level buttons
 * locked. No returns to the main page at once. In both cases the question text, the buttons and
 * the standing animation come back half a second after leaving.
 */
using UnityEngine;

public class ResetPage : MonoBehaviour 
{
	Transform transform;
	public MainMenu menu;
	public tk2dSpriteAnimator animSprite;
	public tk2dUIItem btYes;
	public tk2dUIItem btNo;
	public tk2dTextMesh mainTitle;
	public tk2dTextMesh subTitle;
	tk2dTextMesh btYesText;
	tk2dTextMesh btNoText;
	bool reset;
	
	void Start ()
	{
		Messenger.AddListener("Setup", Setup);
		btYesText = btYes.GetComponentInChildren<tk2dTextMesh>();
		btNoText = btNo.GetComponentInChildren<tk2dTextMesh>();
	}
	
	void Setup()
	{
		if(Registry.language == "Swahili")
		{	
			mainTitle.text = "ANZA UPYA?";
			subTitle.text = "FUTA MAENDELEO YOTE KWA MCHEZO HUU";
			btYesText.text = "NDIO";
			btNoText.text = "HAPANA";
		}
		else if(Registry.language == "English")
		{
			mainTitle.text = "RESET GAME?";
			subTitle.text = "THIS WILL DELETE ALL PROGRESS MADE";
			btYesText.text = "YES";
			btNoText.text = "NO";
		}
		else if(Registry.language == "French")
		{
			mainTitle.text = "RAZ JEU?";
			subTitle.text = "CETTE OPÉRATION VA SUPPRIMER VOTRE PROGRÈS";
			btYesText.text = "OUI";
			btNoText.text = "NON";
		}
	}
	
	void OnEnable () 
	{
		btYes.OnDown += ResetGame;
		btNo.OnDown += Cancel;
	}
	
	void OnDisable () 
	{
		btYes.OnDown -= ResetGame;
		btNo.OnDown -= Cancel;
	}

	void ResetGame()
	{
		// The reset flag ignores repeat presses until ShowMain clears it. UI input is also
		// switched off, so no other button acts during the three seconds.
		if(!reset) 
		{
			reset = true;
			
			if(tk2dUIManager.Instance.InputEnabled)
			{
				tk2dUIManager.Instance.InputEnabled = false;
			}
			
			Sounds.Instance.PlayAudio(Sounds.Instance.cry);
			
			// Clearing every pref also deletes the language and its set flag, so both are written
			// back before flushing.
			PreviewLabs.PlayerPrefs.DeleteAll();
			PreviewLabs.PlayerPrefs.SetString("Language", Registry.language);
			PreviewLabs.PlayerPrefs.SetBool("setLanguage", true);
			PreviewLabs.PlayerPrefs.Flush();
			
			if(Registry.language == "Swahili")
			{
				mainTitle.text = "UMEANZA UPYA";
				subTitle.text = "MAENDELEO YAKO YAMEFUTWA";
			}
			else if(Registry.language == "English")
			{
				mainTitle.text = "GAME RESET";
				subTitle.text = "YOUR PROGRESS HAS BEEN DELETED";
			}
			else if(Registry.language == "French")
			{
				mainTitle.text = "JEU RAZ";
				subTitle.text = "PROGRES ENLEVE";
			}

			btNo.gameObject.SetActive(false);
			btYes.gameObject.SetActive(false);
			animSprite.Play("crying");
			Messenger.Broadcast("ResetPlayerPrefs");
			Invoke("ShowMain", 3);
		}
	}
	
	void Cancel()
	{
		menu.ShowMainWindow();
		Invoke("Reset", 0.5f);
	}
	
	void ShowMain()
	{
		tk2dUIManager.Instance.InputEnabled = true;
		reset = false;
		menu.ShowMainWindow();
		// Relocks the boss and farm buttons, whose saved unlock prefs were just deleted.
		menu.LockLevels();
		Invoke("Reset", 0.5f);
	}
	
	void Reset()
	{
		// Setup puts back the question text that ResetGame replaced.
		Setup();
		btNo.gameObject.SetActive(true);
		btYes.gameObject.SetActive(true);
		animSprite.Play("stand");
	}
}

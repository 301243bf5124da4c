/*
 * Runs the shop visit that closes a farm level. The object deactivates itself in Awake, so Start,
 * and with it the StoppedTalking listener, runs only after Init activates it. Init acts once: it
 * banks the run's eggs, frames the shop and walks Kade in. Setup then either greets him and opens
 * the sale overlay when that greeting ends, or asks for eggs and ends the level. EndConversation
 * reacts to each end of dialogue and reaches MainMenu through FadeIn and EndLevel.
 */
using UnityEngine;
using PreviewLabs;

public class ShopControl : MonoBehaviour
{

	public ShopOverlay overlay;
	public TextHolder textHolder;
	public Transform spawnShop;
	public Player kade;

	public bool finalSale = false;
	
	private int wallet;
	private SmoothFollow2D cam;
	private Transform kadeTransform;
	private bool WaitForOverlay = false;
	private bool hasEggs = false;
	private bool saved = false;
	private bool init = false;
	private bool talking = false;
	private bool conversationOver;

	void Awake()
	{
		cam = GameObject.Find("tk2dCamera").GetComponent<SmoothFollow2D>();		
		kadeTransform = kade.transform;
		gameObject.SetActive(false);
	}
	
	void Start () 
	{
		overlay.gameObject.SetActive(false);
		Messenger.AddListener("StoppedTalking", EndConversation);
	}

	public void Init()
	{		
		if(!init)
		{
			init = true;
			gameObject.SetActive(true);		
			SaveValues();
			if(finalSale)
			{
				Sounds.Instance.PlayMusic(Sounds.Instance.menuMusic);
			}
			PauseMenu.Instance.FadeOut(0.2f);
			cam.clamped = true;
			cam.transform.position = new Vector3(transform.position.x, 
			                                    transform.position.y, cam.transform.position.z);
			
			kade.gameObject.SetActive(true);
			kade.StopMoving();
			kadeTransform.position = spawnShop.position - new Vector3(12.0f,0.0f);
			kade.MoveRight();		
			
			// Decided once here from the eggs gathered this run; it picks both the dialogue in
			// Setup and whether EndConversation ends the level.
			hasEggs = Registry.Instance.eggs > 0;
			
			// Setup runs 0.5 s later and stops Kade after his walk in.
			Invoke ("Setup", 0.5f);
		}
	}

	private void Setup()
	{
		kade.StopMoving();
		textHolder.Hide();
		if(hasEggs)
		{
			if(Registry.language == "Swahili")
			{
				textHolder.Display("Sema Kade. Umeniletea nini leo?", "shopkeeper", true);
			}
			else if(Registry.language == "English")
			{
				textHolder.Display("Hi Kade. What do you have for me today?", "shopkeeper", true);
			}
			else if(Registry.language == "French")
			{
				textHolder.Display("Salut Kade. Que m'as-tu apporte aujourd'hui?", "shopkeeper", true);
			}
			// Arms EndConversation to open the overlay when this greeting finishes.
			WaitForOverlay = true;
		}
		else
		{
			if(Registry.language == "Swahili") 
			{
				textHolder.Display("Niletee mayai alafu ntazinunua. Sawa?", "shopkeeper", false);
				textHolder.Display("Poa!", "kadeHappy", false);
			}
			else if(Registry.language == "English")
			{
				textHolder.Display("Bring me some eggs and I'll pay you for them. Okay?", "shopkeeper", false);
				textHolder.Display("Okay!", "kadeHappy", false);
			}
			else if(Registry.language == "French")
			{
				textHolder.Display("Apportez quelques oeufs et je vais vous payer pour eux. Okay?", "shopkeeper", false);
				textHolder.Display("Ok!", "kadeHappy", false);
			}
		}
	}	

	private void ShowOverlay()
	{
		overlay.Init();
	}

	private void ShopTalk()
	{
		if(Registry.language == "Swahili")
		{
			textHolder.Display("Kumbuka Kade, niletee mayai ya kutosha na ntakupa baiskeli! Sawa?", "shopkeeper", true);
		}
		else if(Registry.language == "English")
		{
			textHolder.Display("Remember Kade, get me enough eggs and the bike is all yours! Okay?", "shopkeeper", true);
		}
		else if(Registry.language == "French")
		{
			textHolder.Display("Rappelez-vous Kade, vous meprenez assez d'oeufs et le vélo est le votre! Ok?", "shopkeeper", true);
		}
		conversationOver = true;
	}

	private void FadeIn()
	{
		PauseMenu.Instance.FadeIn(0.4f);
		// GoToLevels is set before the fade, and EndLevel loads MainMenu 0.5 s later, after the
		// 0.4 s fade.
		Registry.GoToLevels = true;
		Invoke ("EndLevel", 0.5f);
	}

	private void EndConversation()
	{
		if(finalSale || (init && !hasEggs))
		{
			// The level ends after the dialogue of a visit with no eggs brought, or in the final
			// sale after ShopTalk has run. Talk before the visit (Init) never ends it from here.
			if(!hasEggs || conversationOver)
			{
				Invoke ("FadeIn", 0.2f);
				Debug.Log("Fade");
			}
		}		

		if(WaitForOverlay)
		{
			// Cleared before opening, so a later end of dialogue does not open the overlay again.
			WaitForOverlay = false;		
			ShowOverlay();
		}
	}

	private void EndLevel()
	{		
		Application.LoadLevel("MainMenu");		
	}

	/// <summary>
	/// Adds this run's eggs to the stored Eggs total and unlocks level 2, once per instance because
	/// of saved; for example, 12 stored and 5 earned store 17.
	/// </summary>
	private void SaveValues()
	{
		if(!saved)
		{
			saved = true;			
			int earnings = Registry.Instance.eggs;
			int totalEggs = PreviewLabs.PlayerPrefs.GetInt("Eggs", 0);
			totalEggs += earnings;
			PreviewLabs.PlayerPrefs.SetInt("Eggs", totalEggs);
			PreviewLabs.PlayerPrefs.SetBool("Level2Unlocked", true);
			PreviewLabs.PlayerPrefs.Flush();
		}
	}
}

/*
 * Puts the play button's label in the current language on each Setup broadcast, and opens its
 * assigned page through MainMenu.ShowWindow when released. It enables the button on Init, or at
 * Start if the menu was already initialized on an earlier visit.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour 
{
	public GameObject page;
	public MainMenu mainMenu;
	tk2dUIItem button;
	bool isFirstGame;
	tk2dTextMesh textMesh;

	void Awake () 
	{
		button = GetComponent<tk2dUIItem>();
		textMesh = GetComponentInChildren<tk2dTextMesh>();
	}
	
	// Use this for initialization
	void Start ()
	{
		Messenger.AddListener("Init", Init);
		Messenger.AddListener("Setup", Setup);
		Setup();
		if (MainMenu.init)
		{
			Init();
		}
	}

	void OnEnable () 
	{
		button.OnUp += gotoPage;
	}

	void OnDisable () 
	{
		button.OnUp -= gotoPage;
	}

	void Init()
	{
		button.enabled = true;
	}
	
	void Setup()
	{
		if(Registry.language == "Swahili")
		{
			textMesh.text = "CHEZA";
		}
		else if(Registry.language == "French")
		{
			textMesh.text = "JOUER";
		}
		else if(Registry.language == "English")
		{
			textMesh.text = "PLAY";
		}
	}
	
	void gotoPage()
	{
		mainMenu.ShowWindow(page);
	}

	void LoadLevel1()
	{
		Application.LoadLevel("FarmAttackLevel1");
	}
}

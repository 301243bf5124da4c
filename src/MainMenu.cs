/*
 * Runs the main menu scene. On first load it shows a logo, then either a language picker or
 * nothing more, stores the language and broadcasts Setup so localized labels refresh, then Init to
 * enable input, music and the boss unlock. The static init flag lasts across scene reloads, so
 * later visits skip the logo and call Init at once. A page is shown by pointing the camera at it,
 * driven by buttons, swipes and the escape key. When Registry asks for credits, the camera pans to
 * the bike, StartRiding sets it moving, and the menu becomes usable five seconds later.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class MainMenu : MonoBehaviour 
{
	[HideInInspector]
	public int requiredEggs = 10;
	[HideInInspector]
	public float screenCoverWidth;
	[HideInInspector]
	public bool singlePlayer = true;
	[HideInInspector]
	public GameObject window;
	public bool showCredits;

	public GameObject exitDialogWindow;
	public GameObject levelWindow;
	public tk2dSlicedSprite screenFader;
	public tk2dSlicedSprite logoBg;
	public tk2dSprite logo;
	public GameObject languageScreen;
	public GameObject creditsLogo;
	public GameObject resetBike;
	public GameObject eggStack;
	public GameObject dog;
	public tk2dTextMesh loadingText;
	public MainMenuCamera cam;
	public Transform main;
	public Transform bikeSpawn;
	public Transform kadeBike;
	public Transform credits;
	public static bool init;
	public tk2dUIItem btEnglish;
	public tk2dUIItem btSwahili;
	public tk2dUIItem btFrench;
	public levelPicker btBoss;
	public levelPicker btFarm;

	Transform camTransform;
	string language;
	Color screenFaderColor;
	bool exitDialog;
	bool mainWindow;
	bool setLanguage;
	bool pickLanguage;
	/// <summary>
	/// Holds the position of the shown page in pages; Swipe moves it and clamps it to the array's
	/// bounds.
	/// </summary>
	int index;
	
	public GameObject[] pages;

	// Cursor
	public Texture2D cursorUp;
	public Texture2D cursorDown;
	CursorMode cursorMode;
	bool showCursor;

	private Vector2 hotSpot = Vector2.zero;

	void Awake() 
	{
		// The custom cursor is shown only on the Windows web player; elsewhere showCursor keeps
		// its default of false.
		if (Application.platform == RuntimePlatform.WindowsWebPlayer) 
		{
			showCursor = true;
		}
		if (showCursor) 
		{
			Cursor.SetCursor (cursorUp, hotSpot, cursorMode);
		}
		
		screenFaderColor = screenFader.color;
		Time.timeScale = 1;
		camTransform = cam.transform;
		// Scales the target width to a height of 320 units, adds 10 and doubles the result. For a
		// 1280 by 720 target, 320/720 ≈ 0.444, 1280 × 0.444 ≈ 568.9, plus 10 is 578.9, and doubled
		// it is about 1157.8.
		screenCoverWidth = 320 / tk2dCamera.Instance.TargetResolution.y;
		screenCoverWidth = 2 * (tk2dCamera.Instance.TargetResolution.x * screenCoverWidth + 10);
		Registry.Instance.screenCoverWidth = screenCoverWidth;
		
		// Runs only on the first menu load in the process. A saved language is read back if the
		// set flag is true, and English is used otherwise. The flag is then written as true, so
		// later launches read the saved value.
		if (!init) 
		{
			language = "";
			
			setLanguage = PreviewLabs.PlayerPrefs.GetBool("setLanguage", false);
			if(!setLanguage)
			{
				language = "English";
			}
			else
			{
					language = PreviewLabs.PlayerPrefs.GetString("Language", "English");
			}
			
			Registry.language = language;
			PreviewLabs.PlayerPrefs.SetBool("setLanguage", true);
			logo.gameObject.SetActive(true);
			logoBg.gameObject.SetActive(true);

		}
		
		// A credits request from Registry is used up here, so the next reload of the menu opens
		// normally.
		if (Registry.showCredits)
		{
			showCredits = true;
			Registry.showCredits = false;
		}

		credits.gameObject.SetActive(false);
		// Centres the exit dialog horizontally on the main page before hiding it.
		exitDialogWindow.transform.position = new Vector3(main.position.x, exitDialogWindow.transform.position.y, exitDialogWindow.transform.position.z);
		exitDialogWindow.SetActive(false);

		// Credits start with the camera placed high beside the bike spawn, without smoothing, and
		// the dog hidden. Otherwise the camera follows the main page and the bike is hidden.
		if (showCredits) 
		{
			cam.clampY = true;
			cam.smooth = false;
			camTransform.position = new Vector3(bikeSpawn.position.x + 10, 44, camTransform.position.z);
			dog.SetActive(false);
		} 
		else
		{
			cam.target = main;
			mainWindow = true;
			kadeBike.gameObject.SetActive(false);
		}
		
		print(Registry.language);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	// Use this for initialization
	void Start ()
	{
		// Subscribing before any broadcast here means this object's own loading text is localized
		// by the Setup broadcasts that follow.
		Messenger.AddListener("Setup", Setup);
		if (showCredits)
		{
			Messenger.Broadcast("Setup");

			for(int i = 0; i < pages.Length; i++)
			{
				pages[i].SetActive(false);
			}
		}
		
		// The first load plays a haptic effect, only logging any error, and a sound, then hides
		// the logo after 1.8 seconds. A reload goes straight to Init.
		if (!init) 
		{
			try
			{
				TouchSense.instance.playBuiltinEffect(30);
			}
			catch (System.Exception ex)
			{
				print("Caught Exception " + ex.Message);
			}
			
			Sounds.Instance.PlayAudio(Sounds.Instance.itemPick);
			Invoke("HideLogo", 1.8f);
		} 
		else 
		{
			Init();
			Messenger.Broadcast("Setup");
		}
	}

	void InitCreditsCam()
	{
		Vector3 targetPos = new Vector3(bikeSpawn.position.x, bikeSpawn.position.y, camTransform.position.z);
		// Pans the camera to the bike spawn over 4 seconds, after a 4-second delay, then starts
		// the credit ride.
		DOTween.To(()=> camTransform.position, x=> camTransform.position = x, targetPos, 4)
			.SetDelay(4)
			.OnComplete(CreditScene);	

		creditsLogo.transform.position = new Vector3(camTransform.position.x, camTransform.position.y);
		creditsLogo.SetActive(true);
	}

	void Setup()
	{
		// Any other language value leaves the loading text unchanged.
		if(Registry.language == "Swahili")
		{	
			loadingText.text = "SUBIRI KIDOGO";
		}
		else if(Registry.language == "French")
		{
			loadingText.text = "CHARGEMENT";
		}
		else if(Registry.language == "English")
		{
			loadingText.text = "LOADING";
		}
	}

	void HideLogo()
	{
		// A language saved on an earlier launch skips the picker; otherwise the picker appears
		// once the logo has faded.
		if(setLanguage)
		{
			DG.Tweening.DOTween.To(()=> logo.color, x=> logo.color = x, Color.clear, 0.3f)
				.OnComplete(HideLogoBg);
		}
		else
		{
			DG.Tweening.DOTween.To(()=> logo.color, x=> logo.color = x, Color.clear, 0.3f)
				.OnComplete(ShowLanguage);
		}
	}

	void HideLogoBg()
	{
		PreviewLabs.PlayerPrefs.Flush();
		// Unsubscribes the language buttons so later presses no longer call HideLogoBg. On the
		// path that skips the picker the handlers were never added, and removing them does
		// nothing.
		btFrench.OnDownUIItem -= SetFrench;
		btEnglish.OnDownUIItem -= SetEnglish;
		btSwahili.OnDownUIItem -= SetSwahili;
		languageScreen.SetActive(false);
		// Relabels every Setup listener in the chosen language before the background fades and
		// Init runs.
		Messenger.Broadcast("Setup");

		DG.Tweening.DOTween.To(()=> logoBg.color, x=> logoBg.color = x, Color.clear, 0.3f)
			.SetDelay(0.3f)
				.OnComplete(Init);
	}

	void ShowLanguage()
	{
		languageScreen.SetActive(true);
		btEnglish.OnDownUIItem += SetEnglish;
		btSwahili.OnDownUIItem += SetSwahili;
		btFrench.OnDownUIItem += SetFrench;
	}

	void SetEnglish(tk2dUIItem obj)
	{
		Registry.language = "English";
		PreviewLabs.PlayerPrefs.SetString("Language", "English");
		HideLogoBg();
	}

	void SetFrench(tk2dUIItem obj)
	{
		Registry.language = "French";
		PreviewLabs.PlayerPrefs.SetString("Language", "French");
		HideLogoBg();
	}

	void SetSwahili(tk2dUIItem obj)
	{
		Registry.language = "Swahili";
		PreviewLabs.PlayerPrefs.SetString("Language", "Swahili");
		HideLogoBg();
	}

	public void ShowLoadScreen ()
	{
		loadingText.gameObject.SetActive(true);
	}

	void LateUpdate()
	{
		if(!showCredits)
		{
			if (init && tk2dUIManager.Instance.InputEnabled) 
			{
				// Escape on the main page opens the exit dialog, and on any other page it hides
				// the credits and returns to the main page. It is ignored until init is set,
				// during credits, and while UI input is off.
				if (Input.GetKeyDown("escape")) 
				{
						if (mainWindow) 
						{
							exitDialog = true;
							ShowWindow(exitDialogWindow);
						} 
						else 
						{
							credits.gameObject.SetActive(false);
							ShowMainWindow();
						}
					
				}
			}
		}
	}

	void Init()
	{
		tk2dUIManager.Instance.InputEnabled = true;
		Sounds.Instance.PlayMusic(Sounds.Instance.menuMusic);
		int eggs = PreviewLabs.PlayerPrefs.GetInt("Eggs");
		print("Eggs " + eggs);
		// With the default requiredEggs of 10, a saved count of 10 or more unlocks the boss level
		// button.
		if(eggs >= requiredEggs)
		{
			btBoss.Unlock();
		}
		Messenger.Broadcast("GameStart");
		Messenger.Broadcast("Init");
		
		// In credits mode init stays false until SetInit runs, so escape and swipes stay off
		// during the ride.
		if(showCredits)
		{
			InitCreditsCam();
		}
		else
		{
			init = true;
		}

		// When Registry.GoToLevels is set, the level page opens directly.
		if(Registry.GoToLevels)
		{
			ShowWindow(levelWindow);
		}
	}

	public void LockLevels()
	{
		btBoss.LockIt();
		btFarm.LockIt();
	}

	public void ShowMainWindow()
	{
		exitDialog = false;
		if (tk2dUIManager.Instance.InputEnabled)
		{	
			ShowWindow(main.gameObject);
		}

		if(showCredits)
		{
			resetBike.SetActive(true);
			eggStack.SetActive(true);
		}

	}

	void ActivateDog()
	{
	}

	/// <summary>
	/// The camera snaps to the page when GoToLevels is set and glides to it otherwise. With UI
	/// input off, only the smoothing setting and the delayed ResetCam take effect. Index follows
	/// obj when it is one of the pages, and mainWindow records whether obj has the same name as
	/// main.
	/// </summary>
	public void ShowWindow(GameObject obj)
	{
		if(Registry.GoToLevels)
		{
			cam.smooth = false;
		}
		else
		{
			cam.smooth = true;
		}
		if (tk2dUIManager.Instance.InputEnabled) 
		{ 
			for(int i = 0; i < pages.Length ; i++)
			{
				if(obj == pages[i])
				{
					index = i;
				}
			}
			obj.SetActive(true);
			cam.target = obj.transform;
			if(obj.name == main.name)
			{
				mainWindow = true;
			}
			else
			{
				mainWindow = false;
			}
			
		}
		// ResetCam runs 0.4 seconds later, clearing GoToLevels and turning smoothing back on after
		// the snap.
		Invoke("ResetCam", 0.4f);
	}

	void ResetCam()
	{
		Registry.GoToLevels = false;
		cam.smooth = true;
	}

	public void FadeOut(float time)
	{
		// Starts the fader at opaque black and fades it to clear over time seconds.
		screenFader.color = Color.black;
		if (!screenFader.gameObject.activeSelf) 
		{
			screenFader.gameObject.SetActive(true);
		}
		DOTween.To(()=> screenFader.color, x=> screenFader.color = x, Color.clear, time);
	}

	public void FadeIn(float time)
	{
		// Starts the fader clear and fades it to the colour captured in Awake.
		screenFader.color = Color.clear;
		if (!screenFader.gameObject.activeSelf) 
		{
			screenFader.gameObject.SetActive(true);
		}
		DOTween.To(()=> screenFader.color, x=> screenFader.color = x, screenFaderColor, time);
	}

	public void Swipe(string dir)
	{
		// Moves one page right or left and clamps at the ends: at index 0, a left swipe stays at 0
		// and shows the first page again. Any other dir string shows the current page again.
		if (init && !showCredits) 
		{
			if(dir == "right")
			{
				index++;
				if(index > (pages.Length - 1))
				{
					index = (pages.Length - 1);
				}
			}
			
			if(dir == "left")
			{
				index--;
				if(index < 0)
				{
					index = 0;
				}
			}
			ShowWindow(pages[index]);
		}
	}

	void CreditScene()
	{
		creditsLogo.SetActive(false);
		// After the pan the logo hides, the ride starts 0.3 seconds later, and SetInit runs 5
		// seconds after that to show the credits object and set init.
		Invoke("Ride", 0.3f);
	}
	
	void Ride()
	{
		Invoke("SetInit", 5);
		cam.target = kadeBike;
		Messenger.Broadcast("StartRiding");
	}

	void SetInit()
	{
		showCredits = false;
		credits.gameObject.SetActive(true);
		init = true;
	}
}

/*
 * Scripts the farm boss level as a chain of timed steps. The farmer runs to Kade and asks him to
 * guard the chickens, a timed hawk fight follows, then the farmer's thanks, then a shop scene that
 * returns to the main menu. Steps are linked by Messenger events and by Invoke with method names
 * and delays. A method name can also be queued in nextFunction, which runs once the current
 * dialogue broadcasts StoppedTalking. When PauseMenu.initialised is set, the fight has already
 * been reached, so Awake and Setup skip the intro and start the fight directly.
 */
using UnityEngine;

public class FarmControlBoss : MonoBehaviour {

	public Player kade;
	public TextHolder textHolder;
	public SmoothFollow2D cam;
	public Timer timer;
	public StatusBar statusBar;
	public Spawn spawnPoint;
	public FarmExit levelEnd, levelBegin;
	public Transform hawkSpawn, kadeSpawn, kadeSpawn2, shopTransform, spawnShop;
	public Farmer farmer;
	public Hawk hawk;
	public GameObject[] boundary;
	public EnemyArrow arrow;
	public ChickenCounter chickenCounter;
	
	private Transform camTransform, hawkTransform, kadeTransform;
	/// <summary>
	/// Set while the farmer walks toward Kade. ReachedKade only reacts when it is set and clears
	/// it, so one arrival starts one dialogue.
	/// </summary>
	private bool following;
	/// <summary>
	/// hasFunction, nextFunction and waitTime form a one-slot queue that the dialogue methods fill
	/// and NextFunction consumes on StoppedTalking.
	/// </summary>
	private bool hasFunction;
	/// <summary>
	/// Chooses the dialogue for the farmer's next arrival: 0 for the intro, 1 for the thanks after
	/// the fight.
	/// </summary>
	private int farmerTalk = 0;
	private string nextFunction;
	private float waitTime;

	// Use this for initialization
	void Awake ()
	{	
		camTransform = cam.transform;
		hawkTransform = hawk.transform;
		if (kade == null)
			kade = GameObject.Find("kade").GetComponent<Player>();
		kadeTransform = kade.transform;

		// When the fight was reached before, the hawk starts 15 units further left and the
		// farmer's next arrival goes straight to the thanks dialogue.
		if (PauseMenu.initialised)
		{
			hawkSpawn.position = new Vector2(hawkSpawn.position.x - 15, hawkSpawn.position.y);
			farmerTalk = 1;
		}

		hawkTransform.position = hawkSpawn.position;

		// The boundaries stay off until ActivateBoundaries runs at the start of the fight.
		for (int i = 0; i < boundary.Length; i++)
		{
			boundary[i].SetActive(false);
		}
	}

	void Start()
	{
		Messenger.AddListener("GameInit", Setup);
		Messenger.AddListener("GameStart", GameStart); 
		Messenger.AddListener("TimeUp", TimeUp);
		Messenger.AddListener("StoppedTalking", NextFunction);
		Messenger.AddListener("ReachedKade", ReachedKade);

        kadeTransform.position = kadeSpawn.position;
	}

	void NextFunction()
	{
		if (hasFunction)
		{
			// Invoke takes a method name, so renaming Step1, SetupFinalShop or EndScreen breaks
			// the chain without a compile error. waitTime is read here before it is reset to 0.3.
			Invoke(nextFunction, waitTime);
			nextFunction = string.Empty;
			waitTime = 0.3f;
			hasFunction = false;
		}
	}

	void GameStart()
	{
		Registry.Instance.ResetValues();
		Init();
		Sounds.Instance.PlayMusic(Sounds.Instance.theme);
		// Removing the listener means only the first GameStart resets values and starts the music.
		Messenger.RemoveListener("GameStart", GameStart);
	}
		
	void Init()
	{
		kade.MoveRight();
	}

	void Setup()
	{
		levelEnd.Disable();
		levelBegin.Disable();
		
		kade.StopMoving();
		kade.canMove = true;

		// First visit: the farmer appears 38 units right of and 10 above Kade and walks to him.
		// Otherwise the fight starts at once.
		if (!PauseMenu.initialised)
		{
			farmer.gameObject.SetActive(true);
			farmer._active = true;
			farmer.transform.position = new Vector3(kadeTransform.position.x + 38, kadeTransform.position.y + 10);
			farmer.Follow(kadeTransform);
			following = true;
		}
		else
		{
			FirstBossFight();
		}
	}

	void ActivateBoundaries()
	{
		for (int i = 0; i < boundary.Length; i++)
		{
			boundary[i].SetActive(true);
		}
	}

	void ShowFarmer()
	{
		farmer.gameObject.SetActive(true);
		farmer._active = true;
		kade.LookAt(farmer.transform);
		
		// Puts the farmer 12 units past screenUnits.xMax from Kade, on the right when Kade is left
		// of x = 150 and on the left otherwise.
		if (kadeTransform.position.x < 150)
			farmer.transform.position = new Vector3(kadeTransform.position.x + PauseMenu.Instance.screenUnits.xMax + 12, kadeTransform.position.y + 10);
		else
			farmer.transform.position = new Vector3(kadeTransform.position.x - (PauseMenu.Instance.screenUnits.xMax + 12), kadeTransform.position.y + 10);
		
		farmer.Follow(kadeTransform);
		following = true;
	}
	
	void CamFollowFarmer()
	{
		cam.SetTarget(farmer.transform);
	}
	
	void ReachedKade()
	{
		if (following)
		{
			following = false;
			switch (farmerTalk)
			{
				case 0:
					// Advancing to 1 means the farmer's next arrival, after TimeUp, plays
					// FarmerTalk2.
					Invoke("FarmerTalk1", 0.1f);
					farmerTalk++;
					break;
				case 1:
					Invoke("FarmerTalk2", 0.1f);
					break;
			}
		}
	}

	void FarmerTalk1()
	{
		statusBar.reactive = false;

		// Any other language value displays nothing, but the next step is still queued below.
		if (Registry.language == "Swahili")
		{
			textHolder.Display("KADE! KADE!", "farmer", false);
			textHolder.Display("Woi! Sijafanya kitu!", "kadeSad", false);
			textHolder.Display("Wewe! Nahitaji usaidizi wako! Kuja haraka!", "farmer", false);
			textHolder.Display("Linda kuku zangu...", "farmer", false);
		}
		else if (Registry.language == "English")
		{
			textHolder.Display("KADE! KADE!", "farmer", false);
			textHolder.Display("Woi! I haven't done anything!", "kadeSad", false);
			textHolder.Display("Quick! I need your help! There's no time!", "farmer", false);
			textHolder.Display("Protect my chickens...", "farmer", false);
		}
		else if (Registry.language == "French")
		{
			textHolder.Display("KADE! KADE!", "farmer", false);
			textHolder.Display("Oh! Je ne l'ai pas fait quelque chose!", "kadeSad", false);
			textHolder.Display("Vite! J'ai besoin de ton aide! Il n'y a pas de temps!", "farmer", false);
			textHolder.Display("Proteger mes poulets...", "farmer", false);
		}

		// After the last line closes, StoppedTalking runs Step1 0.1 s later.
		nextFunction = "Step1";
		waitTime = 0.1f;
		hasFunction = true;
	}

	void Step1()
	{
		kade.MoveRight();
		// Kade walks right, the fade starts at 0.3 s and the fight is set up at 1.3 s.
		Invoke("FadeOut", 0.3f);
		Invoke("FirstBossFight", 1.3f);
	}

	void FirstBossFight()
	{
		statusBar.reactive = true;

		kade.acting = false;
		// On a first run Kade moves to the second spawn and the camera recentres on him at height
		// 21. Otherwise the positions set in Awake and Start are kept.
		if (!PauseMenu.initialised)
		{
			farmer.gameObject.SetActive(false);
			kade.stopLookingAt();
			kadeTransform.position = kadeSpawn2.position;
			camTransform.position = new Vector3(kadeTransform.position.x, 21, camTransform.position.z);
			cam.clamped = false;
			cam.SetTarget(kadeTransform);
		}
		ActivateBoundaries();
		Invoke("StartHawk", 0.5f);
	}

	void StartHawk()
	{
		if (!PauseMenu.initialised)
			PauseMenu.Instance.FadeOut(0.4f);
		// Set once the fight begins, so later runs of Awake and Setup in this state skip the
		// intro.
		PauseMenu.initialised = true;
		
		hawk.gameObject.SetActive(true);
		hawk._active = true;
		arrow._active = true;
		hawk.MoveRight();

		Invoke("StartHawkFight", 0.6f);
	}

	void StartHawkFight()
	{
		timer.Init();
		statusBar.ShowControls();
		statusBar.ShowStatus();
		// The hawk's behaviour is staggered: Swoop at 0.3 s, StopActing at 0.8 s, then
		// FindNearestChicken at 0.9 s.
		hawk.Invoke("Swoop", 0.3f);

		hawk.Invoke("StopActing", 0.8f);

		hawk.Invoke("FindNearestChicken", 0.9f);
	}

	void FarmerTalk2()
	{
		statusBar.reactive = false;

		if (Registry.language == "English")
		{
			textHolder.Display("THANK YOU KADE", "farmer", false);
			textHolder.Display("You've saved my chickens", "farmer", false);
			textHolder.Display("I should give you a reward", "farmer", false);
		}
		else if (Registry.language == "Swahili")
		{
			textHolder.Display("ASANTE KADE", "farmer", false);
			textHolder.Display("Umelinda kuku zangu", "farmer", false);
			textHolder.Display("Nafaa kukupa zawadi", "farmer", false);
		}
		else if (Registry.language == "French")
		{
			textHolder.Display("MERCI KADE", "farmer", false);
			textHolder.Display("Vous avez protege mes poulets", "farmer", false);
			textHolder.Display("Je dois vous recompenser", "farmer", false);
		}
		nextFunction = "SetupFinalShop";
		waitTime = 0.4f;
		hasFunction = true;
		// The bike reward is saved when the thanks dialogue starts, before the shop scene.
		PreviewLabs.PlayerPrefs.SetBool("HasBike", true);
		PreviewLabs.PlayerPrefs.Flush();
	}

	void SetupFinalShop()
	{
		Sounds.Instance.StopMusic(Sounds.Instance.theme);
		Messenger.Broadcast("PlayerFinishedLevel");
		PauseMenu.Instance.FadeIn(0.3f);
		// The camera moves to the shop 0.4 s after the fade starts, and the scene is shown at 0.6
		// s.
		Invoke("SetShopCam", 0.4f);
		Invoke("ShowFinalShop", 0.6f);
	}

	void SetShopCam()
	{
		shopTransform.gameObject.SetActive(true);

		cam.smooth = false;
		cam.clamped = true;
		// Smoothing is off so the camera jumps to the shop instead of panning there.
		camTransform.position = new Vector3(shopTransform.position.x, shopTransform.position.y, camTransform.position.z);
	}

	void ShowFinalShop()
	{
		Sounds.Instance.PlayMusic(Sounds.Instance.menuMusic);
        PauseMenu.Instance.FadeOut(0.3f);
		// Kade starts 11 units and the farmer 14 units left of the shop spawn, so both walk in
		// from the left.
		kadeTransform.position = spawnShop.position - new Vector3(11, 0);
		kade.stopLookingAt();
		kade.canMove = true;
		kade.facing = "right";
		kade.MoveRight();
		// FarmerRun stops Kade at 0.7 s, and FinalShopTalk starts the dialogue at 1.2 s.
		Invoke("FarmerRun", 0.7f);
		Invoke("FinalShopTalk", 1.2f);
	}

	void FarmerRun()
	{
		kade.StopMoving();
        farmer.transform.position = spawnShop.position - new Vector3(14, 0);
		farmer.MoveRight();
	}

	void FinalShopTalk()
	{
		farmer.StopMoving(false);

		if (Registry.language == "English")
		{
			textHolder.Display("Hi Kade, welcome back", "shopkeeper", false);
			textHolder.Display("Hi! Look, here's the bike I wanted", "kadeHappy", false);
			textHolder.Display("Hi there. I'd like to buy this bike for Kade", "farmer", false);
			textHolder.Display("I'd like to pay you 50 eggs for it", "farmer", false);
			textHolder.Display("Okay then!", "shopkeeper", false);
		}
		else if (Registry.language == "Swahili")
		{
			textHolder.Display("Sasa Kade, karibu tena", "shopkeeper", false);
			textHolder.Display("Poa! Ndio hii bike\nnilikuwa nataka", "kadeHappy", false);
			textHolder.Display("Habari yako.\nNingependa kununulia\nKade hii baiskeli", "farmer", false);
			textHolder.Display("Ntalipa mayai hamsini\nkuinunua", "farmer", false);
			textHolder.Display("Sawasawa!", "shopkeeper", false);
		}
		else if (Registry.language == "French")
		{
			textHolder.Display("Salut Kade, bienvenue.", "shopkeeper", false);
			textHolder.Display("Tiens, voila la nouvelle velo", "kadeHappy", false);
			textHolder.Display("Salut. Je voudrais acheter ce velo pour kade", "farmer", false);
			textHolder.Display("Je vais payer\n50 oeufs pour le velo", "farmer", false);
			textHolder.Display("Okay!", "shopkeeper", false);
		}
		nextFunction = "EndScreen";
		waitTime = 0.3f;
		hasFunction = true;
	}

	void EndScreen()
    {
		Registry.showCredits = true;
		EndLevel();
    }
	
	/// <summary>
	/// Calls PauseMenu.FadeIn, the same call SetupFinalShop makes before a scene change.
	/// </summary>
	void FadeOut()
	{
		PauseMenu.Instance.FadeIn(0.8f);
	}
	
	void FadeIn()
	{
		PauseMenu.Instance.FadeOut(0.8f);
	}

	void TimeUp()
	{
		// Only a living Kade ends the fight this way: the hawk leaves, input and HUD are turned
		// off, and the farmer arrives 1 s later.
		if (kade.alive)
		{
			hawk.FlyAway();
			kade.StopMoving();
			
			kade.acting = true;
			kade.canMove = false;
			kade.finished = true;
			timer.Pause();

			statusBar.HideTimer();
			statusBar.HideControls();
			statusBar.HideStatus();

			farmer.SetGroundLayer();
			Invoke("ShowFarmer", 1);
		}
	}
	
	void EndLevel()
	{	
		FadeOut();
		Sounds.Instance.StopMusic(Sounds.Instance.menuMusic);
		// The menu loads 0.5 s later, after the fade has started.
		Invoke("LoadMenu", 0.5f);
	}
	
	void LoadMenu()
	{
		// Loads the scene at build index 0.
		Application.LoadLevel(0);
	}
}

/*
 * Runs the first farm level as a scripted cutscene followed by a guided tutorial, all driven by
 * Messenger broadcasts. GameSetup places the scene. GameStart then either plays the full story
 * from Step1 to Step18, or jumps to Step17 when PauseMenu.initialised is already true, as Init
 * leaves it. GameInit hands control to the player. Dialogue steps store the next method name in
 * nextFunction, and NextFunction runs it with Invoke when StoppedTalking arrives; the other steps
 * chain through timed Invoke calls. After that the tutorial advances on ChickenDied, CollectedEgg,
 * the weapon button and Explosion until LevelEnd fades to the shop.
 */
using UnityEngine;
using PreviewLabs;
using DG.Tweening;

public class FarmControlLevel1 : MonoBehaviour
{
	
	public Player kade;
	public TextHolder textHolder;
	public SmoothFollow2D cam;
	public Timer timer;
	public StatusBar statusBar;
	public Spawn spawnPoint;			
	public Transform spawnHouse;
	public Transform spawnHouse2;
	public Transform spawnFarm;
	public Transform spawnShamba;
	public Transform spawnCam;
	public Transform spawnShop;
	public Transform mom;
	public Transform shopTransform;
	public Transform house;	
	public FarmExit levelBegin;
	public FarmExit levelEnd;	
	public GameObject jogoo;
	public tk2dJoystick btJump;
	public ShopControl shop;
	public Farmer farmer;
	public tk2dSpriteAnimator momSpriteAnim;

	private Transform jogooTransform;
	private Transform kadeTransform;
	private Transform camTransform;		
	private tk2dUIItem btWeapon;
	private EnemyArrow arrow;
	private bool showing = false;
	/// <summary>
	/// Set only between the first weapon-button press and the next Explosion broadcast, so only
	/// that explosion starts the farmer chase.
	/// </summary>
	private bool hitJogoo = false;
	/// <summary>
	/// Guards NextFunction: a StoppedTalking broadcast that arrives while this is false schedules
	/// nothing.
	/// </summary>
	private bool hasFunction = false;
	/// <summary>
	/// These three flags record which HUD parts the tutorial has revealed, so OnResumeGame can show
	/// them again after a pause.
	/// </summary>
	private bool showHealth = false;
	private bool showEggs = false;
	private bool showWeapon = false;

	[HideInInspector]
	public bool showDPad = false;
	[HideInInspector]
	public bool showPause = false;

	/// <summary>
	/// Holds the name of a method of this class, which is passed to MonoBehaviour.Invoke as a
	/// string, so renaming a step means renaming the string that names it too; with an unknown name
	/// Unity logs an error and calls nothing.
	/// </summary>
	private string nextFunction = "";
	/// <summary>
	/// Delay in seconds that NextFunction hands to Invoke.
	/// </summary>
	private float waitTime=0.0f;
	

	/// <summary>
	/// Caches the camera transform before any Start runs, because Setup and the steps move the
	/// camera through it.
	/// </summary>
	void Awake ()
	{
		camTransform = cam.transform;
	}

	void Start()
	{
		// The arrow sits on the camera and stays off until ShowJogoo places the rooster.
		arrow = cam.GetComponent<EnemyArrow>();
		momSpriteAnim = mom.GetComponent<tk2dSpriteAnimator>();
		arrow._active = false;
		// These listeners stay for the life of the component; GameStart later removes only its
		// own.
		Messenger.AddListener("GameInit", Init);
		Messenger.AddListener("GameSetup", Setup);				
		Messenger.AddListener ("GameStart", GameStart);
		btWeapon = statusBar.btWeapon.GetComponent<tk2dUIItem>();
		// Only the first press of the weapon button places the rooster, because ShowJogoo
		// unsubscribes itself.
		btWeapon.OnDown += ShowJogoo;
		Messenger.AddListener("PauseGame", OnPauseGame);
		Messenger.AddListener("UnPauseGame", OnResumeGame);
		Messenger.AddListener ("StoppedTalking", NextFunction);
		Messenger.AddListener<Vector2> ("Explosion", OnExplode);
		Messenger.AddListener ("CollectedEgg", EggCollected);		
		jogooTransform = jogoo.transform;		
		kadeTransform = kade.transform;		
		// The HUD stays hidden and non-reactive through the cutscene; Init turns it back on.
		statusBar.reactive = false;
		statusBar.HideControls();
		statusBar.HideStatus();
	}

	/// <summary>
	/// Runs on every StoppedTalking broadcast but acts only when a dialogue step has armed it, then
	/// disarms, so each armed step advances once. The stored delay goes to Invoke before waitTime
	/// falls back to 0.3 s.
	/// </summary>
	private void NextFunction()
	{
		if(hasFunction)
		{
			Invoke(nextFunction, waitTime);
			nextFunction = "";
			waitTime = 0.3f;
			hasFunction = false;
		}
	}
	
	/// <summary>
	/// On first play it puts the house 2.8 units right of spawnHouse, clamps the camera, frames the
	/// camera to the right of the house and stands Kade 2 units left of spawnHouse for the opening
	/// walk. On replay Kade starts on the farm, with the camera at spawnCam and unable to scroll
	/// left of it.
	/// </summary>
	private void Setup()
	{
		if(!PauseMenu.initialised)
		{		
			house.transform.position = new Vector3(spawnHouse.position.x + 2.8f,
			                                       house.position.y, house.position.z);						
			cam.clamped = true;
			// For example, spawnHouse.x 0, xMax 10 and heightRatio 1.5 put the camera at x 15.
			camTransform.position = new Vector3(spawnHouse.position.x + PauseMenu.Instance.screenUnits.xMax * PauseMenu.Instance.heightRatio,
			                                    spawnHouse.position.y, camTransform.position.z);	
			kadeTransform.position = spawnHouse.position - new Vector3(2.0f, 0);		
		}
		else
		{
			cam.minX = spawnCam.position.x;
			kadeTransform.position = spawnFarm.position;
			camTransform.position = new Vector3(spawnCam.position.x,
			                                    spawnCam.position.y, camTransform.position.z);		
		}
		
		Sounds.Instance.PlayMusic(Sounds.Instance.theme);
	}

	/// <summary>
	/// Removing itself keeps a repeated GameStart broadcast from restarting the sequence; the
	/// ChickenDied and LevelEnd listeners are added only now, so those broadcasts are ignored
	/// before play begins.
	/// </summary>
	private void GameStart()
	{		
		if(!PauseMenu.initialised)
		{			
			Step1 ();			
		}
		else
		{			
			Step17 ();
		}

		Messenger.RemoveListener("GameStart", GameStart);
		Messenger.AddListener<Transform> ("ChickenDied", ChickenDead);
		Messenger.AddListener("LevelEnd", LevelEnd);
	}

	/// <summary>
	/// Kade walks right under script control (acting) for 1.65 s, then StopKade halts him and opens
	/// the first line.
	/// </summary>
	private void Step1()
	{
		kade.acting = true;
		kade.moveRight = true;
		Invoke("StopKade", 1.65f);
	}
	
	private void StopKade()
	{
		kade.StopMoving();
		if(Registry.language == "Swahili")
			textHolder.Display("Leo ni siku poa...", "kadeHappy", false);
		else if(Registry.language == "English")
			textHolder.Display("Today's a good day...", "kadeHappy", false);
		else if(Registry.language == "French")
			textHolder.Display("C'est une belle journee\naujourd'hui", "kadeHappy", false);
		
		// Arms NextFunction so that Step2 starts 0.3 s after the player finishes this dialogue.
		nextFunction = "Step2";
		waitTime = 0.3f;
		hasFunction = true;
	}
	
	private void Step2()
	{		
		// Mom starts 5 units left of spawnHouse and slides 16 units right in 0.65 s, so with
		// spawnHouse.x 0 she goes from -5 to 11; the two-argument Vector3 target ends her at z 0.
		// Step3 runs from OnComplete, so the scolding begins only when she arrives.
		mom.position = new Vector3(spawnHouse.position.x - 5, mom.position.y, mom.position.z);
				
		DOTween.To(()=> mom.position, x=>mom.position = x, 
		           new Vector3(mom.position.x + 16, mom.position.y), 0.65f).OnComplete(Step3);
	}
	
	private void Step3()
	{
		momSpriteAnim.Play("scold");
		kade.LookAt(mom);
		if(Registry.language == "Swahili")
		{
			textHolder.Display("KADE! Unaenda wapi?","mom", false);
			textHolder.Display("Nilikuambia uende dukani ununue mayai!","mom", false);
			textHolder.Display("Sawa! Sawa! Naenda","kade", false);
		}
		else if(Registry.language == "English")
		{
			textHolder.Display("KADE! Where do you think you're going?","mom", false);
			textHolder.Display("I told you to get me some eggs from the shop!","mom", false);
			textHolder.Display("Okay! Okay! I'm going!","kade", false);
		}
		else if(Registry.language == "French")
		{
			textHolder.Display("Kade! Ou vas-tu?","mom", false);
			textHolder.Display("Je t'ai dit d'aller m'acheter des oeufs a la boutique !","mom", false);
			textHolder.Display("Bien! Bien! J'y vais!","kade", false);
		}
		
		nextFunction = "Step5";
		waitTime = 0.3f;
		hasFunction = true;
	}		
	
	/// <summary>
	/// The fade-in takes 0.4 s and Step6 waits 0.6 s, so Kade is moved only once the screen is
	/// covered.
	/// </summary>
	private void Step5()
	{				
		//Kade stops looking at the mom and walks to the shop
		kade.stopLookingAt();
		kade.MoveRight();
		PauseMenu.Instance.FadeIn(0.4f);
		Invoke ("Step6", 0.6f);
	}		
	
	private void Step6()
	{
		//The shop is shown on screen and Kade walks up to it
		kade.StopMoving();
		// Kade reappears 12 units left of spawnShop and walks right into frame, while the camera
		// is already centred on the shop that is switched on here.
		kadeTransform.position = spawnShop.position - new Vector3(12,0.0f);
		kade.MoveRight();		
		shopTransform.gameObject.SetActive(true);
		camTransform.position = new Vector3(shopTransform.position.x, 
		                                    shopTransform.position.y, camTransform.position.z);
		PauseMenu.Instance.FadeOut(0.3f);
		// Step7 at 0.5 s stops him just after the 0.3 s fade-out ends.
		Invoke ("Step7", 0.5f);
	}
	
	private void Step7()
	{
		//The conversation starts shortly after Kade reaches the shop
		kade.StopMoving();
		if(Registry.language == "Swahili")
		{			
			textHolder.Display("Sema Kade. Nikusaidiaje leo...","shopkeeper", false);
			textHolder.Display("HIO NI BIKE MPYA? HEBU NIONE!","kadeHappy", false);
			textHolder.Display("Haha...Tulia Kade","shopkeeper", false);
			textHolder.Display("Ukitaka hio bike enda uulize mamako","shopkeeper", false);
			textHolder.Display("Sawa!","kadeHappy", false);			
		}
		else if(Registry.language == "English")
		{
			
			textHolder.Display("Hi Kade! What can I help you....","shopkeeper", false);
			textHolder.Display("IS THAT A NEW BIKE? CAN I SEE IT?","kadeHappy", false);
			textHolder.Display("Haha...Slow down Kade","shopkeeper", false);
			textHolder.Display("If you want the new bike you can ask your mother","shopkeeper", false);
			textHolder.Display("Okay let me go ask her!","kadeHappy", false);			
		}
		else if(Registry.language == "French")
		{			
			textHolder.Display("Salut Kade! En quoi\npuis-je t'aider....","shopkeeper", false);
			textHolder.Display("Salut! Est-ce le\nnouveau velo? JE PEUX VOIR?","kadeHappy", false);
			textHolder.Display("Haha...Detends-toi Kade","shopkeeper", false);
			textHolder.Display("Si tu veux un nouveau velo tu peux demander a ta mere	","shopkeeper", false);
			textHolder.Display("Ok","kadeHappy", false);			
		}
		// Step8 starts 0.1 s after this dialogue ends. It fades in for 0.6 s, and Step9 rebuilds
		// the house scene at 0.7 s, once the screen is covered.
		nextFunction = "Step8";
		waitTime = 0.1f;
		hasFunction = true;
	}
	
	private void Step8()
	{
		kade.MoveLeft();
		PauseMenu.Instance.FadeIn(0.6f);
		Invoke ("Step9", 0.7f);
	}
	
	private void Step9()
	{				
		//Kade walks back from the shop and goes home. At home Kade sees the mom and walks up to her		
		momSpriteAnim.Play("stand");
		// spawnHouse2 is moved right of spawnHouse by a twentieth of the native width, so a
		// 960-wide camera gives 48 units. Kade starts there and walks left toward mom, with the
		// camera framed as in Setup.
		spawnHouse2.position = new Vector3(spawnHouse.position.x + tk2dCamera.Instance.nativeResolutionWidth / 20, spawnHouse2.position.y);
		kadeTransform.position = spawnHouse2.position;		
		
		camTransform.position = new Vector3(spawnHouse.position.x + PauseMenu.Instance.screenUnits.xMax * PauseMenu.Instance.heightRatio,
		                                    spawnHouse.position.y, camTransform.position.z);		
		kade.MoveLeft();		
		
		// The 0.4 s fade-out finishes before Step10 stops Kade at 0.6 s.
		FadeOut();
		
		Invoke ("Step10", 0.6f);
	}
	
	private void Step10()
	{		
		//Kade talks with mom
		kade.StopMoving();
		kade.LookAt(mom);
		if(Registry.language == "Swahili")
		{
			textHolder.Display("Mom! Nataka hio bike\nmpya!","kadeHappy", false);					
			textHolder.Display("Ka unataka pesa enda\nulime huko shambani!","mom", false);
		}
		else if(Registry.language == "English")
		{
			textHolder.Display("Mom! Can you buy me a new bike?","kadeHappy", false);			
			textHolder.Display("If you want money go do some work on the farm!","mom", false);
		}
		else if(Registry.language == "French")
		{
			textHolder.Display("Maman! Peux-tu\nm'acheter un\nnouveau velo ?","kadeHappy", false);
			textHolder.Display("Si tu veux le nouveau\nvelo va travailler\nun peu dans le champ","mom", false);
		}
		
		nextFunction = "Step11";
		waitTime = 0.1f;
		hasFunction = true;
	}
	
	private void Step11()
	{				
		//Kade walks away to the farm.		
		kade.stopLookingAt();
		kade.MoveRight();
		
		// Step12 fades in 0.4 s later, and Step13 teleports Kade 0.5 s after that, once the fade
		// is done.
		Invoke ("Step12", 0.4f);
	}
	
	private void Step12()
	{
		PauseMenu.Instance.FadeIn(0.4f);
		Invoke ("Step13", 0.5f);
	}
	
	private void Step13()
	{		
		kadeTransform.position = spawnShamba.position;
		kade.StopMoving();		
		// farming stays set while Kade stands in the field; Step17 clears it.
		kade.farming = true;
		kade.facing = "right";
		camTransform.position = new Vector3(spawnShamba.position.x, spawnShamba.position.y, camTransform.position.z);
		Invoke ("Step14", 0.2f);
	}
	
	private void Step14()
	{		
		PauseMenu.Instance.FadeOut(0.4f);
		Invoke ("Step15", 0.4f);
	}
	
	private void Step15()
	{
		//Kade talks out loud while farming
		if(Registry.language == "Swahili")
		{								
			textHolder.Display("Hii kazi haiishi!","kadeSad", false);					
			textHolder.Display("Lakini kuna njia rahisi ya kupata doh!","kadeHappy", false);
		}
		else if(Registry.language == "English")
		{			
			textHolder.Display("This work is too much!","kadeSad", false);			
			textHolder.Display("I can think of an easier way to get money!","kadeHappy", false);
		}
		else if(Registry.language == "French")
		{		
			textHolder.Display("C'est beaucoup de travail","kadeSad", false);		
			textHolder.Display("Je pense connaitre un moyen plus facile pour avoir de l'argent","kadeHappy", false);
		}
		
		nextFunction = "Step16";
		waitTime = 0.2f;
		hasFunction = true;
	}
	
	/// <summary>
	/// Kade walks right while the fade starts at 0.3 s; Step17 relocates him at 0.8 s, after the
	/// 0.4 s fade has finished.
	/// </summary>
	private void Step16()
	{       
		kade.MoveRight();
		Invoke ("FadeIn", 0.3f);
		Invoke ("Step17", 0.8f);
	}
	
	/// <summary>
	/// Both GameStart paths end here. It puts Kade on the farm, unclamps the camera and bounds it
	/// on the left at spawnCam. On first play it fades out at 0.4 s and lets Kade walk at 1.2 s; on
	/// replay no fade-out is scheduled and Kade walks after 0.5 s.
	/// </summary>
	private void Step17()
	{      		
		statusBar.reactive = false;
		kade.StopMoving();
		kade.farming = false;
		kadeTransform.position = spawnFarm.position;		
		camTransform.position = new Vector3(spawnCam.position.x, spawnCam.position.y, camTransform.position.z);
		cam.minX = spawnCam.position.x;
		cam.clamped = false;		
		if(!PauseMenu.initialised)
		{
			Invoke ("FadeOut", 0.4f);
			Invoke ("Step18", 1.2f);
		}
		else
		{
			Invoke ("Step18", 0.5f);
		}
		
	}
	
	private void Step18()
	{		
		kade.MoveRight();		
	}
	
	/// <summary>
	/// Marks the intro as seen so that a later GameStart skips to Step17, gives the player control,
	/// shows the pause button and D-pad, and starts the timer. Both exits stay closed until
	/// OnExplode opens them.
	/// </summary>
	private void Init ()
	{		
		PauseMenu.initialised = true;
		kade.StopMoving();
		kade.canMove = true;
		kade.acting = false;
		statusBar.reactive = true;
		statusBar.SetHidden();
		statusBar.ShowPauseButton();
		statusBar.ShowDPad();
		showDPad = true;
		levelBegin.Disable();		
		levelEnd.Disable();
		timer.Init();
	}

	/// <summary>
	/// Every ChickenDied broadcast shows the egg counter and the instruction again.
	/// </summary>
	private void ChickenDead(Transform transform)
	{
		statusBar.ShowEggCounter();
		showEggs = true;
		if(Registry.language == "Swahili")
		{
			textHolder.Display("KUSANYA MAYAI ALAFU\nZIUZE DUKANI");
		}
		else if(Registry.language == "English")
		{
			textHolder.Display("COLLECT EGGS AND\nSELL THEM AT THE SHOP");
		}
		else if(Registry.language == "French")
		{
			textHolder.Display("RAMASSER LES OEUFS\nET DE LES VENDRE A LA BOUTIQUE");
		}
	}

	/// <summary>
	/// Every collected egg hides the current text, and 0.4 s later the weapon button appears;
	/// WeaponFinger follows 0.3 s after that with the health bar and the ShowWeapon broadcast.
	/// </summary>
	private void EggCollected()
	{
		textHolder.Hide();		
		Invoke ("ShowWeapon", 0.4f);		
	}

	private void ShowWeapon()
	{
		Invoke ("WeaponFinger", 0.3f);		
		statusBar.ShowBtWeapon();
		showWeapon = true;
		if(Registry.language == "Swahili")
		{		
			textHolder.Display("BONYEZA HAPA\nKUBADILISHA SILAHA");
		}
		else if(Registry.language == "English")
		{
			textHolder.Display("TAP THE BUTTON TO\nSWITCH WEAPONS");
		}
		else if(Registry.language == "French")
		{			
			textHolder.Display("TAPER SUR LE BOUTON\nPOUR CHANGER D'ARMES");
		}
	}

	private void WeaponFinger()
	{				
		statusBar.ShowHealthBar();
		showHealth = true;		
		Messenger.Broadcast ("ShowWeapon");
	}

	/// <summary>
	/// Places the rooster 40 units to a random side of Kade, at the rooster's own height, then
	/// shifts it 60 units inward if it lands within 30 units of either exit. Example: with Kade at
	/// x 10, levelBegin at x 0 and a left pick, x is -30, which is below 30, so it becomes 30.
	/// </summary>
	private void ShowJogoo()
	{		
		arrow._active = true;		
		Vector2 pos = new Vector2(kade.transform.position.x + (Random.value > 0.5 ? -40 : 40), jogooTransform.position.y);
		if(pos.x < levelBegin.transform.position.x + 30)
		{
			pos = new Vector2(pos.x + 60, pos.y);
		}
		
		if(pos.x > levelEnd.transform.position.x - 30)
		{
			pos = new Vector2(pos.x - 60, pos.y);
		}

		jogooTransform.position = pos;
		hitJogoo = true;		
		btWeapon.OnDown -= ShowJogoo;
		
		if(Registry.language == "Swahili")
		{
			textHolder.Display("TUMIA BARUTI\n KUGONGA JOGOO");
		}
		else if(Registry.language == "English")
		{
			textHolder.Display("USE A FIRECRACKER TO\n HIT THE ROOSTER");
		}
		else if(Registry.language == "French")
		{
			textHolder.Display("UTILISER UN PETARD\n A FRAPPER LE COQ");
		}
	}

	/// <summary>
	/// Only the first explosion after the rooster is placed counts. It hides the arrow, opens both
	/// exits and starts the farmer 3 to 4 s later.
	/// </summary>
	private void OnExplode(Vector2 pos)
	{		
		if(hitJogoo)
		{
			hitJogoo = false;
			arrow._active = false;
			if(Registry.language == "Swahili")
			{
				textHolder.Display("HEPA SHAMBA\nMKULIMA AKIKUFUKUZA!", 5.0f);
			}
			else if(Registry.language == "English")
			{
				textHolder.Display("ESCAPE FROM THE FARM\nWHEN THE FARMER COMES", 5.0f);
			}
			else if(Registry.language == "French")
			{
				textHolder.Display("ECHAPPER A LA FERME\nQUAND LE FERMIER VIENT", 5.0f);
			}
			
			Invoke("FarmerChase", Random.Range(3.0f, 4.0f));
			levelEnd.Enable();
			levelBegin.Enable();
		}
	}
	
	/// <summary>
	/// Takes control from the player (acting) while the camera pans to the farmer at 0.8 s and back
	/// to Kade at 3.0 s. ResetSmoothTime returns control 0.6 s after that, so the player waits 3.6
	/// s in total.
	/// </summary>
	private void FarmerChase()
	{
		farmer.Run();
		kade.acting = true;
		Invoke("CamTargetFarmer", 0.8f);
		Invoke ("CamTargetKade", 3.0f);
	}
	
	private void CamTargetFarmer()
	{
		cam.smoothTime = 0.6f;
		cam.useOffset = false;
		cam.SetTarget(farmer.transform);
	}
	
	private void CamTargetKade()
	{
		Invoke ("ResetSmoothTime", 0.6f);
		cam.SetTarget(kadeTransform);
	}
	
	private void ResetSmoothTime()
	{
		cam.useOffset = true;
		kade.acting = false;
	}
	
	/// <summary>
	/// CancelInvoke drops every pending Invoke on this component, such as a scheduled FarmerChase
	/// or camera retarget, so none fires during the shop scene.
	/// </summary>
	private void LevelEnd()
	{
		CancelInvoke();
		Sounds.Instance.StopMusic(Sounds.Instance.theme);
		PauseMenu.Instance.FadeIn(0.3f);
		Invoke ("ShopSetup", 0.4f);
	}

	/// <summary>
	/// Clearing PauseMenu.initialised sends a later GameStart down the intro path again. finalSale
	/// is set before shop.Init, which reads it to start the menu music.
	/// </summary>
	private void ShopSetup()
	{
		PauseMenu.initialised = false;
		shop.finalSale = true;
		shop.Init();
		cam.clamped = true;
		cam.minX = spawnShop.position.x;
		camTransform.position = new Vector3(shopTransform.position.x, 
		                                    shopTransform.position.y, camTransform.position.z);
	}

	/// <summary>
	/// Writes and flushes the tutorial-complete and unlock flags before arming LoadMenu, so the
	/// progress is stored before the last lines finish.
	/// </summary>
	private void ShopStep1()
	{				
		//Kade talks to the shopkeeper (final texts)
		if(Registry.language == "Swahili")
		{
			textHolder.Display("Naeza nunua bike sai?", "kadeHappy", false);
			textHolder.Display("Hahaha! Pole pole Kade! ", "shopkeeper", false);
			textHolder.Display("Utahitaji mayai kadhaa kabla upate bike....", "shopkeeper", false);
			textHolder.Display("Sawa! Hizo mayai zinacome!", "kadeHappy", false);
		}
		else if(Registry.language == "English")
		{			
			textHolder.Display("So can I buy the bike now?", "kadeHappy", false);
			textHolder.Display("Hahaha! Slow down Kade! ", "shopkeeper", false);
			textHolder.Display("You'll need a lot more eggs if you want the bike....", "shopkeeper", false);
			textHolder.Display("Okay! More eggs coming up!", "kadeHappy", false);
		}
		else if(Registry.language == "French")
		{	
			textHolder.Display("Puis-je acheter le velo maintenant?", "kadeHappy", false);
			textHolder.Display("Hahaha! Ralentir Kade! ", "shopkeeper", false);
			textHolder.Display("Tu auras besoin de beaucoup d'oeufs si tu veux avoir le velo!....", "shopkeeper", false);
			textHolder.Display("Okay! Plus oeufs a venir!", "kadeHappy", false);
		}

		PreviewLabs.PlayerPrefs.SetBool("TutorialDone", true);
		PreviewLabs.PlayerPrefs.SetBool("Level2Unlocked", true);
		PreviewLabs.PlayerPrefs.Flush();
		nextFunction = "LoadMenu";
		waitTime = 0.2f;
		hasFunction = true;
	}

	/// <summary>
	/// Sets GoToLevels, then fades for 0.7 s; Load runs at 0.9 s, so the scene changes behind a
	/// covered screen.
	/// </summary>
	private void LoadMenu()
	{
		Sounds.Instance.StopMusic(Sounds.Instance.menuMusic);
		Registry.GoToLevels = true;
		PauseMenu.Instance.FadeIn(0.7f);
		Invoke ("Load", 0.9f);
	}

	private void Load()
	{
		Application.LoadLevel("MainMenu");
	}

	private void OnPauseGame()
	{				
	}

	/// <summary>
	/// Shows again only the HUD parts the tutorial has already revealed, and only once Init has
	/// made the status bar reactive.
	/// </summary>
	private void OnResumeGame()
	{
			if(statusBar.reactive)
			{
				if(showWeapon)
				{
					statusBar.ShowBtWeapon();
				}
				
				if(showHealth)
				{
					statusBar.ShowHealthBar();
				}

				if(showEggs)
				{
					statusBar.ShowEggCounter();
				}
			}
	}

	/// <summary>
	/// FadeIn and FadeOut take no parameters, so they can be scheduled by name with Invoke.
	/// </summary>
	private void FadeIn()
	{
		PauseMenu.Instance.FadeIn(0.4f);		
	}

	private void FadeOut()
	{
		PauseMenu.Instance.FadeOut(0.4f);
	}
	
	public void ShowJump()
	{
		statusBar.ShowJumpPad();
	}

	public void ShowShoot()
	{
		statusBar.ShowShootPad();
	}
}

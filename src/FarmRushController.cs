/*
 * Runs a timed farm level from Messenger broadcasts. GameStart walks Kade right from kadeSpawn
 * under script control and gives him movement after 0.7 s. GameInit releases him, starts the timer
 * and shows the full HUD. The start exit opens only on TimeUp, and LevelEnd fades to the shop,
 * where ShopControl takes over.
 */
using UnityEngine;
using PreviewLabs;

public class FarmRushController : MonoBehaviour
{
	
	public Player kade;
	public TextHolder textHolder;
	public SmoothFollow2D cam;
	public Timer timer;
	public StatusBar statusBar;	
	public Transform spawnPoint;	
	public Transform kadeSpawn;	
	public FarmExit levelBegin;
	public FarmExit levelEnd;	
	public ShopControl shop;	

	private bool doRecord;
	private string canRecord;
	private Transform kadeTransform;
	private Transform shopTransform;

	void Awake ()
	{
		kadeTransform = kade.transform;
	}

	void Start()
	{
		statusBar.HideDPad();
		statusBar.HideShootPad();
		statusBar.HideJumpPad();
		statusBar.HideStatus();
		Messenger.AddListener("GameInit", Init);
		kadeTransform.position = kadeSpawn.position;
		shopTransform = shop.transform;
		Messenger.AddListener ("GameStart", GameStart);
		Messenger.AddListener("TimeUp", TimeUp);
	}
	
	private void GameStart()
	{		
		Setup();
		Sounds.Instance.PlayMusic(Sounds.Instance.theme);
		Messenger.AddListener("LevelEnd", LevelEnd);
		// Removed after the first call, so later GameStart broadcasts do nothing.
		Messenger.RemoveListener("GameStart", GameStart);
	}		
	
	private void Setup()
	{
		kade.acting = true;
		kade.moveRight = true;		
		Invoke("Step1", 0.7f);
	}
	
	private void Step1()
	{
		kade.canMove = true;
		kade.moveRight = true;
	}
	
	private void Init()
	{
		levelBegin.Disable();
		// The end exit gets its init flag and the LevelEnd tag only once play begins.
		levelEnd.init = true;
		levelEnd.tag = "LevelEnd";
		kade.moveRight = false;
		kade.acting = false;
		// Fixes the camera's left bound where the camera stands when play begins, so it cannot
		// scroll back past the start.
		cam.minX = cam.transform.position.x;
		timer.Init();		
		PauseMenu.initialised = true;
		statusBar.ShowStatus();
		statusBar.ShowDPad();
		statusBar.ShowShootPad();
		statusBar.ShowJumpPad();
		statusBar.reactive = true;		
	}

	private void TimeUp()
	{		
		levelBegin.Enable();
	}

	private void LevelEnd()
	{				
		Sounds.Instance.StopMusic(Sounds.Instance.theme);
		PauseMenu.Instance.FadeIn(0.3f);
		Invoke ("ShopSetup", 0.5f);
	}

	private void ShopSetup()
	{
		shop.Init();
		cam.clamped = true;
		cam.transform.position = new Vector3(shopTransform.position.x, 
		                                    shopTransform.position.y, cam.transform.position.z);
	}
}

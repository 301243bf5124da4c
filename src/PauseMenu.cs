using UnityEngine;
using DG.Tweening;

// Sits on the level camera "tk2dCamera"; screenFader, pauseMenu, loadScreen and deathScreen are set in the scene.
public class PauseMenu : MonoBehaviour {

	public static PauseMenu Instance;
	// Static so a reload of the level can skip its intro; the level controllers set it.
	public static bool initialised;

	[HideInInspector]
	public float screenCoverWidth;
	[HideInInspector]
	public Rect screenUnits;
	[HideInInspector]
	public float heightRatio;
	[HideInInspector]
	public bool paused;
	[HideInInspector]
	public bool showingPauseMenu;
	[HideInInspector]
	public bool finished;

	public tk2dSlicedSprite screenFader;
	public InGamePauseMenu pauseMenu;
	public LoadScreen loadScreen;
	public DeathScreen deathScreen;

	Color screenFaderColor;
	Player player;
	bool caught;
	SmoothFollow2D follow;
	Transform followTarget;

	void Awake () {
		Instance = this;
		screenFaderColor = screenFader.color;
		// Scale factor from 320 to the target height; the cover width is twice the scaled width
		// plus a 10-unit margin, as in MainMenu.
		heightRatio = 320 / tk2dCamera.Instance.TargetResolution.y;
		screenCoverWidth = 2 * (tk2dCamera.Instance.TargetResolution.x * heightRatio + 10);
		Registry.Instance.screenCoverWidth = screenCoverWidth;
		// The screen at 20 pixels per unit, centred on the camera, so xMax is half its width.
		screenUnits = new Rect(-tk2dCamera.Instance.TargetResolution.x / 40f, -tk2dCamera.Instance.TargetResolution.y / 40f,
		                       tk2dCamera.Instance.TargetResolution.x / 20f, tk2dCamera.Instance.TargetResolution.y / 20f);
		player = GameObject.Find("kade").GetComponent<Player>();
		follow = GetComponent<SmoothFollow2D>();
	}

	void Start () {
		Messenger.AddListener<string>("GameOver", GameOver);
		// A generated map starts the level once it is built; otherwise the level starts after the
		// same 0.3 s TileManager waits, so every Start has added its listeners.
		if (GameObject.Find("TileMap").GetComponent<TileManager>()) {
			Messenger.AddListener("BuiltMap", StartLevel);
		} else {
			Invoke("StartLevel", 0.3f);
		}
	}

	void Update () {
		// Farmer only sets Player.caught, so the catch is picked up here, once, and ends the game
		// for every "GameOver" listener (HUD, pads, timer, death screen).
		if (!caught && player.caught) {
			caught = true;
			Messenger.Broadcast("PlayerCaught");
			Messenger.Broadcast<string>("GameOver", "");
		}
	}

	void StartLevel () {
		loadScreen.FadeOut();
		Messenger.Broadcast("GameSetup");
		Messenger.Broadcast("GameStart");
	}

	void GameOver (string condition) {
		deathScreen.gameObject.SetActive(true);
		deathScreen.GameIsOver(condition);
	}

	public void PauseGame () {
		paused = true;
		showingPauseMenu = true;
		Time.timeScale = 0;
		Messenger.Broadcast("PauseGame");
		// The camera stops following so the options and quit panels can pan it; the panel finds the
		// camera as its parent on enable, then stays where it is for "back" to pan to. A second tap
		// of the pause button keeps the first pause's place and target.
		if (!follow.paused) {
			follow.pausePos = transform.position;
			followTarget = follow.target;
		}
		follow.paused = true;
		pauseMenu.gameObject.SetActive(true);
		pauseMenu.transform.parent = null;
		// The panel fills in its eggs and time on Setup.
		Messenger.Broadcast("Setup");
	}

	public void ResumeGame () {
		// The camera is back where the pause found it before the panel rejoins it.
		transform.position = follow.pausePos;
		pauseMenu.transform.parent = transform;
		follow.target = followTarget;
		follow.paused = false;
		pauseMenu.gameObject.SetActive(false);
		paused = false;
		showingPauseMenu = false;
		Time.timeScale = 1;
		Messenger.Broadcast("UnPauseGame");
	}

	public void FadeOut (float time) {
		screenFader.color = Color.black;
		if (!screenFader.gameObject.activeSelf) {
			screenFader.gameObject.SetActive(true);
		}
		DOTween.To(()=> screenFader.color, x=> screenFader.color = x, Color.clear, time);
	}

	public void FadeIn (float time) {
		screenFader.color = Color.clear;
		if (!screenFader.gameObject.activeSelf) {
			screenFader.gameObject.SetActive(true);
		}
		DOTween.To(()=> screenFader.color, x=> screenFader.color = x, screenFaderColor, time);
	}
}

/*
 * The in-game pause panel. On enable it writes its labels in the current language and hooks its
 * four buttons and the Setup message; all of these are unhooked on disable. Setup fills in this
 * level's eggs, the saved total and the time. Options and Quit each move the camera to their own
 * panel, one at a time, and their Hide methods point it back here. Retry fades out and reloads the
 * current scene.
 */
using UnityEngine;
using PreviewLabs;

public class InGamePauseMenu : MonoBehaviour {

	public Transform optionsTransform;
	public Transform quitTransform;

	Transform transform;

	public tk2dUIItem btOptions;
	public tk2dUIItem btQuit;
	public tk2dUIItem btResume;
	public tk2dUIItem btRetry;

	public tk2dTextMesh timeText;
	public tk2dTextMesh eggText;
	public tk2dTextMesh totalEggsText;

	public tk2dTextMesh timeLabel;
	public tk2dTextMesh eggLabel;
	public tk2dTextMesh totalEggsLabel;

	public tk2dTextMesh titleText;
	public tk2dTextMesh btResumeText;
	public tk2dTextMesh btQuitText;
	public tk2dTextMesh btOptionsText;
	public tk2dTextMesh btRetryText;

	public Timer timer;

	int eggs;

	bool showingOptions;
	bool showingQuit;

	SmoothFollow2D cam;

	void Awake(){
		transform = GetComponent<Transform>();
	}

	void OnEnable () {
		cam = GetComponentInParent<SmoothFollow2D>();

		if(Registry.language == "Swahili"){
			btResumeText.text = "ENDELEA";
			btQuitText.text = "TOKA";
			btOptionsText.text = "CHAGUO";
			btRetryText.text = "ANZA TENA";

			timeLabel.text = "WAKATI";
			eggLabel.text = "MAYAI";
			totalEggsLabel.text = "MAYAI JUMLA";

			titleText.text = "MAPUMZIKO";

		}else if(Registry.language == "English"){
			
			btResumeText.text = "CONTINUE";
			btQuitText.text = "QUIT";
			btOptionsText.text = "OPTIONS";
			btRetryText.text = "RESTART";

			timeLabel.text = "TIME";
			eggLabel.text = "EGGS";
			totalEggsLabel.text = "TOTAL EGGS";

			titleText.text = "PAUSED";

		}else if(Registry.language == "French"){
			
			btResumeText.text = "CONTINUER";
			btQuitText.text = "ARRETEZ";
			btOptionsText.text = "REGLAGES";
			btRetryText.text = "ESSAYE ENCORE";

			timeLabel.text = "TEMPS";
			eggLabel.text = "OEUFS";
			totalEggsLabel.text = "TOTAL OEUFS";

			titleText.text = "LE REPOS";
		}

		// A listener is added on every enable and removed in OnDisable.
		Messenger.AddListener("Setup", Setup);

		btOptions.OnDown += ShowOptions;
		btQuit.OnDown += ShowQuit;
		// ResumeGame is looked up on PauseMenu.Instance again in OnDisable, so the same instance
		// must exist at both times for the handler to come off.
		btResume.OnDown += PauseMenu.Instance.ResumeGame;
		btRetry.OnDown += RetryLevel;
	}

	public void Setup(){

		SetValues();
	}
	
	void OnDisable () {
		Messenger.RemoveListener("Setup", Setup);
		btOptions.OnDown -= ShowOptions;
		btQuit.OnDown -= ShowQuit;
		btResume.OnDown -= PauseMenu.Instance.ResumeGame;
		btRetry.OnDown -= RetryLevel;
	}

	void SetValues(){

		eggText.text = Registry.Instance.eggs.ToString();

		// The total comes from saved prefs, while this level's count comes from Registry.
		eggs = PreviewLabs.PlayerPrefs.GetInt("Eggs");
		totalEggsText.text = eggs.ToString();

		int time;

		// The boss level shows the countdown timer's current value; other levels show the level
		// time from Registry.
		if(Application.loadedLevelName == "FarmAttackBoss"){
			time = timer.currentCountdownTime;
		}else{
			time = Registry.Instance.levelTime;
		}

		// Splits seconds into minutes and two-digit seconds, so 125 gives 2:05.
		int mins = time / 60;
		int secs = time - (mins * 60);
		
		timeText.text = mins.ToString() + ":" + secs.ToString("00");
		

	}

	void RetryLevel() {
		
		PauseMenu.Instance.FadeIn(.6f);
		
		// Time restarts so the Invoke can run; it reloads 0.7 s later, after the 0.6 s fade has
		// covered the screen.
		Time.timeScale = 1;
		Invoke("LoadLevel", .7f);
	}

	void LoadLevel() {
		// Sets PauseMenu's static initialised flag before reloading the current scene by index.
		PauseMenu.initialised = true;
		Application.LoadLevel(Application.loadedLevel);
	}

	void ShowOptions() {
		// Options and Quit exclude each other: neither opens while the other is showing.
		if(!showingOptions && !showingQuit){
			showingOptions = true;
			cam.SetTarget(optionsTransform);
		}
	}

	public void HideOptions() {
		if(showingOptions){
			showingOptions = false;
			cam.SetTarget(transform);
		}
	}

	void ShowQuit() {
		if(!showingQuit && !showingOptions){
			showingQuit = true;
			cam.SetTarget(quitTransform);
		}
	}

	public void HideQuit() {
		if(showingQuit){
			showingQuit = false;
			cam.SetTarget(transform);
		}
	}
}

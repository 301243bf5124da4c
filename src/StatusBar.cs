/*
 * Shows and hides the HUD in two groups: status widgets (pause button, health, eggs, timer, weapon
 * button, chicken counter, enemy arrow) and touch controls (d-pad, jump and shoot pads). Every
 * reference is null-checked, so any of them may be left unassigned in a scene. It hides both
 * groups on a "GameOver" message or once PauseMenu reports finished. On "PauseGame" and
 * "UnPauseGame" it toggles the controls only when reactive is set. A "Screengrab" message hides
 * the controls for one fixed timestep.
 */
using UnityEngine;

public class StatusBar : MonoBehaviour {

	private bool gameOver;
	public bool reactive;
	public bool hideOnAwake;

	public HealthBar healthBar;
	public EggCounter eggCounter;
	public DirectionPad dPad;
	public tk2dJoystick shootPad;
	public tk2dJoystick jumpPad;
	public PauseButton pauseBtn;
	public WeaponButton btWeapon;
	public EnemyArrow enemyArrow;
	public ChickenCounter chickenCounter;
	public Timer timer;

	void Awake () {

		// Awake overrides any Inspector value, so pause reactions stay off until other code sets
		// reactive.
		reactive = false;
	}

	// Use this for initialization
	void Start () {
		Messenger.AddListener<string> ("GameOver", GameOver);
		Messenger.AddListener ("UnPauseGame", OnResumeGame);
		Messenger.AddListener ("PauseGame", OnPauseGame);
		Messenger.AddListener ("Screengrab", Screengrab);
		// hideOnAwake is applied in Start, after the listeners are registered.
		if (hideOnAwake) {
			HideStatus ();
			HideControls ();
		}
	}

	/// <summary>
	/// Records whether SetHidden has hidden the controls, so SetHidden and SetShow act only when
	/// the state actually changes.
	/// </summary>
	bool setHidden;

	public void Screengrab () {

		SetHidden ();

		// The delay is one fixed timestep, 0.02 s at Unity's default, after which SetShow brings
		// the controls back.
		float time = Time.fixedDeltaTime;
		print ("InvokeTime: " + time);
		Invoke ("SetShow", time);
	}

	/// <summary>
	/// Only the hidden flags are set here; none of the controls' Hide methods is called.
	/// </summary>
	public void MakeControlsHidden ()
	{		
		if (dPad)
			dPad.hidden = true;
		if (jumpPad)
			jumpPad.hidden = true;
		if (shootPad)
			shootPad.hidden = true;
	}

	/// <summary>
	/// The condition string is ignored, and gameOver is not set here.
	/// </summary>
	void GameOver (string condition) {
		HideDPad ();
		HideStatus ();
		HideJumpPad ();
		HideShootPad ();
	}

	// Update is called once per frame
	void Update () {
		// The gameOver latch makes this hide sequence run once, after PauseMenu reports finished.
		if (!gameOver && PauseMenu.Instance.finished) {
			gameOver = true;
			HideDPad ();
			HideStatus ();
			HideJumpPad ();
			HideShootPad ();
		}
	}

	void OnPauseGame () {
		if(reactive) {
			HideControls ();
		}
	}

	void OnResumeGame () {
		if(reactive) {
			ShowControls ();
		}
	}

	/// <summary>
	/// SetShow and SetHidden use the Quick variants and stay paired through setHidden.
	/// </summary>
	public void SetShow ()
	{
		if (setHidden) {
			setHidden = false;
			if (dPad)
				dPad.ShowQuick ();
			if (jumpPad)
				jumpPad.ShowQuick ();
			if (shootPad)
				shootPad.ShowQuick ();
		}
	}

	public void SetHidden ()
	{
		if (!setHidden) {
			setHidden = true;
			if (dPad)
				dPad.HideQuick ();
			if (jumpPad)
				jumpPad.HideQuick ();
			if (shootPad)
				shootPad.HideQuick ();
		}
	}

	public void ShowStatus () {
		if(pauseBtn)
			pauseBtn.Show ();
		if(healthBar)
			healthBar.Show ();
		if(eggCounter)
			eggCounter.Show ();
		if(timer)
			timer.Show (); 
		if(btWeapon)
			btWeapon.Show ();
		if(chickenCounter)
			chickenCounter.Show ();
	}

	public void HideStatus () {
		if(pauseBtn)
			pauseBtn.Hide ();
		// The enemy arrow has no Hide call; only its _active flag is cleared, and ShowStatus never
		// sets it back.
		if (enemyArrow)
			enemyArrow._active = false;
		if(healthBar)
			healthBar.Hide ();
		if(eggCounter)
			eggCounter.Hide ();
		if(timer)
			timer.Hide ();
		if(btWeapon)
			btWeapon.Hide ();
		if(chickenCounter)
			chickenCounter.Hide ();
	}

	public void ShowControls () {
		if(dPad) {
			dPad.Show ();
		}
		
		if(jumpPad) {
			jumpPad.Show ();
		}

		if(shootPad) {
			shootPad.Show ();
		}
	}

	public void HideControls () {
		if(dPad) {
			dPad.Hide ();
		}

		if(jumpPad) {
			jumpPad.Hide ();
		}
		
		if(shootPad) {
			shootPad.Hide ();
		}
	}
	
	/// <summary>
	/// Each Show method clears the widget's hidden flag before calling Show, but the matching Hide
	/// method leaves that flag unchanged.
	/// </summary>
	public void ShowBtWeapon () {
		if(btWeapon){
			btWeapon.hidden = false;
			btWeapon.Show ();
		}
	}
	public void HideBtWeapon () {
		if(btWeapon){
			btWeapon.Hide ();
		}

	}

	/// <summary>
	/// The timer object is activated first, in case it was left inactive.
	/// </summary>
	public void ShowTimer () {
		if(timer){
			timer.gameObject.SetActive (true);
			timer.Show ();
		}
	}
	public void HideTimer () {
		if(timer){
			timer.gameObject.SetActive (true);
			timer.Hide ();
		}

	}

	public void ShowHealthBar () {
		if(healthBar){
			healthBar.hidden = false;
			healthBar.Show ();
		}
	}
	public void HideHealthBar () {
		if(healthBar){
			healthBar.Hide ();
		}

	}

	public void ShowEggCounter () {
		if(eggCounter){
			eggCounter.hidden = false;
			eggCounter.Show ();
		}
	}
	public void HideEggCounter () {
		if(eggCounter){
			eggCounter.Hide ();
		}

	}

	public void ShowDPad () {
		if(dPad){
			dPad.hidden = false;
			dPad.Show ();
		}
	}
	public void HideDPad () {
		if(dPad){
			dPad.Hide ();
		}

	}

	public void ShowShootPad () {
		if(shootPad){
			shootPad.hidden = false;
			shootPad.Show ();
		}
	}
	public void HideShootPad () {
		if(shootPad){
			shootPad.Hide ();
		}

	}

	public void ShowJumpPad () {
		if(jumpPad){
			jumpPad.hidden = false;
			jumpPad.Show ();
		}
	}
	public void HideJumpPad () {
		if(jumpPad){
			jumpPad.Hide ();
		}

	}

	public void ShowPauseButton () {
		if(pauseBtn){
			pauseBtn.Show ();
		}
	}
	public void HidePauseButton () {
		if(pauseBtn){
			pauseBtn.Hide ();
		}

	}
}

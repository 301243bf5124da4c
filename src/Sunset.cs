/*
 * Fades the camera background from color1 to color2 over duration seconds, using a two-key opaque
 * gradient. The fade starts on "GameSetup" and freezes between "StartedTalking" and
 * "StoppedTalking", which TextHolder broadcasts around dialogue. The current color is exposed
 * through sunsetColor and the static Instance for other objects to copy.
 */
using UnityEngine;

public class Sunset : MonoBehaviour {

	public static Sunset Instance;
	public Timer timer;

	public Color color1 = Color.red;
	public Color color2 = Color.blue;
	public float duration = 90f;

	Gradient g;
	GradientColorKey[] gck;
	GradientAlphaKey[] gak;
	float startTime;
	[HideInInspector] public float currentTime;
	[HideInInspector] public bool night;
	float startPause;
	new Camera camera;
	bool _active, paused;

	[HideInInspector] public Color sunsetColor;

	void Awake () {
		Instance = this;
	}

	void OnEnable () {
	}

	// Use this for initialization
	void Start () {
		camera = GetComponent<Camera> ();
		Messenger.AddListener ("GameSetup", GameStart);
		Messenger.AddListener ("StartedTalking", PauseTimer);
		Messenger.AddListener ("StoppedTalking", ResumeTimer);
		g = new Gradient ();
		
		gck = new GradientColorKey[2];
		gck[0].color = color1;
		gck[0].time = 0.0F;
		gck[1].color= color2;
		gck[1].time= 1.0F;
		
		gak = new GradientAlphaKey[2];
		gak[0].alpha = 1.0F;
		gak[0].time = 0.0F;
		gak[1].alpha = 1.0F;
		gak[1].time = 1.0F;
		g.SetKeys(gck, gak);
	}

	// Update is called once per frame
	void Update () {
		if(_active && !paused) {
			currentTime = Time.time - startTime;
			// Example: 45 s into a 90 s duration gives 0.5, the midpoint between the two colors.
			// After 90 s the ratio passes 1.
			sunsetColor = g.Evaluate((Time.time - startTime)/duration);
			camera.backgroundColor = sunsetColor;
		}
	}

	void PauseTimer () {
		paused = true;
		startPause = Time.time;
	}
	
	void ResumeTimer () {
		// Moving startTime forward by the pause length removes the pause from elapsed time. For
		// example, a pause from 10 s to 15 s adds 5.
		startTime += Time.time - startPause;
		paused = false;
	}

	void GameStart () {
		_active = true;
		startTime = Time.time;
	}
}

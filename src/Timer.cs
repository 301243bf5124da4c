/*
 * Counts whole seconds since Init and writes them to a text mesh as m:ss, either as elapsed time
 * or, when countDown is set, as time remaining from duration. Each frame it copies the elapsed
 * seconds into Registry.Instance.levelTime. It broadcasts "TimeUp" once when the countdown passes
 * duration. Show and Hide fade the text color, and level finish or game over stops counting.
 */
using DG.Tweening;
using UnityEngine;

public class Timer : MonoBehaviour {
	
	[HideInInspector] public bool _active;
	tk2dTextMesh timer;
	public int currentTime, currentCountdownTime;
	bool timeUp;
	
	public bool countDown = true;
	public float setMinutes, setSeconds;
	[HideInInspector] public float duration;
	
	float initTime;

	Color origColor;

	void Awake () {
		_active = false;
		timer = GetComponent<tk2dTextMesh> ();
		// setSeconds is scaled by a random factor from 0.8 to 1.2. Example: setMinutes 1 and
		// setSeconds 30 give a duration between 84 and 96 s.
		setSeconds = setSeconds * Random.Range (0.8f, 1.2f);
		if(countDown)
			duration = setMinutes*60 + setSeconds;
	}
	
	void Start () {
		Messenger.AddListener<string> ("GameOver", GameOver);
		Messenger.AddListener ("PlayerFinishedLevel", FinishedLevel);

		origColor = timer.color;
	}
	
	public void Init () {
		initTime = Time.timeSinceLevelLoad;
		_active = true;
		currentTime = 0;
		timer.color = origColor;
	}
	
	public void Pause () {
		_active = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(_active) {
			currentTime = Mathf.Abs(Mathf.RoundToInt(Time.timeSinceLevelLoad - initTime));
			Registry.Instance.levelTime = currentTime;

			int m = currentTime / 60;
			int s = currentTime - (m * 60);
			
			if(countDown) {
				
				// Example: with a 90 s duration at 75 s elapsed, this gives 15 and displays
				// "0:15". It never drops below 0.
				currentCountdownTime = Mathf.Max(0, Mathf.RoundToInt(duration - currentTime));
				// timeUp is never reset, not even by Init, so TimeUp is sent at most once per
				// Timer.
				if(!timeUp && Time.timeSinceLevelLoad - initTime > duration) {
					timeUp = true;
					Messenger.Broadcast ("TimeUp");
				}
			}
			
			m = currentTime / 60;
			s = currentTime - (m * 60);
			
			if(countDown) {
				m = currentCountdownTime / 60;
				s = currentCountdownTime - (m * 60);
			}
			
			timer.text = m.ToString() + ":" + s.ToString("00");
		}
	}

	public void Show ()
	{
		// Tweening alpha
		DOTween.To (()=> timer.color, x=>timer.color = x, origColor, 0.3f);
	}

	public void Hide ()
	{
		// Tweening alpha
		DOTween.To (()=> timer.color, x=>timer.color = x, Color.clear, 0.3f);
	}

	void FinishedLevel ()
	{
		Hide ();
		_active = false;
	}

	void GameOver(string condition) {			
		_active = false;
	}
}

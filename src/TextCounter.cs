/*
 * Rolls a number shown in a text mesh toward targetValue one unit every 0.07 s of real time,
 * upward when adding is set and downward otherwise, displaying the absolute value.
 */
using UnityEngine;

public class TextCounter : MonoBehaviour {

	[HideInInspector] public tk2dTextMesh textbox;
	public int rollUnits = 1;
	[HideInInspector] public int targetValue;
	[HideInInspector] public bool adding;

	float lastRoll, rollTime = 0.07f;
	int i, lastValue;
	bool rolling;

	void Awake () {
		textbox = GetComponent<tk2dTextMesh>();
	}

	/// <summary>
	/// The roll starts from x. Example: with adding set, x = 10 and starter = 5, the roll runs up
	/// to 15.
	/// </summary>
	public void StartRoll (int starter, int x) {
		i = x;
		if(adding)
			targetValue = x + starter;
		else
			targetValue = x - starter;

		rolling = true;
	}

	public void StartRoll (int x) {
		targetValue = x;
		rolling = true;
	}

	// Update is called once per frame
	void Update () {
		if(rolling) {
			// Real time is used so the counter keeps rolling when timeScale is zero.
			if(Time.realtimeSinceStartup > lastRoll) {
				if(adding) {
					++i;
					if(i > targetValue) {
						rolling = false;
						i = targetValue;
					}
				} else {
					--i;

					if(i < targetValue) {
						rolling = false;
						i = targetValue;
					}
				}

				lastRoll = Time.realtimeSinceStartup + rollTime;
			}

			if(rolling)
				textbox.text = Mathf.Abs(i).ToString();
		}
	}
}

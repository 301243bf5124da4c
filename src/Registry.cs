/*
 * Holds game state shared across scripts through the static Instance, which Awake sets. It keeps
 * per-level counts that the Add methods raise and ResetValues clears whenever a level loads.
 * Static fields such as language and the navigation flags are not part of that reset and keep
 * their values between scenes. The volume fields are filled from saved settings by Sounds and read
 * by SoundVolume.
 */
using UnityEngine;

public class Registry : MonoBehaviour {
	public static Registry Instance;
	public int crackers;
	[HideInInspector]
	public int eggPrice;
	[HideInInspector]
	public int eggs;
	[HideInInspector]
	public int birds;
	[HideInInspector]
	public int chickens;
	[HideInInspector]
	public int monkeys;
	[HideInInspector]
	public int jogoos;
	[HideInInspector]
	public int betAmount;
	[HideInInspector]
	public int levelTime;
	[HideInInspector]
	public float musicVol;
	[HideInInspector]
	public float FXVol = 0.55f;
	[HideInInspector]
	public float screenCoverWidth;
	[HideInInspector]
	public static string language = string.Empty;
	[HideInInspector]
	public static bool GoToLevels;
	[HideInInspector]
	public static bool showCredits;

	void Awake() {
		Instance = this;
		// Set on every Awake, so eggPrice starts at 3 each time this object is created.
		eggPrice = 3;
	}

	/// <summary>
	/// Clears only the item counts and betAmount; crackers, eggPrice, levelTime and the volumes
	/// keep their values.
	/// </summary>
	void OnLevelWasLoaded() {
		ResetValues ();
	}

	public void AddEgg() {
		eggs++;
	}

	public void AddBird() {
		birds++;
	}

	public void AddChicken() {
		chickens++;
	}

	public void AddMonkey() {
		monkeys++;
	}

	public void AddJogoo() {
		jogoos++;
	}

	public void ResetValues() {
		eggs = 0;
		birds = 0;
		chickens = 0;
		monkeys = 0;
		jogoos = 0;
		betAmount = 0;
	}

}

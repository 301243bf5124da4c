/*
 * Quits the application when its button is pressed or Escape is pressed; the button stays disabled
 * until MainMenu.init is set or an "Init" message arrives.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour {
	public tk2dUIItem button;

	void Awake () {
		button = GetComponent<tk2dUIItem>();
		if (!MainMenu.init) {
			button.enabled = false;
		}
	}

	void Start () {
		if (!MainMenu.init) {
			// Subscribes only while not yet initialised, so Init is the only path that re-enables
			// a button disabled in Awake.
			Messenger.AddListener("Init", Init);
		}
	}

	void Init() {
		button.enabled = true;
	}
	
	void OnEnable() {
		button.OnDown += quitGame;
	}

	void OnDisable() {
		button.OnDown -= quitGame;
	}

	void quitGame() {
		Application.Quit();
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			quitGame();	
		}
	}
}

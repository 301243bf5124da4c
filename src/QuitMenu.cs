/*
 * Quit confirmation dialog. Start fills the button and title texts for Swahili, English or French
 * from Registry.language; any other value leaves the texts as they are. "No" asks the pause menu
 * to hide this dialog, while "Yes" disables UI input, fades the screen and loads scene 0 half a
 * second later.
 */
using UnityEngine;

public class QuitMenu : MonoBehaviour {
	private Transform transform;
	public InGamePauseMenu menu;
	public tk2dUIItem btNo;
	public tk2dUIItem btYes;

	public tk2dTextMesh titleText;
	public tk2dTextMesh labelText;
	tk2dTextMesh btYesText;
	tk2dTextMesh btNoText;

	void OnEnable() {
		btYes.OnDown += ExitGame;
		btNo.OnDown += HideMenu;
		
	}

	void OnDisable() {
		btYes.OnDown -= ExitGame;	
		btNo.OnDown -= HideMenu;
	}
	
	void HideMenu() {
		menu.HideQuit();
	}

	void Start () {
		btYesText = btYes.GetComponentInChildren<tk2dTextMesh>();
		btNoText = btNo.GetComponentInChildren<tk2dTextMesh>();

		if (Registry.language == "Swahili") {
			btYesText.text = "NDIO";
			btNoText.text = "HAPANA";
			titleText.text = "TOKA MCHEZO?";
			labelText.text = "ACHA KUCHEZA?";
		} else if (Registry.language == "English") {
			btYesText.text = "YES";
			btNoText.text = "NO";
			titleText.text = "QUIT GAME?";
			labelText.text = "STOP PLAYING?";
		} else if (Registry.language == "French") {
			btYesText.text = "OUI";
			btNoText.text = "NON";
			titleText.text = "ARRÊTE DE JOUER?";
			labelText.text = "ARRÊTE LE JEU?";
		}
	}
	
	void ExitGame() {
		// Turning UI input off first stops further presses from queuing more quits during the
		// delay.
		tk2dUIManager.Instance.InputEnabled = false;
		PauseMenu.Instance.FadeIn(0.4f);
		// Invoke's delay runs on scaled time, so timeScale must be back at 1 for DoQuit to fire if
		// the game was paused at 0.
		Time.timeScale = 1;
		Invoke("DoQuit", 0.5f);
	}

	void DoQuit() {
		Application.LoadLevel (0);	
	}
}

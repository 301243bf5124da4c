/*
 * Game-over panel for the current level. GameIsOver runs Init, which wires the two buttons,
 * stretches the background to the pause menu's screen-cover width and sets the title and button
 * labels for the current language. Retry reloads the current level and Menu loads level 0. The
 * button handlers are removed again when the object is disabled.
 */
using UnityEngine;

public class DeathScreen : MonoBehaviour {

	public tk2dUIItem btMenu;
	public tk2dUIItem btRetry;
	
	
	public tk2dTextMesh title;

	tk2dSlicedSprite bg;


	tk2dTextMesh retryText;
	tk2dTextMesh menuText;
	
	void Awake () {
		
		retryText = btRetry.GetComponentInChildren<tk2dTextMesh>();
		menuText = btMenu.GetComponentInChildren<tk2dTextMesh>();


		bg = GetComponent<tk2dSlicedSprite>();

	}

	void OnDisable(){
		
		btRetry.OnUp -= ReloadLevel;
		btMenu.OnUp -= GoToMenu;
		
		
	}
	
	void Init(){
		btRetry.OnUp += ReloadLevel;
		btMenu.OnUp += GoToMenu;

		bg.dimensions = new Vector2(PauseMenu.Instance.screenCoverWidth, bg.dimensions.y);
		
		// A language other than these three leaves the texts as they were set in the scene.
		if (Registry.language == "Swahili") {
			title.text = "MCHEZO\nUMEISHA";
			retryText.text = "JARIBU\nTENA";
			menuText.text = "ORODHA KUU";
		}
		
		else if (Registry.language == "English") {
			
			title.text = "GAME\nOVER";
			retryText.text = "TRY AGAIN";
			menuText.text = "MAIN MENU";
		}
		
		else if (Registry.language == "French") {
			
			title.text = "FIN DU JEU";
			retryText.text = "ESSAYE\nENCORE";
			menuText.text = "MENU\nPRINCIPAL";
		}
		
		
	}
	
	public void GameIsOver (string condition){
		Init();
	}

	void ReloadLevel(){
		Application.LoadLevel(Application.loadedLevel);
	}
	
	void GoToMenu(){
		Application.LoadLevel(0);
	}
}

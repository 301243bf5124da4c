/*
 * While enabled, a Back button press asks the pause menu to close the options screen.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour {
	private Transform transform;
	public InGamePauseMenu menu;
	public tk2dUIItem btBack;
	
	void OnEnable(){
		btBack.OnDown += HideOptions;
	}
	
	void OnDisable(){
		btBack.OnDown -= HideOptions;
	}
	
	private void HideOptions(){
		menu.HideOptions();
	}
}

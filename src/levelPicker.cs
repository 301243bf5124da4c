/*
 * A level button that loads its level when it is released while unlocked. Its state comes from the
 * inspector flag or from the saved Level{n}Unlocked pref, and a locked button shows a notice and a
 * half-transparent label. Picking a level fades the screen, shows the loading text, flushes the
 * prefs and loads after 0.35 seconds.
 */
using UnityEngine;
using UnifyPackage;

[RequireComponent(typeof(tk2dUIItem))]
public class levelPicker : MonoBehaviour 
{
	public MainMenu mainMenu;
	public GameObject notice;
	public GameObject multiplayerPage;
	public int level;
	tk2dUIItem button;
	public tk2dTextMesh label;
	GameObject loadIcon;
	public bool unlocked;

	void Awake () 
	{
		if(notice)
		{
			notice.SetActive(false);
		}
		button = GetComponent<tk2dUIItem>();
		// An unlocked flag set in the inspector skips the saved state; level 1 is always
		// unlocked.
		if(!unlocked)
		{
			unlocked = level == 1 || PreviewLabs.PlayerPrefs.GetBool("Level"+ level +"Unlocked", false);
			
			if(level != 1)
			{	
				if(!unlocked)
				{				
					LockIt();
				}
			}
		}		
	}
	
	public void LockIt()
	{
		unlocked = false;
			if(notice)
			{
				notice.SetActive(true);
			}
			label.color = new Color(1, 1, 1, 0.5f);
	}
	
	public void Unlock()
	{
		unlocked = true;
		button.OnUp += pickLevel;
			if(notice)
			{			
				notice.SetActive(false);
			}		
				label.color = new Color(255, 255, 255, 1);
	}

	void OnEnable () 
	{
		if(unlocked)
		{
			button.OnUp += pickLevel;
		}
	}

	void OnDisable () 
	{
		if(unlocked)
		{
			button.OnUp -= pickLevel;
		}
	}

	void pickLevel ()
	{
			// LockIt leaves any existing subscription in place, so this check is what stops a
			// relocked button from loading.
			if(unlocked)
			{
				mainMenu.FadeIn(0.3f);
				mainMenu.Invoke("ShowLoadScreen", 0.1f);
				PauseMenu.initialised = false;
				PreviewLabs.PlayerPrefs.Flush();
				Invoke("LoadLevel", 0.35f);
				Sounds.Instance.StopMusic(Sounds.Instance.menuMusic);
			}
	}
	
	void LoadLevel()
	{
		// The level number is used as the scene's build index.
		Application.LoadLevel(level);
	}
}

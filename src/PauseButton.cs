/*
 * Runs a pause button that stays hidden and unclickable until the GameStart message. After that,
 * presses go to the PauseMenu on the tk2dCamera object. Finish, game-over, capture, death and
 * level-end messages hide it with a 0.3-second colour fade, and Show brings it back.
 */
using UnityEngine;
using DG.Tweening;

public class PauseButton : MonoBehaviour {
	private BoxCollider2D collider;
	private PauseMenu menu;
	private tk2dUIItem item;
	private tk2dSprite sprite;
	private bool _active;
	private bool init;
	
	void Awake(){
		collider = GetComponent<BoxCollider2D>();
		item = GetComponent<tk2dUIItem>();
		sprite = GetComponent<tk2dSprite>();
	}
	
	void Start(){
		menu = GameObject.Find("tk2dCamera").GetComponent<PauseMenu>();
		
		Messenger.AddListener("GameStart",Init);
		Messenger.AddListener("PlayerFinishedLevel",Hide);
		Messenger.AddListener<string>("GameOver", Hide);
		Messenger.AddListener("PlayerCaught",Hide);
		Messenger.AddListener("PlayerDead",Hide);
		Messenger.AddListener("LevelEnd", Hide);
		Hide();
	}
	
	void Init(){
		// The init flag makes a repeated GameStart subscribe PauseGame only once. OnEnable and
		// OnDisable skip subscribing until this has run.
		if (!init){
			init = true;
			item.OnDown += PauseGame;
			collider.enabled = true;
		}
	}
	
	void OnEnable(){
		if (init){
			item.OnDown += PauseGame;
		}
	}
	
	void OnDisable(){
		if (init){
			item.OnDown -= PauseGame;
		}
	}
	
	public void Show(){
		_active = true;
		collider.enabled = true;
		
		DOTween.To(()=>sprite.color, x=>sprite.color = x, Color.white, 0.3f);
	}
	
	public void Hide(){
		_active = false;
		collider.enabled = false;
		
		DOTween.To(()=>sprite.color, x=>sprite.color = x, Color.clear, 0.3f);
	}
	
	/// <summary>
	/// This overload matches the string-typed GameOver message, and the condition is ignored.
	/// </summary>
	public void Hide(string condition){
		_active = false;
		collider.enabled = false;
		
		DOTween.To(()=>sprite.color, x=>sprite.color = x, Color.clear, 0.3f);
	}
	
	public void HideQuick(){
		sprite.color = Color.clear;
	}
	
	public void ShowQuick(){
		sprite.color = Color.white;
	}
	
	private void PauseGame(){
		// A press only pauses once the button has been initialised and is currently shown.
		if (_active && init){
			menu.PauseGame();
		}
	}
}

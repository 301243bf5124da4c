/*
 * Moves the player into an indoor area and back. Awake caches the player and camera and hides the
 * object. Init, given the outside position, shows it, places the player at the spawn point and
 * clamps the camera. Exit restores both to that position.
 */
using UnityEngine;

public class FarmerHouse : MonoBehaviour {

	public Transform spawn;

	Player player;

	SmoothFollow2D cam;

	Vector3 exitPos;

	void Awake () {
		cam = Camera.main.GetComponent<SmoothFollow2D>();
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();

		gameObject.SetActive(false);
	}
	
	public void Init(Vector3 pos){
		gameObject.SetActive(true);

		PauseMenu.Instance.FadeOut(.2f);

		exitPos = pos;

		player.transform.position = spawn.position;
		cam.transform.position = new Vector3(transform.position.x, 20.81047f, cam.transform.position.z);
		cam.clamped = true;

		PauseMenu.Instance.paused = false;
		Time.timeScale = 1.0f;
	}

	void Setup(){
	}

	public void Exit(){

		// Only x and y are kept, so the player returns at z = 0.
		player.transform.position = new Vector3(exitPos.x, exitPos.y);
		cam.transform.position =  new Vector3(exitPos.x, exitPos.y, cam.transform.position.z);
		cam.clamped = false;

		Invoke ("StopPlayer", .1f);
	}

	void StopPlayer(){
		player.acting = false;
		player.moveRight = false;
	}
	
}

/*
 * Quit confirmation dialog: yes quits the application, no calls the menu's ShowMainWindow and
 * deactivates the dialog. Labels follow the registry language in Start and on each Setup message,
 * and LateUpdate keeps the dialog at the camera's x.
 */
using UnityEngine;

public class ExitDialog : MonoBehaviour {

	/// <summary>
	/// Hides Component.transform; it is cached in Awake and used in LateUpdate.
	/// </summary>
	private Transform transform, cam;
	public MainMenu menu;
	public tk2dUIItem btYes, btNo;
	private tk2dTextMesh btYesText, btNoText;
	public tk2dTextMesh titleText;

	/// <summary>
	/// Handlers are attached only while enabled and removed on disable, so they don't run while the
	/// dialog is hidden.
	/// </summary>
	private void OnEnable () {
		btYes.OnDown += QuitGame;
		btNo.OnDown += Cancel;
	}

	private void OnDisable () {
		btYes.OnDown -= QuitGame;
		btNo.OnDown -= Cancel;
	}

	private void Awake () {
		cam = GameObject.Find("tk2dCamera").transform;
		btYesText = btYes.GetComponentInChildren<tk2dTextMesh>();
		btNoText = btNo.GetComponentInChildren<tk2dTextMesh>();
		transform = GetComponent<Transform>();
	}

	private void Start () {
		Setup();
		Messenger.AddListener("Setup", Setup);
	}

	private void Setup () {
		// A language other than these three leaves the labels unchanged.
		if(Registry.language == "Swahili") {
			btYesText.text = "NDIO";
			btNoText.text = "HAPANA";
			titleText.text = "TOKA MCHEZO?";
		} else if(Registry.language == "English") {
			btYesText.text = "YES";
			btNoText.text = "NO";
			titleText.text = "QUIT GAME?";
		} else if(Registry.language == "French") {
			btYesText.text = "OUI";
			btNoText.text = "NON";
			titleText.text = "QUITTER LE JEU?";
		}
	}

	private void QuitGame () {
		Application.Quit();
	}

	private void Cancel () {
		menu.ShowMainWindow();
		gameObject.SetActive(false);
	}

	private void LateUpdate () {
		transform.position = new Vector3(cam.position.x, transform.position.y, transform.position.z);
	}

}

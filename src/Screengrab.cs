/*
 * Captures up to two screenshots at random moments during a level, shows the last one as a sprite
 * at level end, and can share it through an Android send intent. Start runs only when _active is
 * set. It sizes the grab to the camera's native resolution capped by the screen, schedules
 * TakeScreengrab and subscribes to game messages. TakeScreengrab only raises a flag that
 * OnPostRender consumes, so each capture follows a finished camera render. "LevelEnd" stops
 * further grabs and loads the saved file into a sprite. The game over, caught and dead messages
 * only stop grabs. ShowScreengrab and ResetScreengrab move the sprite between an enlarged view and
 * a thumbnail on the screengrab button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Screengrab : MonoBehaviour {

	public bool _active;
	[SerializeField]
	private bool hideControls;
	public SpriteRenderer screengrabRenderer;
	public tk2dUIItem btScreengrab;
	public tk2dUIItem btShare;
	public tk2dUIItem btBack;
	public tk2dUIItem btContinue;
	public tk2dUIItem btReplay;
	public bool hasScreengrab;
	public Texture2D screenTexture;
	int dimensionsX;
	int dimensionsY;
	int initDimensionsX;
	int initDimensionsY;
	int grabCount;
	bool showingScreengrab;
	bool screengrab;
	bool over;
	/// <summary>
	/// Every capture writes to the same file, so only the last of these grabs is kept.
	/// </summary>
	int maxGrabs = 2;
	public StatusBar statusBar;

	[SerializeField]
	private GameObject endScreenContent;
	[SerializeField]
	private tk2dSlicedSprite bgSprite;

	bool isProcessing;
	public bool init;
	string shareText;
	string gameLink;
	string subject;
	string imageName;

	void Awake() {
		screengrabRenderer.gameObject.SetActive(false);
		btShare.gameObject.SetActive(false);
		btBack.gameObject.SetActive(false);
	}

	void Start () {
		if (!_active) {
			return;	
		}
		// Example: native 960x640 on an 800x480 screen gives a grab size of 800x480.
		initDimensionsX = dimensionsX = Camera.main.GetComponent<tk2dCamera>().nativeResolutionWidth;
		initDimensionsY = dimensionsY = Camera.main.GetComponent<tk2dCamera>().nativeResolutionHeight;
		if (Screen.width < dimensionsX) {
			dimensionsX = Screen.width;
		}
		if (Screen.height < dimensionsY) {
			dimensionsY = Screen.height;
		}
		// With int arguments Random.Range excludes the maximum, so the first grab comes 14 to 24
		// seconds in.
		float waitTime = Random.Range(14, 25);
		print (waitTime + " Next grab");
		Invoke("TakeScreengrab", waitTime);
		screenTexture = new Texture2D(dimensionsX, dimensionsY, TextureFormat.ARGB32, false, false);
		Messenger.AddListener<string>("GameOver", StopScreengrabs);
		Messenger.AddListener("PlayerCaught", StopScreengrabs);
		Messenger.AddListener("PlayerDead", StopScreengrabs);
		Messenger.AddListener("LevelEnd", StartLoading);
	}

	void OnEnable() {
		btScreengrab.OnUp += ShowScreengrab;	
		btShare.OnUp += shareImage;
	}

	void OnDisable() {
		btScreengrab.OnUp -= ShowScreengrab;
		btShare.OnUp -= shareImage;
	}

	void TakeScreengrab() {
		if (grabCount < maxGrabs) {
			grabCount++;
			screengrab = true;
		}
	}

	/// <summary>
	/// Runs after this camera renders, which is why the capture waits for the flag here rather than
	/// happening inside TakeScreengrab.
	/// </summary>
	void OnPostRender() {
		if (screengrab) {
			string path = Application.persistentDataPath + "/Screenshot.png";
			if (Application.platform == RuntimePlatform.WindowsPlayer) {
				// The Windows player writes next to the working directory, matching the full path
				// SetTexture builds from the same relative name.
				path = "Screenshot.png";
			}
			if (hideControls) {
				statusBar.Screengrab();
			}
			Application.CaptureScreenshot(path);
			// Schedules the next attempt 15 to 29 seconds later; once grabCount reaches maxGrabs,
			// TakeScreengrab leaves the flag down, so no further capture or reschedule follows.
			Invoke("TakeScreengrab", Random.Range(15, 30));
			screengrab = false;
		}
	}

	void StartLoading() {
		if (!_active) {
			return;	
		}
		StopScreengrabs();
		StartCoroutine(SetTexture());
	}

	IEnumerator SetTexture() {
		// Reads back the same file OnPostRender wrote, through a file URL.
		string url = "file://" + Application.persistentDataPath + "/Screenshot.png";
		if (Application.platform == RuntimePlatform.WindowsPlayer) {
			url = "file://" + Path.GetFullPath("Screenshot.png");
		}

		Debug.Log(url);
		WWW www = new WWW (url);
		yield return www;
		// A fresh texture receives the loaded image; LoadImageIntoTexture replaces its size with
		// the image's own.
		screenTexture = new Texture2D (dimensionsX, dimensionsY, TextureFormat.ARGB32, false, false);
		www.LoadImageIntoTexture (screenTexture);
		www.Dispose ();
		// The capture is screen sized; the sprite below is cut from a texture of the grab's size.
		TextureScale.Point (screenTexture, dimensionsX, dimensionsY);
		screenTexture.filterMode = FilterMode.Bilinear;
		// Pivot at the centre, 20 pixels per world unit.
		screengrabRenderer.sprite = Sprite.Create (screenTexture, new Rect(0,0, dimensionsX, dimensionsY), new Vector2(0.5f, 0.5f), 20);
		// Parks the new sprite as the thumbnail under the screengrab button.
		ResetScreengrab ();
		hasScreengrab = true;
	}

	public void shareImage() {
		// isProcessing makes presses ignored while a share is still running.
		if (!isProcessing) {
			StartCoroutine(ShareScreenshot());
		}
	}

	IEnumerator ShareScreenshot() {
		isProcessing = true;
		yield return new WaitForEndOfFrame();
		shareText = "Hey, I\'m playing Kade! ";
		imageName = "Kade - Ule Mtoi Mrui";
		subject = "Kade - Ule Mtoi Mrui";
		gameLink = "http://www.game.example";

	// Screens 480 pixels wide or less double the export, e.g. 480x320 becomes 960x640; the resize
	// acts on screenTexture itself, the texture behind the shown sprite.
	int xWidth = (dimensionsX * (Screen.width > 480 ?
		1 : 2));
	int xHeight = (dimensionsY * (Screen.width > 480 ?
		1 : 2));
	TextureScale.Point(this.screenTexture, xWidth, xHeight);
	byte[] dataToSave = this.screenTexture.EncodeToPNG();

	string destination =
		Path.Combine(Application.persistentDataPath,
		             "Kade-Screenshot.png");
	Debug.Log("Dest: " + destination);
	File.WriteAllBytes(destination, dataToSave);
	// Outside the editor this builds an ACTION_SEND intent carrying the PNG's file URI, text,
	// subject and image/png type, and starts it from Unity's current activity.
	if (!Application.isEditor) {
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call <AndroidJavaObject> ("setAction", intentClass.GetStatic <string> ("ACTION_SEND"));

				AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
				AndroidJavaObject uriObject = uriClass.CallStatic <AndroidJavaObject>("parse", "file://" + destination);

		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"),
			                                     uriObject);
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"),
			                                     shareText + gameLink);
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"),
			                                     subject);
		intentObject.Call<AndroidJavaObject> ("setType", "image/png");

		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);
	}
	isProcessing = false;
	}

	void ShowScreengrab() {
		// init is a public flag; until something sets it, presses on the thumbnail do nothing.
		if (!init) {
			return;	
		}
		if (hasScreengrab) {	
			screengrabRenderer.transform.parent = null;
			screengrabRenderer.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, screengrabRenderer.transform.position.z);
			screengrabRenderer.transform.localScale = new Vector3(1.7f, 1.7f, 1);
			screengrabRenderer.sortingLayerName = "UI";
			screengrabRenderer.sortingOrder = 1;
			bgSprite.SortingOrder = 1;
			bgSprite.color = new Color(0,0,0,0.7f);
			btShare.gameObject.SetActive(true);
			btBack.gameObject.SetActive(true);
			// Added here and removed in ResetScreengrab only once showingScreengrab is true, which
			// it is by the time Back can be pressed.
			btBack.OnUp += ResetScreengrab;
			endScreenContent.SetActive(false);
			btContinue.gameObject.SetActive(false);
			btReplay.gameObject.SetActive(false);
			showingScreengrab = true;
		}
	}

	void ResetScreengrab() {
		// Returns the sprite to the thumbnail pose under the screengrab button, with a lighter
		// backdrop behind it.
		screengrabRenderer.transform.parent = btScreengrab.transform;
		screengrabRenderer.transform.localPosition = new Vector3(0,0,0);
		screengrabRenderer.transform.localScale = new Vector3(0.8f, 0.8f, 1); 
		// Smaller grabs use a slightly larger thumbnail scale, 0.9 instead of 0.8.
		if (dimensionsX <= 480) {
			screengrabRenderer.transform.localScale = new Vector3(0.9f, 0.9f, 1);	
		}
		bgSprite.SortingOrder = 0;
		bgSprite.color = new Color(0,0,0,0.4f);
		btShare.gameObject.SetActive(false);
		btBack.gameObject.SetActive(false);
		// End-screen content is restored only after the enlarged view has been shown; the first
		// call from SetTexture skips this.
		if (showingScreengrab) {
			btBack.OnUp -= ResetScreengrab;
			endScreenContent.SetActive(true);
			btContinue.gameObject.SetActive(true);
			btReplay.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// This overload matches the string payload of "GameOver"; over makes only the first stop
	/// message do anything.
	/// </summary>
	void StopScreengrabs(string condition) {
		if (!over) {
			over = true;
			CancelInvoke ("TakeScreengrab");
			StopCoroutine (SetTexture ());
		}
	}

	void StopScreengrabs() {
		if (!over) {
			over = true;
			CancelInvoke ("TakeScreengrab");
			StopCoroutine (SetTexture ());
		}
	}

	public void Show() {
		screengrabRenderer.gameObject.SetActive(true);
	}
}

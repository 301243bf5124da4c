/*
 * Shows game text in two modes: short speech lines through SpeechText, and dialogue with a face
 * sprite, where each message types out letter by letter and advances on a tap or click. Messages
 * queue in messageList, with a matching sprite for each dialogue line in spriteList. Show displays
 * messageList[index] and advances index, and Hide clears the queues, resets index and unpauses.
 * Dialogue broadcasts "StartedTalking" and "StoppedTalking", which Sunset uses to freeze its fade.
 * Question dialogues show yes and no buttons, and the choice lands in answer.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TextHolder : MonoBehaviour {
	
	public static TextHolder Instance;

	List<string> messageList = new List<string> ();
	List<string> spriteList = new List<string> ();
	
	public tk2dTextMesh textBox;
	public tk2dSprite faceSprite;
	/// <summary>
	/// answer stays null until a button is pressed; nothing here resets it to null.
	/// </summary>
	[HideInInspector] public bool? answer;
	public tk2dUIItem btYes;
	public tk2dUIItem btNo;
	public SpeechText speech;
	GameObject speechObj;
	bool _paused;

	public GameObject content, buttons;
	bool isQuestion, isSpeech, singleMessage;
	public bool active;
	bool enableInput;
	/// <summary>
	/// After each Show, input is ignored for showTimeout (0.4 s), so a single tap cannot skip a
	/// message.
	/// </summary>
	float lastShowTime, showTimeout = 0.4f;
	int index, letterCount;
	Color origSpeechColor;

	public float letterPause = 0.2f;

	[SerializeField] Transform textArrow;
	float origTextPos;
	bool showArrow, moveArrow;

	void OnEnable () { 
		btYes.OnUp += AnswerYes;
		btNo.OnUp += AnswerNo;
	}

	void OnDisable () {
		btYes.OnUp -= AnswerYes;
		btNo.OnUp -= AnswerNo;
	}

	void Awake () {
		Instance = this;
		speechObj = speech.gameObject;
		origTextPos = textArrow.localPosition.x;
	}
	
	// Use this for initialization
	void Start () {
		Messenger.AddListener ("PlayerFinishedLevel", GameOver);
		Messenger.AddListener ("PauseGame", OnPauseGame);
		Messenger.AddListener ("UnPauseGame", OnResumeGame);

		textArrow.gameObject.SetActive (false);
		speechObj.SetActive (false);
	}

	// Universal display function for the game.
	public void Display (string message) {
		// Each call appends the message and shows the entry at index, so repeated calls show the
		// queued messages in order.
		messageList.Add (message);
		
		isQuestion = false;
		isSpeech = true;

		if(!active) {
			active = true;
			speechObj.SetActive (true);
		}

		Show ();
	}

	public void Display (string message, float duration) {
		messageList.Add (message);
		
		isQuestion = false;
		isSpeech = true;
		
		if(!active) {
			active = true;
			speechObj.SetActive (true);
		}
		
		Show ();
		
		// This timed Hide is cancelled whenever Hide runs earlier.
		Invoke ("Hide", duration);
	}

	// Universal display function for the game.
	public void Display (string message, string sprite, bool single=false, bool question=false) {
		// A speech still showing ends first, so the dialogue's messages and sprites line up.
		if(isSpeech)
			Hide ();
		messageList.Add (message);
		spriteList.Add (sprite);
		
		// With singleMessage set, the first tap closes the dialogue even if more messages are
		// queued.
		if(single)
			singleMessage = true;
		
		isSpeech = false;
		isQuestion = question;

		// While dialogue is already active, a new message is only queued; it appears when the
		// player taps through to it.
		if(!active) {
			active = true;
			content.SetActive (true);
			Messenger.Broadcast ("StartedTalking");

			Show ();
		}
	}

	void Show () {
		enableInput = false;
		lastShowTime = Time.realtimeSinceStartup + showTimeout;

		if(isSpeech) {
			speech.Display (messageList[index]);
			
			} else {
			faceSprite.SetSprite (spriteList[index]);
			
			letterCount = 0;

			CancelInvoke ("ShowArrow");

			showArrow = false;

			textArrow.gameObject.SetActive (false);
			
			textBox.text = string.Empty;
			
			// Stopping any previous typing first keeps two messages from being written into the
			// box at once.
			StopAllCoroutines ();
			
			StartCoroutine (TypeText (messageList[index]));
		}
		
		index ++;
	}

	IEnumerator TypeText (string message) {
		foreach (char letter in message.ToCharArray()) {
			
			letterCount ++;

			// On the last letter the arrow appears and starts bobbing after 0.6 s, every 0.4 s.
			if(letterCount == message.Length) {
				showArrow = true;
				textArrow.gameObject.SetActive (true);
				InvokeRepeating ("ShowArrow", 0.6f, 0.4f);
			}

			float addPause = 0;
			switch (letter.ToString ()) {
			case ".":
				// A period waits eight extra pauses. With letterPause 0.2, that is 0.2 + 1.6 = 1.8
				// s.
				addPause = letterPause * 8;
				break;
			}

			textBox.text += letter;
			
			yield return new WaitForSeconds (letterPause + addPause);
		}
	}

	void ShowArrow () {
		if(showArrow) {
			moveArrow = !moveArrow;
			// The arrow alternates between origTextPos and origTextPos + 0.3 on x.
			float pos = moveArrow ? 0 : 0.3f;
			pos += origTextPos;
			textArrow.transform.localPosition = new Vector3 (pos, 0f);
		}
	}

	public void Hide () {
		// A timed hide still pending is for what this hides; it must not cut the next message.
		CancelInvoke ("Hide");
		if(active) {
			// The buttons return to z = 5 here, the counterpart of the z = -5 set in ShowButtons.
			buttons.transform.localPosition = new Vector3 (buttons.transform.localPosition.x, buttons.transform.localPosition.y, 5);
			buttons.SetActive (false);

			index = 0;
			active = singleMessage = isQuestion = false;
			messageList.Clear ();
			spriteList.Clear ();
			content.SetActive (false);
			UnPauseGame ();
			// isSpeech still holds the mode of the last Display, which picks the message to
			// broadcast.
			if(!isSpeech)
				Messenger.Broadcast ("StoppedTalking");
			else 
				Messenger.Broadcast ("StoppedSpeech");
			
		}
	}
	
	void EnableInput () {
		tk2dUIManager.Instance.InputEnabled = true;
	}

	// Update is called once per frame
	void Update () {

		// Taps advance only dialogue, not speech, and never while paused or while the pause menu
		// is showing.
		if(!_paused && active && !PauseMenu.Instance.showingPauseMenu && !isSpeech) {
			
			if(enableInput && Input.touchCount > 0) {
				
				Touch t = Input.touches[0];
					
				if(t.phase == TouchPhase.Began) {
					
					// index already points past the message on screen, so index >= Count means the
					// last message is showing.
					if(index >= messageList.Count || singleMessage)
						Hide ();
					else
						Show ();
					
				}
				
			}
			
			if(enableInput && Input.GetMouseButtonUp(0)) {
				
				if(index >= messageList.Count || singleMessage)
					Hide ();
				else
				 	Show ();
					
			}
		}
		
		// After the timeout, a question shows its buttons instead of accepting a tap to advance.
		if(Time.realtimeSinceStartup > lastShowTime)
		{
			if(isQuestion)
				ShowButtons ();
			else
				enableInput = true;
			
		}
		
	}
	
	void ShowButtons () {
		buttons.SetActive (true);
		buttons.transform.localPosition = new Vector3 (buttons.transform.localPosition.x, buttons.transform.localPosition.y, -5);
	}
	
	void AnswerYes () {
		answer = true;
	}
	
	void AnswerNo () {
		answer = false;
	}

	void OnPauseGame () {
		if(!_paused) {
			_paused = true;

			// Pausing hides the dialogue box; resuming brings it back only for dialogue that is
			// still active.
			content.SetActive (false);
		}
	}

	void OnResumeGame () {
		if(_paused) {
			_paused = false;

			if(active && !isSpeech)
				content.SetActive (true);
		}
	}

	void PauseGame () {
		PauseMenu.Instance.paused = true;
	}

	void UnPauseGame () {
		PauseMenu.Instance.paused = false;
	}
	
	void GameOver () {
		speech.Terminate ();
		speechObj.SetActive (false);
	}
}

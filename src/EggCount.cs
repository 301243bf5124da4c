/*
 * Shows the saved egg count in a child text mesh; Awake forces showing on when any eggs are saved,
 * so Start hides the object only when showing is off and the count is zero, and a prefs reset sets
 * the label to 0.
 */
using UnityEngine;

public class EggCount : MonoBehaviour {

	private tk2dTextMesh label;
	private int eggCount;
	public bool showing = true;

	private void Awake () {
		label = GetComponentInChildren<tk2dTextMesh>();
		eggCount = PreviewLabs.PlayerPrefs.GetInt("Eggs");
		if(eggCount > 0 && !showing) {
			showing = true;
		}
	}

	private void Start () {
		if(!showing) {
			gameObject.SetActive(false);
		} else {
			label.text = eggCount.ToString();
		}
		Messenger.AddListener("ResetPlayerPrefs", Reset);
	}

	private void Reset () {
		label.text = "0";
	}

}

/*
 * Shows egg sprites in a stack in one of two modes. In display mode Awake makes one sprite visible
 * per ten saved eggs, and a prefs reset fades them out from the top. In add mode a reset counts
 * the text up to the registry's egg total, fading in one sprite per egg while sprites remain.
 */
using UnityEngine;
using DG.Tweening;

public class EggStack : MonoBehaviour {

	public bool addEggs;
	public tk2dSprite[] currentStack;
	public tk2dTextMesh countText;
	private int eggCount;
	private int currentCount;
	private int currentEgg;
	private float convertedCount;
	private bool animating;

	private void Awake () {
		if(addEggs) {}
		else {
			eggCount = PreviewLabs.PlayerPrefs.GetInt("Eggs");
			// eggCount/10 is integer division done before the float store, so 25 eggs gives 2
			// visible sprites, not 2.5.
			convertedCount = eggCount/10;
			for(int i = 0; i < currentStack.Length; i++) {
				if(i >= convertedCount) {
					currentStack[i].color = Color.clear;
				} else {
					currentStack[i].color = Color.white;
				}
			}
		}
	}

	private void Start () {
		Messenger.AddListener("ResetPlayerPrefs", Reset);
	}

	public void Reset () {
		if(addEggs) {
			if(!animating) {
				animating = true;
				eggCount = Registry.Instance.eggs;
				// AddEgg repeats every 0.15 s until ShowCount cancels it; animating keeps a later
				// reset from starting a second repeat.
				InvokeRepeating("AddEgg", 0.0f, 0.15f);
				print(eggCount + " ");
			}
		} else {
			for(int i = currentStack.Length - 1; i > -1; i--) {
				if(i < convertedCount) {
					tk2dSprite temp = currentStack[i];
					// Delays grow as i falls, so the top sprite fades first: with 5 sprites, i=4
					// waits 0.125 s and i=0 waits 0.425 s.
					DOTween.To( ()=> temp.color, x=> temp.color = x, Color.clear, 0.3f ).SetDelay((currentStack.Length - i) * 0.075f + 0.05f);
				}
			}
		}
	}

	private void AddEgg () {
		if(currentCount < eggCount) {
			if(currentEgg < eggCount && currentEgg < currentStack.Length) {
				tk2dSprite temp = currentStack[currentEgg];
				DOTween.To( ()=> temp.color, x=> temp.color = x, Color.white, 0.3f ).OnComplete(ShowCount);
				currentEgg++;
			} else {
				Invoke("ShowCount", 0.3f);
			}
		} else {
			// Nothing left to add (no eggs at all): the count shows and the repeat ends.
			ShowCount();
		}
	}

	private void ShowCount () {
		countText.text = currentCount.ToString();
		if(currentCount >= eggCount) {
			CancelInvoke("AddEgg");
		} else {
			currentCount++;
		}
	}

}

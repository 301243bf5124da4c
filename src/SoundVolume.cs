/*
 * Keeps one AudioSource in line with the Registry volumes. A music source starts silent. The first
 * time it is seen playing, it fades from 0 up to musicVol and then follows musicVol each frame. An
 * fx source follows FXVol each frame, and pauses and resumes on the "PauseGame" and "UnPauseGame"
 * messages.
 */
using UnityEngine;
using System.Collections;
public class SoundVolume : MonoBehaviour {
	private AudioSource source;
	public bool fx, music;
	bool isPlaying, fading, init, paused;

	void Awake () {
		source = GetComponent<AudioSource> ();

		// If both flags are set, music wins and fx is cleared.
		if (music) {
			fx = false;
		} else if (fx) {
			music = false;
		}
		if (music) {
			init = false;
			source.volume = 0;
		}
	}

	void Start() {
		Messenger.AddListener("PauseGame", OnPauseGame);
		Messenger.AddListener("UnPauseGame", OnResumeGame);
	}
	
	void Update () {
		// isPlaying is never cleared, so the fade-in happens once per component.
		if (music && source.isPlaying && !isPlaying) {
			isPlaying = true;
			fading = true;
			StartCoroutine (FadeMusic ());
		}
	}

	IEnumerator FadeMusic() {
		init = true;
		float t = 0;
		while (t < 1) {
			source.volume = Mathf.Lerp (0, Registry.Instance.musicVol, t);
			yield return null;
			// Halving deltaTime makes the fade last about two seconds of scaled time; at timeScale
			// 0 it stalls.
			t += Time.deltaTime/2;
		}
		fading = false;
	}

	void LateUpdate() {
		if (music) {
			if (init && !fading) {
				source.volume = Registry.Instance.musicVol;
			}
		} else if (fx) {
			if (init) {
				if (!fading) {
					source.volume = Registry.Instance.FXVol;
				}
			} else {
				source.volume = Registry.Instance.FXVol;	
			}
		}
	}

	void OnPauseGame() {
		if (!paused) {
			paused = true;
			if (fx) {
				source.Pause();
			}
		}
	}

	void OnResumeGame() {
		if (paused) {
			paused = false;
			if (fx) {
				source.UnPause();
			}
		}
	}
}

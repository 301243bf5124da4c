/*
 * Central audio holder reached through the static Instance. Awake copies the saved volumes into
 * Registry.Instance, so Registry's Awake must have run first. PlayAudio restarts a source from the
 * beginning, and StopMusic fades a playing source out before stopping it. "PlayerFinishedLevel"
 * fades out the theme.
 */
using UnityEngine;
using System.Collections;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class Sounds : MonoBehaviour {
	public static Sounds Instance;

	public AudioSource bgMusic;
	public AudioSource menuMusic;
	public AudioSource theme;

	public AudioSource bark1;
	public AudioSource bark2;
	public AudioSource bark3;
	public AudioSource click;
	public AudioSource cluck1;
	public AudioSource cluck2;
	public AudioSource cluck3;
	public AudioSource cluck4;
	public AudioSource cry;
	public AudioSource dig;
	public AudioSource firecracker;
	public AudioSource flap;
	public AudioSource growl;
	public AudioSource grunt;
	public AudioSource hit;
	public AudioSource hit2;
	public AudioSource itemPick;

	void Awake() {
		if(PlayerPrefs.HasKey("MusicVolume")) {
			// Without a saved key, Registry keeps its defaults, such as FXVol at 0.55.
			Registry.Instance.musicVol = PlayerPrefs.GetFloat ("MusicVolume", 0);
		}
		if(PlayerPrefs.HasKey("FXVolume")) {
			Registry.Instance.FXVol = PlayerPrefs.GetFloat ("FXVolume", 0);
		}
		Instance = this;
	}

	void Start() {
		Messenger.AddListener("PlayerFinishedLevel", FadeOutMusic);
	}

	public void PlayAudio(AudioSource clip) {
		if(clip) {
			if(clip.isPlaying) {
				// Stopping first makes a repeat call restart the clip from its beginning rather
				// than be ignored.
				clip.Stop();	
			}
			clip.Play();
		}
	}

	public void PlayMusic(AudioSource clip) {
			PlayAudio(clip);
	}


	
	public void StopMusic(AudioSource clip) {
		if (clip.isPlaying) {
			StartCoroutine (FadeVolume (clip));
		}
	}

	/// <summary>
	/// Fades from the current volume to 0 over 0.75 seconds of scaled time, then stops; the
	/// source's volume is left near 0 afterwards.
	/// </summary>
	IEnumerator FadeVolume(AudioSource clip) {
		float vol = clip.volume;
		float t = 0;
		while (t < 1) {
			clip.volume = Mathf.Lerp (vol, 0, t);
			yield return null;
			t += Time.deltaTime/0.75f;
		}
		clip.Stop();
	}

	public bool isPlaying(AudioSource clip) {
		return clip.isPlaying;	
	}

		void LateUpdate() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape stops every coroutine on this component, including any running fade, which
			// leaves that source at a partial volume.
			StopAllCoroutines ();
		}
	}

	void FadeOutMusic() {
		StopMusic (theme);
	}
}

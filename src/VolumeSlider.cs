/*
 * Drives the volume settings screen. Two scrollbars and two mute buttons write music and effects
 * volume into Registry.Instance, and Back saves both to stored preferences. Awake loads saved
 * values into the registry and scrollbars. OnEnable and OnDisable pair the UI subscriptions.
 * LateUpdate copies the registry onto the scrollbars every frame, so changes made elsewhere show
 * up. A Setup message relabels the captions for the current language.
 */
using UnityEngine;

public class VolumeSlider : MonoBehaviour {

    public tk2dUIScrollbar musicScroll;
    public tk2dUIItem btMusicMute;

    public tk2dUIScrollbar FXScroll;
    public tk2dUIItem btFXMute;

    public tk2dUIItem btBack;
    public tk2dTextMesh btResetTextMesh;

    public tk2dTextMesh titleText;

    private tk2dTextMesh btBackTextMesh;

    private tk2dTextMesh musicTextMesh;
    private tk2dTextMesh FXTextMesh;

    // Use this for initialization
    void Awake () {
        // Without a saved key, the registry keeps the volume it already holds.
        if (PreviewLabs.PlayerPrefs.HasKey("MusicVolume")) {
            Registry.Instance.musicVol = PreviewLabs.PlayerPrefs.GetFloat("MusicVolume", 0f);
        }

        if (PreviewLabs.PlayerPrefs.HasKey("FXVolume")) {
            Registry.Instance.FXVol = PreviewLabs.PlayerPrefs.GetFloat("FXVolume", 0f);
        }


        // Setup writes to these three text meshes, each the first one found under its control.
        btBackTextMesh = btBack.GetComponentInChildren<tk2dTextMesh>();
        musicTextMesh = musicScroll.GetComponentInChildren<tk2dTextMesh>();
        FXTextMesh = FXScroll.GetComponentInChildren<tk2dTextMesh>();
        musicScroll.Value = Registry.Instance.musicVol;
        FXScroll.Value = Registry.Instance.FXVol;
    }

    void Start() {
        // Subscribed in Start, so a Setup message sent before then is missed.
        Messenger.AddListener("Setup", Setup);
    }

    void Setup() {

        if (Registry.language == "Swahili") {
            btBackTextMesh.text = "RUDI";
            musicTextMesh.text = "Sauti Ya Mziki";
            FXTextMesh.text = "Sauti Ya Mazingira";

            // The reset button's text is optional and skipped when unassigned.
            if (btResetTextMesh) {
                btResetTextMesh.text = "ANZA UPYA";
            }
        } else if (Registry.language == "English") {
            btBackTextMesh.text = "BACK";
            musicTextMesh.text = "Music Volume";
            FXTextMesh.text = "FX Volume";

            if (btResetTextMesh) {
                btResetTextMesh.text = "RESET GAME";
            }
        } else if (Registry.language == "French") {
            btBackTextMesh.text = "RETOUR";
            musicTextMesh.text = "Musique Volume";
            FXTextMesh.text = "FX Volume";

            if (btResetTextMesh) {
                btResetTextMesh.text = "RAZ JEU";
            }
        }
    }

    void OnEnable() {
        btBack.OnDown += SaveVolume;
        musicScroll.OnScroll += UpdateMusic;
        FXScroll.OnScroll += UpdateFX;
        btFXMute.OnUp += MuteFX;
        btMusicMute.OnUp += MuteMusic;
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable, so a re-enabled screen does not call them
    /// twice.
    /// </summary>
    void OnDisable() {
        btBack.OnDown -= SaveVolume;
        musicScroll.OnScroll -= UpdateMusic;
        FXScroll.OnScroll -= UpdateFX;
        btFXMute.OnUp -= MuteFX;
        btMusicMute.OnUp -= MuteMusic;
    }

    void UpdateMusic(tk2dUIScrollbar obj) {
        Registry.Instance.musicVol = obj.Value;
    }

    void UpdateFX(tk2dUIScrollbar obj) {
        Registry.Instance.FXVol = obj.Value;
    }
	
	// Update is called once per frame
	void LateUpdate () {
        
        // LateUpdate runs after every Update, so the bars show the registry value even when a mute
        // or another script changed it this frame.
        musicScroll.Value = Registry.Instance.musicVol;
        FXScroll.Value = Registry.Instance.FXVol;
	}
    
    private void MuteFX() {
        // Setting both the bar and the registry keeps them equal before the next LateUpdate copy.
        FXScroll.Value = 0f;
        Registry.Instance.FXVol = 0f;
    }
    
    private void MuteMusic() {
        musicScroll.Value = 0f;
        Registry.Instance.musicVol = 0f;
    }
    
    private void SaveVolume() {
        PreviewLabs.PlayerPrefs.SetFloat( "MusicVolume", Registry.Instance.musicVol);
        PreviewLabs.PlayerPrefs.SetFloat( "FXVolume", Registry.Instance.FXVol);
        PreviewLabs.PlayerPrefs.Flush();
    }
}

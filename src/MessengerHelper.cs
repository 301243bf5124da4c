/*
 * Keeps this object alive across scene loads and clears Messenger after each level load.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour {
    void Awake () {
        DontDestroyOnLoad(gameObject);
	}
	
    public void OnLevelWasLoaded (int unused) {
        Messenger.Cleanup();
    }
}

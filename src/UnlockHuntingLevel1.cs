/*
 * Stores an unlock flag under levelUnlocked plus "Unlocked", and the current scene name, when a
 * living player reaches this LevelEnd trigger with at least one egg.
 */
using UnityEngine;

public class UnlockHuntingLevel1 : MonoBehaviour {
    
    public Player kade;
    
    public string levelUnlocked;

    void OnTriggerEnter(Collider col) {
        if (CompareTag("LevelEnd") && col.CompareTag("Player") && kade.health > 0f && levelUnlocked != string.Empty && Registry.Instance.eggs > 0) {
            PreviewLabs.PlayerPrefs.SetBool(levelUnlocked+"Unlocked", true);
            PreviewLabs.PlayerPrefs.SetString("LastCompletedLevel", Application.loadedLevelName);
        }
    }
}

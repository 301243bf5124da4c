/*
 * When the player enters this LevelEnd-tagged trigger, sets the Village1 unlock flag and clears
 * the first-game flag.
 */
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class UnlockVillage1 : MonoBehaviour {
    
    void OnTriggerEnter(Collider other) {
        if (CompareTag("LevelEnd") && other.CompareTag("Player") ) {
            PlayerPrefs.SetBool("Village1Unlocked", true);
            PlayerPrefs.SetBool("IsFirstGame", false);
        }
    }
}

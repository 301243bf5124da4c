/*
 * Acts as a one-shot trigger: when a Player-tagged collider enters while active, it freezes the
 * player and, 0.05 seconds later, restores movement, broadcasts "GameInit" and hides itself.
 */
using UnityEngine;

public class Spawn : MonoBehaviour {

    private Player player;
    public bool _active = true;

	// Use this for initialization
	void Awake () {
        // Expects a scene object named "kade" that carries a Player component.
        player = GameObject.Find("kade").GetComponent<Player>();
	}

    private void Start() {
        Messenger.AddListener("GameInit", GameStart);
    }

    private void GameStart() {
    }


    private void OnTriggerEnter2D(Collider2D hit) {
        if (_active && hit.CompareTag("Player")) {
            player.canMove = false;
            // The player stays frozen during this short delay, before CallInit runs.
            Invoke("CallInit", 0.05f);

        }
    }


    public void Deactivate() {
        this.gameObject.SetActive(false);
        _active = false;
    }


    void CallInit() {
        player.canMove = true;
        Messenger.Broadcast("GameInit");
        this.gameObject.SetActive(false);
    }
}

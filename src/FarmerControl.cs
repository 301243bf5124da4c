/*
 * On the "TimeUp" message, when _active, starts a chase by the farmer or the dog with equal odds.
 * Alert escalates the farmer's lines by how many alerts have come, and each line hides 3 s later.
 */
using UnityEngine;

public class FarmerControl : MonoBehaviour {
    public Farmer farmer;
    public Dog dog;
    public TextHolder textHolder;

    [SerializeField]
    private bool _active = false;

    private Transform dogTransform;
    private Transform farmerTransform;

    private int alertCount = 0;

	// Use this for initialization
	void Start () {
        Messenger.AddListener("TimeUp", TimeUp);
	}

    void TimeUp() {
        if (_active) {
            StartChasing();
        }
    }

    void StartChasing() {
        if (Random.value < 0.5f) {
            farmer.Run();
        } else {
            dog.Run();
        }
    }

    public void Alert() {
        alertCount++;
        if (alertCount == 2) {
            textHolder.Display("HEY! Who's that on my farm?", "farmer", false);
            // The value is over 0.6 with odds 0.39/0.89, about 44%. A fourth or later alert falls
            // to the default line.
            if (Random.Range(0.1f, 0.99f) > 0.6f) {
                Invoke("StartChasing", Random.Range(0.5f, 8f));
            }
        } else if ( alertCount == 3) {
            textHolder.Display("You! Get off my farm!!!", "farmer", false);
            Invoke("StartChasing", Random.Range(0.5f, 2f));
        } else {
            textHolder.Display("What's that noise?", "farmer", false);
        }
        textHolder.Invoke("Hide", 3f);
    }
}

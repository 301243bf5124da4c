/*
 * Disables this object's 2D box collider once a "PlayerDead" message arrives through the listener
 * registered in Start.
 */
using UnityEngine;

public class Deactivator : MonoBehaviour
{
    BoxCollider2D collider;

	// Use this for initialization
	void Start ()
    {
        collider = GetComponent<BoxCollider2D>();

        Messenger.AddListener("PlayerDead", Deactivate);
    }

    void Deactivate()
    {
        collider.enabled = false;
    }
}

/*
 * Broadcasts CollectedEgg whenever a collider tagged Egg enters this object's 2D trigger.
 */
using UnityEngine;

public class CollectEgg : MonoBehaviour
{

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Egg"))
        {
            Messenger.Broadcast("CollectedEgg");
        }
    }
}

/*
 * Hides its game object when StartRiding is broadcast at the start of the credits ride.
 */
using UnityEngine;

public class OnRide : MonoBehaviour 
{
	// Use this for initialization
	void Start() 
	{
		Messenger.AddListener("StartRiding", StartRiding);
	}

	void StartRiding()
	{
		gameObject.SetActive(false);
	}
}

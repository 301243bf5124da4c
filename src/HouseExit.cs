/*
 * Calls Exit on the parent's FarmerHouse when the player enters this trigger.
 */
using UnityEngine;

public class HouseExit : MonoBehaviour {

	FarmerHouse house;

	void Awake () {
		house = transform.parent.GetComponent<FarmerHouse>();
	}

	void OnTriggerEnter(Collider hit){
		if(hit.tag == "Player"){
			house.Exit();
		}
	}
}

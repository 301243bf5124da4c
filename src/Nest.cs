/*
 * Sets the egg count when the nest wakes, and turns off its trigger the first time the player
 * enters.
 */
using UnityEngine;

public class Nest : MonoBehaviour {
	private BoxCollider collider;
	[HideInInspector]
	public int eggs;
	public int range = 1;
	public bool henNest;
	
	void Awake(){
		collider = GetComponent<BoxCollider>();
		
		if (henNest){
			eggs = 4;
		}
		else{
			// The integer Random.Range excludes the upper bound, so a range of 4 gives 1 to 3
			// eggs.
			eggs = Random.Range(1,range);
		}
	}
	
	void OnTriggerEnter(Collider other){
		if (other.CompareTag("Player") && collider.enabled){
			collider.enabled = false;
		}
	}
}

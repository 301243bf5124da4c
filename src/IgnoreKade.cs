/*
 * Stops physics collisions between this object's 2D collider and the box collider on the object
 * named kade.
 */
using UnityEngine;

public class IgnoreKade : MonoBehaviour {

	BoxCollider2D kadeCollider;

	Collider2D thisCollider;
	
	void Awake() {
		kadeCollider = GameObject.Find("kade").GetComponent<BoxCollider2D>();
		thisCollider = GetComponent<Collider2D>();
	}

	void Start(){
		Physics2D.IgnoreCollision(kadeCollider, thisCollider);
	}
}

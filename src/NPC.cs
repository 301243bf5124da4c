/*
 * Turns this object each frame to face along the z axis toward the player's x position.
 */
using UnityEngine;

public class NPC : MonoBehaviour {
	private Transform target;
	private Vector3 dir;
	
	void Awake(){
		target = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	void Start(){
	}
	
	void Update(){
		// Only z is set, so normalizing leaves it at +1 or -1.
		dir.Set(0f,0f,target.transform.position.x - transform.position.x);
		dir.Normalize();
		
		transform.rotation = Quaternion.LookRotation(dir);
	}
}

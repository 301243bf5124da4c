/*
 * Makes each child collider a trigger tagged OneWayPlatform and indexes the children by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class OneWayPlatform : MonoBehaviour {
	private Dictionary<string,Transform> chunks;
	
	void Start(){
		chunks = new Dictionary<string, Transform>(transform.childCount);
		
		int i;
		for (i = 0; i < transform.childCount; i++){
			Transform c = transform.GetChild(i);
			c.GetComponent<Collider>().isTrigger = true;
			c.tag = "OneWayPlatform";
			// Dictionary.Add throws if two children share a name.
			chunks.Add(c.name,c);
		}
	}
}

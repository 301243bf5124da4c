/*
 * On start, makes the MeshCollider of each direct child convex; every child needs a MeshCollider.
 */
using UnityEngine;

public class SetConvexCollider : MonoBehaviour {

	// Use this for initialization
	void Start () {
		for(int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).GetComponent<MeshCollider>().convex = true;
		}
	}
}

/*
 * Copies the tk2dCamera object's world position onto this object every frame, so anything parented
 * here follows the camera.
 */
using UnityEngine;

public class UICamera : MonoBehaviour {
    
    new private Transform transform;
    
    private Transform camTransform;
    
    void Awake() {
        transform = GetComponent<Transform>();
        camTransform = GameObject.Find("tk2dCamera").transform;
    }
    
	void Update () {
        transform.position = camTransform.position;
	}
}

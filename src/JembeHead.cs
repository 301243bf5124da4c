/*
 * When this trigger touches the ground layer and the point half the collider's height below it
 * lies on the tile map, it spawns a hole at that point and reports the x position to the dig
 * markers.
 */
using UnityEngine;

public class JembeHead : MonoBehaviour {

	Transform transform;

	public DigMarkers markers;

	tk2dTileMap map;
	int groundLayer;

	public GameObject hole;

	float colliderHeight;


	void Awake () {
		transform = GetComponent<Transform>();
		map = GameObject.Find("TileMap").GetComponent<tk2dTileMap>();

		groundLayer = LayerMask.NameToLayer("Ground");


		colliderHeight = GetComponent<Collider>().bounds.extents.y;
	}

	void OnTriggerEnter(Collider col){
		Vector3 position = transform.position;

		int tileX, tileY;
		if(col.gameObject.layer == groundLayer && map.GetTileAtPosition(transform.position - new Vector3(0, colliderHeight),out tileX,out tileY)){

			Instantiate(hole, position - new Vector3(0, colliderHeight), Quaternion.identity);

			markers.OnDig(position.x);

		}
	}

}

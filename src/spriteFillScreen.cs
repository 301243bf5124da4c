/*
 * Resizes the attached sliced sprite at start: width from the registry, height doubled.
 */
using UnityEngine;

public class spriteFillScreen : MonoBehaviour {
	tk2dSlicedSprite sprite;

	// Use this for initialization
	void Awake () {
		sprite = GetComponent<tk2dSlicedSprite> ();
	}
	void Start () {
		// Height doubles its current value, so 3 becomes 6.
		sprite .dimensions = new Vector2(Registry.Instance.screenCoverWidth,sprite.dimensions.y*2);
	}
}

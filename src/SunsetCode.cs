using UnityEngine;

/// <summary>
/// Tints every child sprite to the current sky colour each frame; Sunset.Instance must exist by
/// Start.
/// </summary>
public class SunsetCode : MonoBehaviour {

	tk2dSprite[] sprites;

	void Awake () {
		sprites = GetComponentsInChildren<tk2dSprite> ();
	}

	// Use this for initialization
	void Start () {
		for(int i = 0; i < sprites.Length; ++i)
			sprites[i].color = Sunset.Instance.color1;
	}
	
	// Update is called once per frame
	void Update () {
		for(int i = 0; i < sprites.Length; ++i)
			sprites[i].color = Sunset.Instance.sunsetColor;
	}
}

/*
 * Places two walls at the horizontal edges of the view, one unit per 20 pixels. With a 1280-wide
 * target, screenUnits.x is -64, so the walls sit at local x of 32 and -32.
 */
using UnityEngine;

public class Resizer : MonoBehaviour 
{
	public Transform[] walls;
	private Vector2 screenUnits;

	void Awake()
	{
		screenUnits = new Vector2(-(tk2dCamera.Instance.TargetResolution.x / 20f),
		                          -(tk2dCamera.Instance.TargetResolution.y / 20f));
	}

	// Use this for initialization
	void Start () 
	{
		float value = screenUnits.x / 2;
		walls[0].localPosition = new Vector3(-value, walls[0].localPosition.y, 0);
		walls[1].localPosition = new Vector3(value, walls[1].localPosition.y, 0);
	}
}

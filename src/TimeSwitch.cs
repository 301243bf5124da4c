/*
 * Switches the scene between two colour schemes on each Setup broadcast. The camera background
 * changes at once, while all child sprites fade toward the same colour, closing 2 percent of the
 * remaining gap each frame. Because top starts false, the first Setup selects color1.
 */
using UnityEngine;

public class TimeSwitch : MonoBehaviour 
{
	public Color color1, color2;
	Color targetColor;
	tk2dSprite[] sprites;
	bool top;
	Camera mainCamera;

	void Awake()
	{
		sprites = GetComponentsInChildren<tk2dSprite>();
	}

	// Use this for initialization
	void Start () 
	{
		targetColor = new Color(1, 1, 1, 0.5f);
		mainCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		
		for(int i = 0; i < sprites.Length; i++)
		{
			sprites[i].color = Color.white;
		}
		Messenger.AddListener("Setup", Setup);
	}
	
	// Update is called once per frame
	void Update ()
	{
		targetColor = Color.Lerp(targetColor, top ? color1 : color2, 0.02f);
		for(int i = 0; i < sprites.Length; i++)
		{
			sprites[i].color = targetColor;
		}

	}

	void Setup()
	{
		top = !top;
		mainCamera.backgroundColor = top ? color1: color2;
	}
}

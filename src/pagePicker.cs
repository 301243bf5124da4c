using UnityEngine;

public class pagePicker : MonoBehaviour 
{
	public GameObject page;
	MainMenu mainMenu;
	tk2dUIItem button;
	
	void Awake()
	{
		button = GetComponent<tk2dUIItem>();
		// Requires MainMenu on the main camera.
		mainMenu = Camera.main.GetComponent<MainMenu>();
	}
	
	void Start()
	{
		// Enables the button when Init is broadcast, or at once when MainMenu.init is already set.
		Messenger.AddListener("Init", Init);
		if (MainMenu.init)
		{
			Init();
		}
	}
	
	void Init()
	{
		button.enabled = true;
	}

	void OnEnable () 
	{
		button.OnUp += gotoPage;
	}

	void OnDisable () 
	{
		button.OnUp -= gotoPage;
	}

	void gotoPage()
	{
		mainMenu.ShowWindow(page);
	}
}

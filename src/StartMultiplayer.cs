/*
 * Starts a networked session from a button: with hostGame set it starts a host, and otherwise a
 * client that joins localhost. The handler removes itself on the first press, so each enable
 * starts at most one session.
 */
using UnityEngine;
using UnityEngine.Networking;

public class StartMultiplayer : MonoBehaviour 
{
	public bool hostGame;
	tk2dUIItem button;

	void Awake()
	{
		button = GetComponent<tk2dUIItem>();
	}

	void OnEnable()
	{
		button.OnDown += StartGame;
	}

	void OnDisable()
	{
		button.OnDown -= StartGame;
	}

	void StartGame()
	{
		button.OnDown -= StartGame;
		
		if (hostGame)
		{
			StartLocalGame();
		}
		else
		{
			JoinLocalGame();
		}
	}
	
	void StartLocalGame()
	{
		NetworkManager.singleton.StartHost();
	}
	
	void JoinLocalGame()
	{
		NetworkManager.singleton.networkAddress = "localhost";
		NetworkManager.singleton.StartClient();
	}}

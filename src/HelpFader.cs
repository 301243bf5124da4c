/*
 * Hides its own game object ten seconds after Start runs.
 */
using UnityEngine;

public class HelpFader : MonoBehaviour 
{
	void Start () 
	{
		Invoke("Deactivate", 10);
	}
	
	void Deactivate()
	{
		gameObject.SetActive(false);
	}
}

/*
 * When the Player enters this trigger, the bike goes back to the Default sorting layer and every
 * listed detector object is activated.
 */
using UnityEngine;

public class SetDefaultLayer : MonoBehaviour 
{
	public KadeBike kadeBike;
	public GameObject[] detectors;

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			kadeBike.SetDefaultLayer();
			for(int i = 0; i < detectors.Length; i++)
			{
				detectors[i].SetActive(true);
			}
		}
	}
}

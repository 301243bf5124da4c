/*
 * Places a marker sprite every 5 units between two points and scores digs by how close each one
 * lands to a marker. OnDig scans all markers for the nearest one. If it is within 1 unit, that
 * marker turns green and counts as a good dig; otherwise the dig counts as a miss.
 */
using UnityEngine;
using System.Collections.Generic;

public class DigMarkers : MonoBehaviour 
{
	public Transform startPoint;
	public Transform endPoint;

	public tk2dSprite marker;

	tk2dSprite nearestMarker;

	[HideInInspector]
	public int missedDigs;
	[HideInInspector]
	public int goodDigs;

	[HideInInspector]
	public float noOfMarkers;

	float length;

	float nearestDist;
	
	Dictionary<tk2dSprite,float> positions;

	void Awake()
	{
		nearestDist = float.PositiveInfinity;

		length = endPoint.position.x - startPoint.position.x;

		noOfMarkers = length/5f;

		positions = new Dictionary<tk2dSprite, float>();

		// For a 23-unit span, noOfMarkers is 4.6, so i runs from 1 to 4 and markers are placed at
		// x offsets 5, 10, 15 and 20.
		for(int i = 1; i < noOfMarkers; i++)
		{
			tk2dSprite newMarker = Instantiate(marker, startPoint.position + new Vector3(i*5, 2), Quaternion.identity) as tk2dSprite;
			newMarker.name = "marker" + i;
			newMarker.transform.parent = transform;
			positions.Add(newMarker, newMarker.transform.position.x);
		}
	}

	public void OnDig(float posX)
	{
		foreach(KeyValuePair<tk2dSprite,float> entry in positions)
		{
			float diff = Mathf.Abs(entry.Value - posX);
			if(diff < nearestDist)
			{
				nearestDist = diff;
				nearestMarker = entry.Key;
			}
		}

		if(nearestDist < 1f)
		{
			nearestMarker.color = Color.green;
			goodDigs++;
		}
		else
		{
			missedDigs++;
		}
		
		// Resetting the distance lets the next OnDig search start fresh instead of comparing
		// against this dig's result.
		nearestDist = float.PositiveInfinity;
	}
}

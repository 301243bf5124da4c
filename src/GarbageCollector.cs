/*
 * Forces a full garbage collection every frameFreq frames, every 60 by default.
 */
using System;
using UnityEngine;

public class GarbageCollector : MonoBehaviour
{
	public int frameFreq = 60;

	void Update()
	{
		if (Time.frameCount % this.frameFreq == 0)
		{
			GC.Collect();
		}
	}
}

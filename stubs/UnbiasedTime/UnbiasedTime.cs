// Stand-in for the Unbiased Time asset (not Unbiased Time): a self-creating singleton whose Now() is the device clock.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
	static UnbiasedTime instance;

	public static UnbiasedTime Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject g = new GameObject("UnbiasedTimeSingleton");
				instance = g.AddComponent<UnbiasedTime>();
				DontDestroyOnLoad(g);
			}
			return instance;
		}
	}

	public DateTime Now()
	{
		return DateTime.Now;
	}
}

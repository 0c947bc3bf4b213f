// Stand-in for the Unity Ads video plug-in: ready after Init; Show reports the video watched.
using System;
using UnityEngine;

public static class UnityAds
{
	static bool ready;

	public static void Init(string gameId)
	{
		ready = true;
		Player.Print("[ad] video ads init " + gameId);
	}

	public static bool IsReady() => ready;

	public static void Show(Action<bool> callback)
	{
		Player.Print("[ad] video ad watched");
		callback(true);
	}
}

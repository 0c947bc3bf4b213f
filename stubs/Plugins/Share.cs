// Stand-in for the LINE/Twitter share plug-in: prints the post.
using System;
using UnityEngine;

public static class Share
{
	public static void Line(string text) => Player.Print("[share] LINE: " + text);

	public static void Twitter(string text, Action<bool> callback)
	{
		Player.Print("[share] Twitter: " + text);
		callback?.Invoke(true);
	}

	public static void TwitterWithImage(string text, string imagePath, Action<bool> callback = null)
	{
		Player.Print("[share] Twitter: " + text + " image=" + (imagePath ?? "none"));
	}
}

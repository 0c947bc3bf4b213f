// Stand-in for the local notification plug-in: keeps and prints the registered notifications.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Notification
{
	static readonly List<(int id, double sec, string message)> kept = new List<(int id, double sec, string message)>();

	public static IReadOnlyList<(int id, double sec, string message)> Registered => kept;

	public static void ResetAllLocalNotifications()
	{
		kept.Clear();
		Player.Print("[notify] reset");
	}

	public static void RegisterLocalNotification(int id, double sec, string message)
	{
		kept.Add((id, sec, message));
		Player.Print("[notify] #" + id + " in " + sec.ToString(CultureInfo.InvariantCulture) + "s: " + message);
	}
}

using UnityEngine;
using System;

/// <summary>
/// Dates saved in PlayerPrefs, for what goes on while the app is closed.
/// </summary>
public class TimeManager
{
	// With no date saved yet, now is saved and 0 is returned.
	public static double getPassedSecFromLastSaveDate(string key)
	{
		if(!PlayerPrefs.HasKey(key))
		{
			updateLastSaveDate(key);
			return 0;
		}

		DateTime lastDate = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key)));
		return (DateTime.Now - lastDate).TotalSeconds;
	}

	public static void updateLastSaveDate(string key)
	{
		PlayerPrefs.SetString(key, DateTime.Now.ToBinary().ToString());
		PlayerPrefs.Save();
	}
}

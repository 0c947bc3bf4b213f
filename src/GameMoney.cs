using UnityEngine;

/// <summary>
/// The player's coins, kept in PlayerPrefs as text because the amount goes past int.
/// </summary>
public class GameMoney
{
	static string moneySaveKey = "gameMoney";

	public static decimal Get()
	{
		return decimal.Parse(PlayerPrefs.GetString(moneySaveKey, "0"), System.Globalization.CultureInfo.InvariantCulture);
	}

	public static void Set(decimal money)
	{
		PlayerPrefs.SetString(moneySaveKey, money.ToString(System.Globalization.CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}

	public static void Add(decimal money)
	{
		Set(Get() + money);
	}

	public static void Use(decimal money)
	{
		Set(Get() - money);
	}
}

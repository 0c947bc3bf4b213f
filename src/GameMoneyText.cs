using UnityEngine;

/// <summary>
/// The money Text: counts to GameMoney whenever it changes, through the NumTextUpdater beside it.
/// </summary>
public class GameMoneyText : MonoBehaviour {

	public float duration = 0.3f;

	decimal lastMoney;
	NumTextUpdater numTextUpdater;

	void Start()
	{
		numTextUpdater = GetComponent<NumTextUpdater>();
		lastMoney = GameMoney.Get();
		numTextUpdater.UpdateNum(lastMoney, 0);
	}

	void Update()
	{
		decimal money = GameMoney.Get();
		if(money != lastMoney)
		{
			lastMoney = money;
			numTextUpdater.UpdateNum(money, duration);
		}
	}

	public void SetDuration(float seconds)
	{
		duration = seconds;
	}
}

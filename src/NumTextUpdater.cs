using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts its Text to a number over a duration.
/// </summary>
public class NumTextUpdater : MonoBehaviour {

	Text text;
	decimal fromNum;
	decimal currentNum;
	decimal toNum;
	float duration;
	float timer;
	bool isCounting;

	void Awake()
	{
		text = GetComponent<Text>();
	}

	public void UpdateNum(decimal num, float setDuration)
	{
		fromNum = currentNum;
		toNum = num;
		duration = setDuration;
		timer = 0;
		isCounting = true;
	}

	void Update()
	{
		if(!isCounting)
		{
			return;
		}

		timer += Time.deltaTime;
		float rate = duration > 0 ? Mathf.Clamp01(timer / duration) : 1f;
		// Whole steps while counting; the target may keep its decimals.
		currentNum = rate >= 1f ? toNum : fromNum + decimal.Truncate((toNum - fromNum) * (decimal)rate);
		isCounting = rate < 1f;
		text.text = NumStringConverter.NumConvertToDispString(currentNum);
	}
}

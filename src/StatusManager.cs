/*
 * Stores per-status upgrade levels in PlayerPrefs, under "statusLvSaveKey_" followed by the id.
 * Per-level costs and parameters come from newline-separated text in inspector-edited StatusMaster
 * entries. Awake parses that text into decimal lists and raises any stored level below 1 to 1, so
 * lookups can index by level minus one. Level n's parameter is lvParamList[n-1], and the cost to
 * leave level n is requireLvUpMoneyList[n-1], so the max level is the number of costs plus one.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StatusMaster
{
	public string id;

	/// <summary>
	/// Built by Awake from the text field and not serialized, so it stays null until Awake has run.
	/// </summary>
	[System.NonSerialized]
	public List<decimal> requireLvUpMoneyList;
	[Multiline]
	public string requireLvUpMoneyListText;

	[System.NonSerialized]
	public List<decimal> lvParamList;
	[Multiline]
	public string lvParamListText;
	
	public string lvParamUnitName;
}

public class StatusData
{
	public string id;
	public int currentLv;
	public decimal requireMoneyForNextLv;
	public decimal lvParam;
	public decimal lvParamForNextLv;
	public string lvParamUnitName;
	/// <summary>
	/// True while the current level is below GetStatusMaxLv.
	/// </summary>
	public bool isNextLvAvailable; //次のレベルが利用可能か
}

public class StatusManager : MonoBehaviour 
{
	public List<StatusMaster> statusMasterList = new List<StatusMaster>();

	string statusLvSaveKey = "statusLvSaveKey";

	void Awake()
	{
		
		foreach(StatusMaster status in statusMasterList)
		{
			status.requireLvUpMoneyList = GetSplitNumListFromString(status.requireLvUpMoneyListText);
			status.lvParamList = GetSplitNumListFromString(status.lvParamListText);
		}

		//Lvの初期化
		foreach(StatusMaster status in statusMasterList)
		{
			if(GetStatusLv(status.id) < 1)
			{
				SetStatusLv(status.id, 1);
			}
		}
	}

	public List<StatusData> GetStatusDataList()
	{
		List<StatusData> dataList = new List<StatusData>();

		foreach(StatusMaster status in statusMasterList)
		{
			StatusData data = GetStatusData(status.id);
			dataList.Add(data);
		}

		return dataList;

	}


	public StatusData GetStatusData(string id)
	{
		StatusMaster master = GetStatusMasterData(id);

		StatusData data = new StatusData();
		data.id = id;
		data.currentLv = GetStatusLv(data.id);
		data.requireMoneyForNextLv = GetRequireMoneyForNextLv(data.id);
		data.lvParam = GetLvParam(data.id);
		data.lvParamForNextLv = GetLvParamForNextLv(data.id);
		data.lvParamUnitName = master.lvParamUnitName;
		data.isNextLvAvailable = GetStatusMaxLv(id) > data.currentLv;

		return data;
	}

	public void SetStatusLv(string id, int num)
	{
		PlayerPrefs.SetInt(GetStatusLvSaveKey(id), num);
		PlayerPrefs.Save();
	}

	public void AddStatusLv(string id, int addNum)
	{
		int lv = GetStatusLv(id) + addNum;

		// Clamped to the max level; for example, level 4 plus 3 with five costs (max 6) stores 6.
		lv = Mathf.Min(lv, GetStatusMaxLv(id));
		
		PlayerPrefs.SetInt(GetStatusLvSaveKey(id), lv);
		PlayerPrefs.Save();
	}

	public int GetStatusLv(string id)
	{
		return PlayerPrefs.GetInt(GetStatusLvSaveKey(id), 0);
	}

	public int GetStatusMaxLv(string id)
	{
		StatusMaster master = GetStatusMasterData(id);
		return master.requireLvUpMoneyList.Count + 1;
	}

	public bool IsStatusMaxLv(string id)
	{
		return GetStatusLv(id) >= GetStatusMaxLv(id);
	}


	public decimal GetRequireMoneyForNextLv(string id)
	{
		StatusMaster master = GetStatusMasterData(id);
		int currentLv = GetStatusLv(id);

		// At or above the max level there is no further cost, so 0 is returned.
		if(currentLv >= GetStatusMaxLv(id))
		{
			return 0;
		}

		int index = currentLv - 1;

		return master.requireLvUpMoneyList[index];
	}


	public decimal GetLvParam(string id)
	{
		StatusMaster master = GetStatusMasterData(id);
		int currentLv = GetStatusLv(id);
		int index = currentLv - 1;


		return master.lvParamList[index];
	}

	public decimal GetLvParamForNextLv(string id)
	{
		StatusMaster master = GetStatusMasterData(id);
		int currentLv = GetStatusLv(id);
		// The next level's parameter sits at the current level's index. Once that index passes the
		// end of the list, 0 is returned.
		int index =  currentLv; //inedxを次のLVにする場合


		if(master.lvParamList.Count <= index)
		{
			return 0;
		}

		return master.lvParamList[index];
	}


	public decimal GetLvParamForSpecifiedUpLv(string id, int uplvNum)
	{
		StatusMaster master = GetStatusMasterData(id);
		
		// Clamped to the max level; for example, level 2 raised by 10 with max 6 reads index 5.
		int lvWhenUp = Mathf.Min(GetStatusLv(id) + uplvNum, GetStatusMaxLv(id));
		int index =  lvWhenUp - 1;

		return master.lvParamList[index];
	}


	StatusMaster GetStatusMasterData(string id)
	{
		foreach(StatusMaster master in statusMasterList)
		{
			if(master.id == id)
			{
				return master;
			}
		}

		// An unknown id gets an empty master whose lists are null.
		return new StatusMaster();
	}

	string GetStatusLvSaveKey(string id)
	{
		return statusLvSaveKey + "_" + id;
	}

	private List<decimal> GetSplitNumListFromString(string text)
	{
		List<decimal> numList = new List<decimal>();

		// One number per line; blank lines, including a trailing newline, are skipped.
		string[] numArray = text.Split('\n');

		for(int i = 0; i < numArray.Length; i++)
		{
			if(numArray[i].Trim() == "")
			{
				continue;
			}
			// The parse allows surrounding whitespace, so a trailing carriage return on a line
			// still parses. It follows the current culture's number format.
			numList.Add(decimal.Parse(numArray[i]));
		}

		return numList;
	}

}

/*
 * Holds the player's saved profile as a string-to-string dictionary, loaded asynchronously through
 * PlayerPrefsExtend and written back only when SaveGameConfig is called. Each typed property
 * parses its entry on read and writes back as text. A missing entry is inserted with a default on
 * read: gold 0, level 1, best score 0, equipped skin 1, owned skins "1". Level and best score
 * change in response to dispatcher events registered in init, and gold changes through
 * onGoldChange.
 */
using System.Collections.Generic;
using UnityEngine;
using SolmeRix;
using System.Linq;
using System;

public class OS_User : SingleClass<OS_User>
{
	//键
	const string Key_Gold = "User_Gold";
	const string Key_Level = "User_Level";
	const string Key_MaxScore = "User_MaxScore";
	const string Key_EquipSkin = "User_EquipSkin";
	const string Key_Skins = "User_Skins";

	//缓存
	Dictionary<string, string> _UserDataDic;
	List<int> _skins;

	/// <summary>
	/// Starts as an empty dictionary, so the getters work before loading finishes.
	/// </summary>
	Dictionary<string, string> userDataDic
	{
		get
		{
			if (_UserDataDic == null)
			{
				_UserDataDic = new Dictionary<string, string>();
			}
			return _UserDataDic;
		}
		set
		{
			_UserDataDic = value;
		}
	}	

	public void init(Action loadDataCallBack)
	{
		SingleClass<EventDispatcher>.Manage.RemoveListener(EventKey.UpdateTheLevel, updateLevel);
		SingleClass<EventDispatcher>.Manage.RemoveListener<int>(EventKey.UpdateMaxScore, updateMaxScore);
		SingleClass<EventDispatcher>.Manage.AddListener(EventKey.UpdateTheLevel, updateLevel);
		SingleClass<EventDispatcher>.Manage.AddListener<int>(EventKey.UpdateMaxScore, updateMaxScore);
		
		//加载本地数据
		PlayerPrefsExtend.Manage.GetValue(delegate(Dictionary<string, string> dicParam)
		{
			// This replaces the whole dictionary, so any defaults inserted by reads before the
			// load are dropped; _skins, if it was already built, is not rebuilt.
			userDataDic = dicParam;

			if (loadDataCallBack != null)
			{
				loadDataCallBack();
			}
		});
	}

	/// <summary>
	/// 金币
	/// </summary>
	/// <value>The gold.</value>
	public int gold {
        get
        {
            if (!userDataDic.ContainsKey(Key_Gold))
            {
                userDataDic.Add(Key_Gold, "0");
            }
            // int.Parse throws if the stored text is not a whole number.
            return int.Parse(userDataDic[Key_Gold]);
        }
        private set
        {
            userDataDic[Key_Gold] = value.ToString();
        }
    }
	
	/// <summary>
	/// A negative difference spends coins; nothing here stops the total going below zero.
	/// </summary>
	public void onGoldChange(int difference)
	{
		gold += difference;
	}

	/// <summary>
	/// 等级
	/// </summary>
	/// <value>The level.</value>
	public int level
    {
        get
        {
            if (!userDataDic.ContainsKey(Key_Level))
            {
                userDataDic.Add(Key_Level, "1");
            }
            return int.Parse(userDataDic[Key_Level]);
        }
        private set
        {
            userDataDic[Key_Level] = value.ToString();
        }
    }

	private void updateLevel()
	{
		level ++;
	}

	/// <summary>
	/// 最高分
	/// </summary>
	/// <value>The max score.</value>
	public int maxScore
	{
		get
		{
			if (!userDataDic.ContainsKey(Key_MaxScore))
			{
				userDataDic.Add(Key_MaxScore, "0");
			}
			return int.Parse(userDataDic[Key_MaxScore]);
		}
		private set
		{
			userDataDic[Key_MaxScore] = value.ToString();
		}
	}

	/// <summary>
	/// Stores the value unconditionally; any check against the old best must be made by whoever
	/// dispatches UpdateMaxScore.
	/// </summary>
	private void updateMaxScore(int maxSore)
	{
		maxScore = maxSore;
	}

	/// <summary>
	/// 装备的皮肤
	/// </summary>
	/// <value>The equip skin.</value>
	public int equipSkin {
		get
		{
			if (!userDataDic.ContainsKey(Key_EquipSkin))
			{
				userDataDic.Add(Key_EquipSkin, "1");
			}
			return int.Parse(userDataDic[Key_EquipSkin]);
		}
		private set
		{
			userDataDic[Key_EquipSkin] = value.ToString();
		}
	}

	/// <summary>
	/// 更换皮肤
	/// </summary>
	/// <param name="tempId">皮肤id</param>
	private void switchTheSkin(int tempId)
	{
		equipSkin = tempId;
	}

	/// <summary>
	/// 拥有的皮肤
	/// </summary>
	/// <value>The skins.</value>
	public List<int> skins
	{
		get
		{
			if (_skins == null)
			{
				if (!userDataDic.ContainsKey(Key_Skins))
				{
					userDataDic.Add(Key_Skins, "1");
				}
				// Owned skins are stored as colon-separated ids, e.g. "1:3:5" becomes [1,3,5];
				// they are parsed once, and unlockTheSkin keeps the list and the string in step.
				_skins = userDataDic[Key_Skins].Split(':').ToList().ConvertAll(x => int.Parse(x));
			}
			return _skins;
		}
	}

	private void unlockTheSkin(int tempId)
	{
		if (!skins.Contains(tempId))
		{
			skins.Add(tempId);
			// Appends ":id" to the stored string, e.g. "1:3" with id 5 becomes "1:3:5".
			userDataDic[Key_Skins] = string.Format("{0:s}:{1:D}", userDataDic[Key_Skins], tempId);
		}
	}

	/// <summary>
	/// 保存数据
	/// </summary>
	public void SaveGameConfig()
	{
		PlayerPrefsExtend.Manage.Save(userDataDic);
	}
}

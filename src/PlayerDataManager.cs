/*
 * Keeps the player's owned roles, the role in use and the coins, loading them once in Init through
 * the base class Get and Save calls. It keeps the music, sound, feedback, first-enter,
 * anti-aliasing and per-role new-unlock flags in PlayerPrefs. Roles are stored as a JSON list of
 * ids. Role 1000 is granted on a first run and is the fallback when the saved role is not owned.
 * Coins go through a property that keeps the count beside a check value.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 用户信息管理
/// </summary>
class PlayerDataManager : SaveDataManager<PlayerDataManager>
{
	List<int> roleList = new List<int>();
	int SpecialKey = 23092309;
	int SpecialValue;
	int SepcialCoins;
	/// <summary>
	/// Stores the count beside its XOR with SpecialKey. A read whose pair no longer matches returns
	/// 0 and clears the count, and a set is skipped while the pair does not match. The first set,
	/// made while SpecialValue is still 0, fills the pair from the current count. For example, with
	/// the count at 0, setting 50 first makes SpecialValue equal SpecialKey ^ 0, finds a match, and
	/// then stores 50 with SpecialValue = SpecialKey ^ 50.
	/// </summary>
	int playerCoins
		{
			get
			{
				
				if((SpecialKey ^ SepcialCoins) != SpecialValue)
				{
					SepcialCoins = 0;
				}
				return SepcialCoins;
			}
			set
			{
				if (SpecialValue == 0)
				{
					SpecialValue =  SpecialKey ^ SepcialCoins;
				}
				if((SpecialKey ^ SepcialCoins) == SpecialValue)
				{
					SepcialCoins = value;
					SpecialValue =  SpecialKey ^ SepcialCoins;
				}
				
			}
		}
	int usingRoleId;
	bool musicOn;
	bool soundOn;
	bool feedback;
	bool firstEnter;
	int antiAliasing;
	bool newRole;

	protected override void Init ()
	{
		roleList.Clear();
		//加载角色列表
		string roleJson = Get("OwnedRoles");
		// AddRole also saves the list and reports achievements. It sets newRole, but newRole is
		// reset to false at the end of Init, so this first grant is not flagged as new.
		if(roleJson == string.Empty)//第一次玩
		{
			AddRole(1000);
		}
		else
		{
			roleList = JsonMapper.ToObject<List<int>>(roleJson) ;
		}

		//加载上次所使用的角色
		string curRole = Get("UsingRole");
		if (curRole == string.Empty)
		{
			SetUsingRoleId(1000);
		}
		else
		{
			if(FindRole(curRole.ToInt()))
			{
				usingRoleId = curRole.ToInt();
			}
			else
			{
				// A saved role that is not in the owned list falls back to 1000, and the fallback
				// is not saved.
				usingRoleId = 1000;
			}
		}

		//加载上次保持的金币持有数
		string coins = Get ("Coins");
		if (coins == string.Empty)
		{
			// Going through AddCoins runs the setter and SavePlayerCoins, which fills the check
			// pair and writes "0" so the key exists on the next run.
			AddCoins(0);
		}
		else
		{
			playerCoins = coins.ToInt();
		}

		musicOn = PlayerPrefs.GetInt("Music", 1) == 1;
		soundOn = PlayerPrefs.GetInt("Sound", 1) == 1;
		feedback = PlayerPrefs.GetInt("Feedback", 0) == 1;
		// firstEnter stays true until "FirstEnter" is saved as 1. SetFirstEnter stores the inverse
		// of its argument.
		firstEnter = PlayerPrefs.GetInt("FirstEnter", 0) == 0;
		antiAliasing = PlayerPrefs.GetInt("AntiAliasing", 2);
		newRole = false;
	}

#region 角色管理
	public int GetUsingRoleId()
	{
		return usingRoleId;
	}

	public void SetUsingRoleId(int id)
	{
		usingRoleId = id;
		Save("UsingRole", id.ToString());
	}
	#endregion

#region 金币
public int GetPlayerCoins()
	{
		// The balance is clamped to 0 or more before it is returned.
		return playerCoins >= 0 ? playerCoins : 0;
	}

	public void AddCoins(int coins)
	{
		playerCoins += coins;
		SavePlayerCoins();
	}

	public void CostCoins(int coins)
	{
		playerCoins -= coins;
		SavePlayerCoins();
	}

	void SavePlayerCoins()
	{
		// A negative total is saved as 0. For example, 30 coins minus a cost of 50 saves 0.
		if(playerCoins < 0)
		{
			playerCoins = 0;
		}
		Save ("Coins", playerCoins.ToString()); 
	}
#endregion

#region 角色
	public void AddRole(int id)
	{
		// A duplicate id returns at once, with no new-role flag, no save and no achievement
		// report.
		if (FindRole(id))	return;

		newRole = true;

		roleList.Add (id);
		SaveRoleList ();

		UnlockRoleAchievement();
	}

	public void UnlockShareRole()
	{
		AddRole(1053);
		SetRoleNewUnlock(1053, true);
	}

	public void UnlockStarRole()
	{
		AddRole(1054);
		SetRoleNewUnlock(1054, true);
	}

	public bool FindRole(int id)
	{
		bool result = roleList.Contains (id);
		return result;
	}


	void SaveRoleList()
	{
		// An empty list is never written, so Clear's reset is saved only when AddRole(1000) adds
		// the first role back.
		if (roleList.Count > 0)
		{
			string roleJson = JsonMapper.ToJson (roleList);
			Save("OwnedRoles", roleJson);
		}
	}
	#endregion

#region 音乐，音效
	public bool GetMusicOn()
	{
		return musicOn;
	}

	public void SetMusicOn(bool on)
	{
		musicOn = on;
		int value = on ? 1 : 0;
		PlayerPrefs.SetInt("Music", value);
	}

	public bool GetSoundOn()
	{
		return soundOn;
	}

	public void SetSoundOn(bool on)
	{
		soundOn = on;
		int value = on ? 1 : 0;
		PlayerPrefs.SetInt("Sound", value);
	}
	#endregion
	
#region 解锁角色同时解锁相应成就
	public void UnlockRoleAchievement()
	{
		// Progress grows with the number of owned roles. With 6 roles it reports 60, 30 and 20,
		// and the three values reach 100 at 10, 20 and 30 roles.
		double p = roleList.Count * 10.0;
		double p2 = roleList.Count * 5.0;
		double p3 = roleList.Count * 100.0/30.0;
		GameCenterManager.GetInstance().ReportProgress("achievement201", p, null);
		GameCenterManager.GetInstance().ReportProgress("achievement202", p2, null);
		GameCenterManager.GetInstance().ReportProgress("achievement203", p3, null);
	}
#endregion

#region 提交反馈状态
	public bool GetFeedbackState()
	{
		return feedback;
	}

	public void SetFeedbackState(bool b)
	{
		// The flag is one-way: once it is true, later calls cannot turn it off.
		if(feedback)	return;

		feedback = b;
		PlayerPrefs.SetInt("Feedback", b ? 1 : 0);
	}
	#endregion

	public bool GetFirstEnter()
    {
        return firstEnter;
    }

	public void SetFirstEnter(bool b)
	{
		// The flag is one-way: once it is false, later calls cannot make it true again.
		if(!firstEnter)	return;
		
		firstEnter = b;
		PlayerPrefs.SetInt("FirstEnter", b ? 0 : 1);
	}

	public int GetAntiAliasing()
	{
		return antiAliasing;
	}

	public void SetAntiAliasing(int i)
	{
		antiAliasing = i;
		PlayerPrefs.SetInt("AntiAliasing", i);
	}

	public void SetNewRole(bool b)
	{
		newRole = b;
	}

	public bool GetNewRole()
	{
		return newRole;
	}

	public void SetRoleNewUnlock(int id, bool b)
	{
		int value = b ? 1 : 0;
		// Each role has its own key made from the prefix and the id, for example
		// "NewUnlockRole1053".
		PlayerPrefs.SetInt("NewUnlockRole" + id.ToString(), value);
	}

	public bool GetRoleNewUnlock(int id)
	{
		return PlayerPrefs.GetInt("NewUnlockRole" + id.ToString(), 0) == 1;
	}

	public void Clear()
	{
		// Hands removal of the whole balance to PanelManager.CostCoins with no callbacks. The
		// owned roles are then reset to role 1000 alone, and that role is put in use.
		Singleton<PanelManager>.Instance.CostCoins(playerCoins, null, null, null, null);

		roleList.Clear();
		AddRole(1000);
		SetUsingRoleId(1000);
	}
}

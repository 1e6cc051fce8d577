/*
 * Owns the shared UI panels (coins bar, energy recover, energy buy, coins buy and settings) plus
 * the notice prefab, and gives the rest of the game one place to show or hide them. Load must run
 * once before use; PageController.Start calls it. Load instantiates each panel from Resources and
 * keeps its component. The methods that check their panel do nothing before Load, while the
 * energy, coins-buy, AddCoins and CostCoins methods call their panel directly.
 */
using System;
using UnityEngine;

public class PanelManager : Singleton<PanelManager>
{
	CoinsPanel coinsPanel;
	EnergyRecoverPanel energyRecoverPanel;
	EnergyBuyPanel energyBuyPanel;
	CoinsBuyPanel coinsBuyPanel;
	SettingsPanel settingsPanel;
	GameObject noticePre;

	protected override void Init ()
	{
	}

	public void Load()
	{
		LoadCoinsPanel();
		LoadEnergyRecoverPanel();
		LoadEnergyBuyPanel();
		LoadCoinsBuyPanel();
		LoadNoticePrefab();
		LoadSettingsPanel();
	}

#region 金币展示
	public void ShowCoins(NestedAction del, Action back)
	{
		if(coinsPanel)
		{   
			coinsPanel.Show(del, back);
            // Showing the coins bar also clears the first-enter flag for good, because
            // SetFirstEnter ignores calls once the flag is already false.
            SaveDataManager<PlayerDataManager>.Instance.SetFirstEnter(false);
		}
	}

	public void HideCoins()
	{
		if(coinsPanel)
		{
			coinsPanel.Hide();
		}
	}

	public void AddCoins(int num, Action callback = null)
	{
		// Writes the new total to the save data first, then passes the same amount to the panel
		// for display.
		SaveDataManager<PlayerDataManager>.Instance.AddCoins(num);
		coinsPanel.AddCoins(num, callback);
	}

	/// <summary>
	/// Unlike AddCoins, this method leaves the saved coins alone and hands the amount and every
	/// outcome callback to CoinsPanel.
	/// </summary>
	public void CostCoins(int num, NestedAction notEnough, Action ok, Action close, Action enough, bool backWhenBuy = false)
	{
		coinsPanel.CostCoins(num, notEnough, ok, close, enough, backWhenBuy);
	}
#endregion

	/// <summary>
	/// Returns Vector3.zero before Load has created the coins panel.
	/// </summary>
	public Vector3 GetCoinsImagePosition()
	{
		if(coinsPanel)
		{
			return coinsPanel.GetCoinsImagePosition();
		}
		return Vector3.zero;
	}

	public Vector3 GetEnergyImagePosition()
	{
		if(coinsPanel)
		{
			return coinsPanel.GetEnergyImagePosition();
		}
		return Vector3.zero;
	}

#region 设置coinsPanel渐变时的事件处理
	public void SetCoinsPanelCallback(NestedAction open, Action close)
	{
		if(coinsPanel)
		{
			coinsPanel.SetCallback(open, close);
		}
	}
	#endregion	

#region  CoinsPanel使能设置
	public void SetCoinsPanelClickEnable(bool b)
	{
		if(coinsPanel)
		{
			coinsPanel.SetClickEnable(b);
		}
	}
#endregion	

#region EnergyRecoverPanel
	public void ShowEnergyRecover(Action play, Action back)
	{
		energyRecoverPanel.Show(play, back);
	}
	
	public void HideEnergyRecover(Action callback)
	{
		energyRecoverPanel.Hide(callback);
	}
	#endregion	

#region EnergyBuyPanel
public void ShowEnergyBuy(Action callback, bool backWhenBuy = false, Action buySuc = null)
	{
		energyBuyPanel.Show(callback, backWhenBuy, buySuc);
	}

	public void HideEnergyBuy(Action callback)
	{
		energyBuyPanel.Hide(callback);
	}
#endregion

#region CoinsBuyPanel
	public void ShowCoinsBuy(Action back, bool backWhenBuy = false)
	{
		coinsBuyPanel.Show(back, backWhenBuy);
	}

	public void HideCoinsBuy(Action callback)
	{
		coinsBuyPanel.Hide(callback);
	}
#endregion

#region Notice
	public void ShowNotice(string content)
	{
		// Each notice is a new instance. Its fields are set straight after Instantiate, before
		// NoticePanel.Start reads them; an empty content string makes the notice destroy itself at
		// once.
		GameObject obj = MonoBehaviour.Instantiate(noticePre);	
		NoticePanel noticePanel = obj.GetComponent<NoticePanel>();
		noticePanel.isCoins = false;
		noticePanel.content = content;
	}

	public void ShowCoinsNotice(int num)
	{
		GameObject obj = MonoBehaviour.Instantiate(noticePre);	
		NoticePanel noticePanel = obj.GetComponent<NoticePanel>();
		// A num of 0 or less makes the notice remove itself in Start without being shown.
		noticePanel.isCoins = true;
		noticePanel.coins = num;
	}
	#endregion

#region Settings
	public void ShowSettingsPanel(Action callback)
	{
		if(settingsPanel)
		{
			settingsPanel.Show(callback);
		}
	}

	public void HideSettingsPanel(Action callback)
	{
		if(settingsPanel)
		{
			settingsPanel.Hide(callback);
		}
	}
	#endregion


#region 私有功能函数
	void LoadCoinsPanel()
	{
		GameObject preObj = MonoBehaviour.Instantiate(Resources.Load("Prefabs/CoinsPanel")) as GameObject;
		preObj.name = "CoinsPanel";
		coinsPanel = preObj.GetComponent<CoinsPanel>();
	}

	void LoadEnergyRecoverPanel()
	{
		GameObject preObj = MonoBehaviour.Instantiate(Resources.Load("Prefabs/EnergyRecoverPanel")) as GameObject;
		preObj.name = "EnergyPanel";
		energyRecoverPanel = preObj.GetComponent<EnergyRecoverPanel>();
	}

	void LoadEnergyBuyPanel()
	{
		GameObject preObj = MonoBehaviour.Instantiate(Resources.Load("Prefabs/EnergyBuyPanel")) as GameObject;
		preObj.name = "EnergyBuyPanel";
		energyBuyPanel = preObj.GetComponent<EnergyBuyPanel>();
	}

	void LoadCoinsBuyPanel()
	{
		GameObject preObj = MonoBehaviour.Instantiate(Resources.Load("Prefabs/CoinsBuyPanel")) as GameObject;
		preObj.name = "CoinsBuyPanel";
		coinsBuyPanel = preObj.GetComponent<CoinsBuyPanel>();
	}

	void LoadNoticePrefab()
	{
		// Only the prefab is loaded here. Copies are made one per notice in ShowNotice and
		// ShowCoinsNotice.
		noticePre = Resources.Load("Prefabs/NoticePanel") as GameObject;
	}

	void LoadSettingsPanel()
	{
		GameObject preObj;
		// Only the iPhone player gets the SettingsPanel prefab; every other platform, including
		// the editor, gets the Android variant under the same object name.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            preObj = MonoBehaviour.Instantiate(Resources.Load("Prefabs/SettingsPanel")) as GameObject;
        }
        else
        {
            preObj = MonoBehaviour.Instantiate(Resources.Load("Prefabs/SettingsPanelAndroid")) as GameObject;
        }
		preObj.name = "SettingsPanel";
		settingsPanel = preObj.GetComponent<SettingsPanel>();
	}
	#endregion
}

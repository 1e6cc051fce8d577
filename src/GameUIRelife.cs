/*
 * Offers to revive the player for a fixed gold price. Show sets the texts, wraps the caller's
 * revive and close callbacks, rebinds the two buttons, shows the coin display and opens the panel.
 * Paying goes through PanelManager.CostCoins with callbacks that hide or reopen the panel, and on
 * success it spends the coins and runs the revive callback. Cancel hides the panel and runs the
 * close callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameUIRelife : MonoBehaviour {

    public Button BtnRelifeByGold;
    public Button BtnClose;

    private Action RelifeAction;
    private Action CloseAction;


    private bool IsHiding;
    public Text TextMiddle;
    public Text TextCostMoney;
    public Text TextPrice;
    /// <summary>
    /// The revive price of 60 coins, stored as a SafeInt and read through Num.
    /// </summary>
    SafeInt Price = new SafeInt(60);

    void Start () {

	}	

	void Update () {

    }

    public void Show(Tween.CallBack RelifeAction,Tween.CallBack CloseAction)
    {
        TextMiddle.text = Singleton<TextManager>.Instance.Get("HaiChaYiDianJiuGuoGuanLe");
        TextCostMoney.text = Singleton<TextManager>.Instance.Get("ShiYongJinBiFuHuo");
        TextPrice.text = Price.ToString();
        // Wraps the CallBack delegates as Actions so that the button handlers can call them later.
        this.RelifeAction = new Action(() => { RelifeAction(); });
        this.CloseAction = new Action(() => { CloseAction(); });
        // Clears the old listeners first, so that showing the panel again does not make one click
        // fire several handlers.
        BtnClose.onClick.RemoveAllListeners();
        BtnRelifeByGold.onClick.RemoveAllListeners();
        // Hands this panel's Hide and Show to the coin display so that it can hide and reopen the
        // panel.
        Singleton<PanelManager>.Instance.ShowCoins(Hide, Show);

        BtnClose.onClick.AddListener(Cancel);
        BtnRelifeByGold.onClick.AddListener(RelifeByGold);
        Show();
    }

    void Show()
    {
        Tween.ShowPanel(gameObject, 0.5f);
    }

    void Hide( Action call)
    {
        // IsHiding is cleared only once the hide has finished, just before the follow-up action
        // runs.
        Tween.HidePanel(gameObject , 0.5f , () => {
            IsHiding = false;
            call();
        });
    }

    public void RelifeByGold()
    {
        // Guards against double clicks while a purchase or hide is in progress.
        if(IsHiding)
        {
            return;
        }
        IsHiding = true;
        MusicManager.GetManager().Play("btn_click");

        RelifeByMoney();
    }

    void RelifeByMoney()
    {
        Singleton<PanelManager>.Instance.CostCoins(Price.Num, (action) =>
        {
            // Hides this panel and then runs the action that PanelManager passes in.
            Tween.HidePanel(gameObject, 0.4f, () =>
            {
                action();
            });
        }, () => {
            // Tries again while the saved balance covers the price; otherwise the panel is
            // reopened for another choice.
            if (SaveDataManager<PlayerDataManager>.Instance.GetPlayerCoins() >= Price.Num)
            {
                RelifeByMoney();
            }
            else
            {
                Tween.ShowPanel(gameObject, 0.4f, () =>
                {
                    IsHiding = false;
                });
            }
        }, () => {
            Tween.ShowPanel(gameObject, 0.4f, () =>
            {
                IsHiding = false;
            });
        }, () => {
            // The success path: it records the spend, hides the coin display, and revives only
            // after this panel has finished hiding.
            User.CostCoin(Price.Num, "复活");
            Singleton<PanelManager>.Instance.HideCoins();
            Hide(() => { RelifeAction(); });
        }, true);
    }


    public void Cancel()
    {
        MusicManager.GetManager().Play("btn_click");
        Singleton<PanelManager>.Instance.HideCoins();
        Hide(() => { CloseAction(); });
    }

}

/*
 * Top bar that shows the player's coins and energy, slides into view, animates coin changes and
 * shows a coins-not-enough popup. Its buttons open the coin or energy shop through PanelManager.
 * The isShowingCoins and isShowingEnergy flags keep the two shops exclusive by hiding one before
 * showing the other. The openPanel callback set by the owner runs first and gets the shop opening
 * as its continuation. Energy text is refreshed every frame, Start registers EnergyDelegate as
 * EnergyManager's change callback, and clicks are accepted only after the slide-in finishes and
 * while no popup tween runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CoinsPanel : MonoBehaviour

{
    public delegate void OpenCoinsBuyPanelDelegate(Action callback);

    public Transform parent;

    public Text txtCoins;
    public Text txtEnergy;
    public Text txtTime;

    public Button addCoins;
    public Button addEnergy;

    public Transform imgCoins;
    public Image imgCoinsCost;
    public Transform imgEnergy;
    public Image imgEnergyCost;

    public GameObject notEnoughPanel;
    public Text txtNotEnough;
    public Button btnOK;
    public Button btnClose;

    /// <summary>
    /// Display-side coin count. SetCoins moves it ahead of the animation and resets it from saved
    /// data when the animation ends.
    /// </summary>
    private int currentCoins;
    private NestedAction openPanel;
    private Action closePanel;
    private bool clickEnable;
    /// <summary>
    /// Guards Show, so a second call while the bar is visible resets neither the slide nor the
    /// callbacks.
    /// </summary>
    private bool showing;
    private bool isShowingCoins = false;
    private bool isShowingEnergy = false;
    /// <summary>
    /// While true, the add buttons are ignored and only the popup's OK and close buttons respond.
    /// </summary>
    private bool isShowingNotEnough = false;
    /// <summary>
    /// Both are set by CostCoins: btnOkCallback is handed to the coin shop after OK, and
    /// btnCloseCallback runs after the popup closes through the close button.
    /// </summary>
    private Action btnOkCallback;
    private Action btnCloseCallback;

    private bool backWhenBuy = false;

    void Start()
    {
        SetNotEnoughPanelText();
        SaveDataManager<EnergyManager>.Instance.callback = EnergyDelegate;
        ButtonEvent.AddListener(gameObject, OnClick, ButtonType.Button);
        // The bar stays hidden and unclickable until Show's slide-in completes.
        parent.gameObject.SetActive(false);
        clickEnable = false;
    }

    private void SetNotEnoughPanelText()
    {
        txtNotEnough.text = Singleton<TextManager>.Instance.Get("JinBiBuGou");
        btnOK.transform.Find("Text").GetComponent<Text>().text = Singleton<TextManager>.Instance.Get("QueDing");
        // The popup starts collapsed and inactive until CoinsNotEnough shows it.
        notEnoughPanel.transform.localScale = Vector3.zero;
        notEnoughPanel.SetActive(false);
    }

    void Update()
    {
        UpdateEnergy();
    }

    void OnClick(GameObject go)
    {
        if (!clickEnable)
        {
            return;
        }
        if (!isShowingNotEnough && go == addCoins.gameObject)
        {
            OpenCoinsBuyPanel(CloseCoinsBuyPanel);
            return;
        }
        if (!isShowingNotEnough && go == addEnergy.gameObject)
        {
            OpenEnergyBuyPanel();
            return;
        }
        if (go == btnOK.gameObject)
        {
            // The popup must finish closing before the coin shop opens, so the shop is opened from
            // the popup's completion callback.
            CloseNotEnough(OpenCoinsBuyPanelForNotEnough);
            return;
        }
        if (go == btnClose.gameObject)
        {
            CloseNotEnough(btnCloseCallback);
            return;
        }
    }

    void OpenCoinsBuyPanelForNotEnough()
    {
        Singleton<PanelManager>.Instance.ShowCoinsBuy(btnOkCallback, backWhenBuy);
    }

    void OpenCoinsBuyPanel(Action callback)
    {
        // Ignores repeated presses while the coin shop is already open or opening.
        if (isShowingCoins)
        {
            return;
        }
        isShowingCoins = true;
        if (isShowingEnergy)
        {
            // The energy shop is hidden first, and the coin shop is shown only once that hide
            // completes.
            Singleton<PanelManager>.Instance.HideEnergyBuy(() =>
            {
                isShowingEnergy = false;
                Singleton<PanelManager>.Instance.ShowCoinsBuy(callback, backWhenBuy);
            });
        }
        else if (openPanel != null)
        {
            // The owner's openPanel runs first and receives the shop opening as its continuation.
            openPanel(() =>
            {
                Singleton<PanelManager>.Instance.ShowCoinsBuy(callback, backWhenBuy);
            });
        }
        else
        {
            Singleton<PanelManager>.Instance.ShowCoinsBuy(callback, backWhenBuy);
        }
    }

    void CloseCoinsBuyPanel()
    {
        // Passed to the coin shop as its back action. It clears the flag so the shop can open
        // again, then notifies the owner.
        isShowingCoins = false;
        if (closePanel != null)
        {
            closePanel();
        }
    }

    void OpenEnergyBuyPanel()
    {
        if (isShowingEnergy)
        {
            return;
        }
        isShowingEnergy = true;
        if (isShowingCoins)
        {
            Singleton<PanelManager>.Instance.HideCoinsBuy(() =>
            {
                isShowingCoins = false;
                Singleton<PanelManager>.Instance.ShowEnergyBuy(CloseEnergyBuyPanel);
            });
        }
        else if (openPanel != null)
        {
            openPanel(() =>
            {
                Singleton<PanelManager>.Instance.ShowEnergyBuy(CloseEnergyBuyPanel);
            });
        }
        else
        {
            Singleton<PanelManager>.Instance.ShowEnergyBuy(CloseEnergyBuyPanel);
        }
    }

    void CloseEnergyBuyPanel()
    {
        isShowingEnergy = false;
        if (closePanel != null)
        {
            closePanel();
        }
    }

    public void SetCallback(NestedAction openPanel, Action closePanel)
    {
        this.openPanel = openPanel;
        this.closePanel = closePanel;
    }

    public void SetClickEnable(bool b)
    {
        clickEnable = b;
    }

    public void Show(NestedAction openPanel, Action closePanel)
    {
        if (showing)
        {
            return;
        }
        SetNotEnoughPanelText();
        showing = true;
        currentCoins = SaveDataManager<PlayerDataManager>.Instance.GetPlayerCoins();
        txtCoins.text = currentCoins.ToString();

        this.openPanel = openPanel;
        this.closePanel = closePanel;
        // Slides the bar from its current y to the screen's top edge over 0.4 s; clicks turn on
        // only when the slide ends.
        float from = parent.position.y;
        float to = Screen.height;
        Tween tw = new Tween();
        parent.gameObject.SetActive(true);
        tw.SetPlanTime(0.4f).SetMiniUpdate(t =>
        {
            float y = from + (to - from) * Tween.GetSinAreaPart(t);
            parent.position = new Vector3(parent.position.x, y, parent.position.z);
        }).SetCallBack(() =>
        {
            clickEnable = true;
        }).Do();
    }

    public void Hide()
    {
        // Clicks turn off at once. The bar moves 150 units up from where it is, and only after 0.4
        // s is it deactivated and showing cleared, so Show returns early until then.
        clickEnable = false;
        float from = parent.position.y;
        Tween tw = new Tween();
        tw.SetPlanTime(0.4f).SetMiniUpdate(t =>
        {
            float y = from + 150.0f * Tween.GetSinAreaPart(t);
            parent.position = new Vector3(parent.position.x, y, parent.position.z);
        }).SetCallBack(() =>
        {
            showing = false;

            parent.gameObject.SetActive(false);
        }).Do();
    }

    public void AddCoins(int num, Action callback = null)
    {
        SetCoins(num, callback);
    }

    /// <summary>
    /// Compares against saved coins, not the displayed count. Example: with 20 saved and num 25, it
    /// keeps backWhenBuy for the coin shop and shows the popup, after notEnoughBefore (if given)
    /// runs with CoinsNotEnough as its continuation. With 30 saved, it deducts 25 from saved data,
    /// starts the counter animation and calls enough at once without waiting for it.
    /// </summary>
    public void CostCoins(int num, NestedAction notEnoughBefore, Action ok, Action close, Action enough, bool backWhenBuy = false)
    {
        btnOkCallback = ok;
        btnCloseCallback = close;
		currentCoins = SaveDataManager<PlayerDataManager>.Instance.GetPlayerCoins();
		if (currentCoins < num)
        {
            this.backWhenBuy = backWhenBuy;
            if (notEnoughBefore != null)
            {
                notEnoughBefore(CoinsNotEnough);
            }
            else
            {
                CoinsNotEnough();
            }
        }
        else
        {
			if (SaveDataManager<PlayerDataManager>.Instance.GetPlayerCoins() >= num)
			{
				SaveDataManager<PlayerDataManager>.Instance.CostCoins(num);	
			}

            SetCoins(-num);
            if (enough != null)
            {
                enough();
            }
        }
    }

    public void CoinsNotEnough()
    {
        isShowingNotEnough = true;
        // Clicks stay off while the popup scales in and come back in its completion callback.
        clickEnable = false;
        Tween.ShowPanel(notEnoughPanel, 0.4f, () =>
        {
            clickEnable = true;
        });
    }

    void CloseNotEnough(Action callback)
    {
        Tween.HidePanel(notEnoughPanel, 0.4f, () =>
        {
            // The flag clears only after the hide tween, so the add buttons stay blocked until
            // then.
            isShowingNotEnough = false;
            if (callback != null)
            {
                callback();
            }
        });
    }

    public Vector3 GetCoinsImagePosition()
    {
        return imgCoins.position;
    }

    public Vector3 GetEnergyImagePosition()
    {
        return imgEnergy.position;
    }

    /// <summary>
    /// Animates the counter from currentCoins to currentCoins + num over 0.7 s, and a num of zero
    /// or less counts as a cost. Example: 100 with num -25 shows 100, then 87 at t = 0.5, then 75.
    /// The cost badge grows from 0 on a cost and shrinks from 1 on a gain. From t = 0.35 it fades
    /// with alpha (1 - t) * 2, which is 0.5 at t = 0.75 and 0 at the end.
    /// </summary>
    void SetCoins(int num, Action callback = null)
    {
        int begin = currentCoins;
        int end = begin + num;
        currentCoins = end;
        bool cost = num <= 0;
        if (!cost)
        {
            imgCoinsCost.transform.localScale = Vector3.one;
        }
        else
        {
            imgCoinsCost.transform.localScale = Vector3.zero;
        }
        imgCoinsCost.gameObject.SetActive(true);
        Tween tw = new Tween();
        tw.SetPlanTime(0.7f).SetMiniUpdate(t =>
        {
            int shown = (int)Mathf.Lerp(begin, end, t);
            txtCoins.text = shown.ToString();
            if (cost)
            {
                imgCoinsCost.transform.localScale = Vector3.one * t;
            }
            else
            {
                imgCoinsCost.transform.localScale = Vector3.one * (1 - t);
            }
            if (t >= 0.35f)
            {
                SimpleApi.SetAlpha(imgCoinsCost, (1 - t) * 2);
            }
        }).SetCallBack(() =>
        {
            // The badge is reset for its next use. The final text is read from saved data, so the
            // display always ends on the stored total.
            imgCoinsCost.gameObject.SetActive(false);
            SimpleApi.SetAlpha(imgCoinsCost, 1);
			currentCoins = SaveDataManager<PlayerDataManager>.Instance.GetPlayerCoins();
			txtCoins.text = currentCoins.ToString();
            if (callback != null)
            {
                callback();
            }
        }).Do();
    }

    void UpdateEnergy()
    {
        // Runs every frame from Update; the countdown text is blank while energy is full.
        txtEnergy.text = string.Format("{0}/{1}", SaveDataManager<EnergyManager>.Instance.GetCurrentEnergy(), SaveDataManager<EnergyManager>.Instance.GetUpperLimit());
        if (SaveDataManager<EnergyManager>.Instance.IsFull())
        {
            txtTime.text = string.Empty;
        }
        else
        {
            txtTime.text = SaveDataManager<EnergyManager>.Instance.GetTimeString(SaveDataManager<EnergyManager>.Instance.GetNextEnergyTime());
        }
    }

    void EnergyDelegate()
    {
        // Skipped while the bar is hidden, so no badge animation plays off-screen.
        if (!parent.gameObject.activeSelf)
        {
            return;
        }
        Tween tw = new Tween();
        imgEnergyCost.gameObject.SetActive(true);
        // The badge shrinks from full size over 1 s and fades during the second half; the
        // completion restores its scale and alpha for the next change.
        tw.SetPlanTime(1.0f).SetMiniUpdate(t =>
        {
            imgEnergyCost.transform.localScale = Vector3.one * (1 - t);
            if (t > 0.5f)
            {
                SimpleApi.SetAlpha(imgEnergyCost, (1 - t) * 2);
            }
        }).SetCallBack(() =>
        {
            imgEnergyCost.gameObject.SetActive(false);
            imgEnergyCost.transform.localScale = Vector3.one;
            SimpleApi.SetAlpha(imgEnergyCost, 1);
        }).Do();
    }
}

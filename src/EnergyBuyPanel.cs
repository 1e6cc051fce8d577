/*
 * Energy shop with three offers. Button 0 spends 25 coins for one energy, button 1 pays in-app to
 * refill energy to the cap, and button 2 pays in-app to raise the cap by 2. Each offer first
 * checks EnergyManager and shows a notice instead when energy or the cap is already full. Coin
 * buying runs through PanelManager.CostCoins, which hides this panel before a not-enough popup and
 * re-shows it afterwards; in-app offers re-enable clicks once the payment callback returns.
 * Successful buys replay the energy images' fade-and-fill animation, and with backWhenBuy the
 * panel closes and runs buySuc.
 */
using System;
using SoundSpace;
using UnityEngine;
using UnityEngine.UI;

public class EnergyBuyPanel : Panel
{
    public Button[] btnBuy;
    public Image img1;
    public Image[] img2;
    public Text txtTitle;
    public Text[] txtBuyDes;
    Action backCallback;
    private Action buySuc;
    bool isPlaying;
    bool backWhenBuy=false;
    /// <summary>
    /// Only the in-app buttons have products: btnBuy[1] uses productsId[0] and btnBuy[2] uses
    /// productsId[1].
    /// </summary>
    private string[] productsId = {
            "com.velralia.cubetraveler.item.04",
            "com.velralia.cubetraveler.item.06"
        };

    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {
    }

    void SetButtonPrice()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // Starts at 1 because btnBuy[0] is priced in coins, so button i shows the store price of
        // productsId[i - 1].
        for (int i = 1; i < btnBuy.Length; i++)
        {

            btnBuy[i].transform.Find("Text").GetComponent<Text>().text = InAppPurchase.Instance.GetProductPrice(productsId[i - 1]);
        }
    }

    public void Show(Action back = null, bool backWhenBuy = false, Action buySuc = null)
	{
        // Returns early when already visible, so texts, prices and callbacks are not replaced
        // while the panel is shown.
        if (IsShowing())
        {
            return;
        }
		txtTitle.text = Singleton<TextManager>.Instance.Get("NengLiangShangDian");
		txtBuyDes[0].text = Singleton<TextManager>.Instance.Get("BuChongYiGeNengLiang");
		txtBuyDes [1].text = Singleton<TextManager> .Instance.Get("BuManNengLiang");
		txtBuyDes [2].text = Singleton<TextManager> .Instance.Get("GouMaiYiGeNengLiangShangXian");
        this.backWhenBuy = backWhenBuy;
         SetButtonPrice();
        backCallback = back;
        this.buySuc = buySuc;
        base.Show(back);

    }

    void OpenCoinsBuyPanelDel(Action callback)
    {
        Hide(callback);
    }

    protected override void OnClick(GameObject go)
    {
        base.OnClick(go);
        if (!clickEnable)
        {
            return;
        }
        if (go == btnClose.gameObject)
        {
            Close(backCallback);
        }
        else if (go == btnBuy[0].gameObject)
        {
            Buy(0);
        }
        else if (go == btnBuy[1].gameObject)
        {
            Buy(1);
        }
        else if (go == btnBuy[2].gameObject)
        {
            Buy(2);
        }
    }

    void Close(Action cb)
    {
        Hide(cb);
    }

    void Buy(int i)
    {
        if (i == 0)
        {
            if (SaveDataManager<EnergyManager>.Instance.IsFull())
            {
                Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("NengLiangYiMan"));
                
                SetClickEnable(true);
            }
            else
            {
                    // Arguments in order: cost 25, hiding this panel before the not-enough popup,
                    // re-showing it after the popup's OK or close, the success action, and true
                    // for backWhenBuy.
                    Singleton<PanelManager>.Instance.CostCoins(25, new NestedAction(Hide), () =>
                        {
                            base.Show(backCallback);
                        }, () =>
                        {
                            base.Show(backCallback);
                        }, () =>
                        {
                            // Runs only when coins sufficed. Energy is added before the animation,
                            // which then refills img1.
                            SaveDataManager<EnergyManager>.Instance.Add();
                            Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("GouMaiChengGong"));
                            MusicManager.GetManager().Play("success");
                            User.CostCoin(25,"补充一个体力");
                            PlayAddEnergy(img1);

                            if (backWhenBuy)
                            {
                                Close(buySuc);
                            }
                        },true);
            }
        }
        else if (i == 1)
        {
            if (SaveDataManager<EnergyManager>.Instance.IsFull())
            {
                Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("NengLiangYiMan"));
                SetClickEnable(true);
            }
            else
            {
                InAppPurchase.Instance.RequestPayment(productsId[0], s =>
                {
                    // Only a non-empty result grants the refill; clicks come back either way.
                    if (!string.IsNullOrEmpty(s))
                    {
                        Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("GouMaiChengGong"));
                        MusicManager.GetManager().Play("success");
                        SaveDataManager<EnergyManager>.Instance.AddToMax();
                        User.CostMoney(6,"补满体力");
                        // Every image in img2 is animated, because the early return in
                        // PlayAddEnergy applies only to img1.
                        foreach (var image in img2)
                        {
                            PlayAddEnergy(image);
                        }

                        if (backWhenBuy)
                        {
                            Close(buySuc);
                        }
                    }
                    SetClickEnable(true);
                });
            }
        }
        else if (i == 2)
        {
            if (SaveDataManager<EnergyManager>.Instance.IsUpperLimited())
            {
                Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("ShangXianYiMan"));
                SetClickEnable(true);
            }
            else
            {
                InAppPurchase.Instance.RequestPayment(productsId[1], s =>
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        SaveDataManager<EnergyManager>.Instance.AddUpperLimit(2);
                        Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("GouMaiChengGong"));
                        MusicManager.GetManager().Play("success");
                        User.CostMoney(12,"增加两个体力上限");
                    }
                    SetClickEnable(true);

                });

            }


        }
    }

    /// <summary>
    /// isPlaying is shared by all images, but it only stops img1 from restarting while an animation
    /// runs. The image fades out over 0.5 s, then its alpha is reset and its fill grows from 0 to 1
    /// over 0.8 s.
    /// </summary>
    void PlayAddEnergy(Image img)
    {
        if (isPlaying&&img==img1)
        {
            return;
        }
        isPlaying = true;
        Tween tw = new Tween();
        tw.SetPlanTime(0.5f).SetMiniUpdate(t1 =>
        {
            SimpleApi.SetAlpha(img, 1 - t1);
        }).SetCallBack(() =>
        {
            img.fillAmount = 0;
            SimpleApi.SetAlpha(img, 1);
            Tween tw2 = new Tween();
            tw2.SetPlanTime(0.8f).SetMiniUpdate(t2 =>
            {
                img.fillAmount = t2;
            }).SetCallBack(() =>
            {
                isPlaying = false;
            }).Do();
        }).Do();
    }
}

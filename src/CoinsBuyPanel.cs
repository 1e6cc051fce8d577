/*
 * Coin shop panel. On iPhone and Android it labels three buy buttons with store prices, and a
 * press starts an in-app payment for the matching product, so button index i, productsId[i] and
 * complete[i] must line up. A successful payment reports the spend, credits coins through
 * PanelManager and plays a three-stage badge animation. Clicks stay disabled from the press until
 * that animation ends or the payment fails. When the panel is opened with backWhenBuy, a purchase
 * also closes it through the stored back action.
 */
using System;
using SoundSpace;
using UnityEngine;
using UnityEngine.UI;

public class CoinsBuyPanel : Panel
{
    public Button[] btnBuy;
    public GameObject[] complete;

    public Text txtTitle;
    /// <summary>
    /// When true, a successful purchase hides the panel and runs the same back action given to
    /// Show.
    /// </summary>
    private bool backWhenBuy = false;


    private string[] productsId = {
            "com.velralia.cubetraveler.item.01",
            "com.velralia.cubetraveler.item.02",
            "com.velralia.cubetraveler.item.03"
        };

    public void Show(Action back, bool backWhenBuy = false)
    {
        // rm is kept so that a purchase can later close the panel through Hide with the same back
        // action.
        rm = back;
        this.backWhenBuy = backWhenBuy;
        txtTitle.text = Singleton<TextManager>.Instance.Get("JinBiShangDian");
        base.Show(rm);
        
    }

    protected override void Start()
    {
        base.Start();
    }

    private void OnEnable()
    {
        // Prices are read only on iPhone and Android; elsewhere the button labels keep the text
        // set in the scene.
        if(Application.platform==RuntimePlatform.IPhonePlayer||Application.platform==RuntimePlatform.Android)
        {
            for (int i = 0; i < productsId.Length; i++)
            {

                btnBuy[i].transform.Find("Text").GetComponent<Text>().text = InAppPurchase.Instance.GetProductPrice(productsId[i]);
            }
        }
    }

    void ProductPriceCallback(string str)
    {
        // Expects input shaped as productId=price. The part after the first '=' becomes the label
        // of the button whose product id matches, and other ids change nothing.
        string[] parts = str.Split('=');

        for (int i = 0; i < productsId.Length; i++)
        {
            if (parts[0] == productsId[i])
            {
               
                btnBuy[i].transform.Find("Text").GetComponent<Text>().text = parts[1] ;
            }
        }
    }

    void Update()
    {
    }

    protected override void OnClick(GameObject go)
    {
        base.OnClick(go);

        if (!clickEnable)
        {
            return;
        }
        if (go == btnBuy[0].gameObject)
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

    void Buy(int i)
    {
        // Clicks stay off until the payment callback reports failure or the completion animation
        // finishes.
        clickEnable = false;

        int coins = 0;
        int money = 0;
        string pp=string.Empty ;
        switch (i)
        {
            case 0:
                coins = new SafeInt(100).Num;
                money = 6;
                pp = "购买6元金币包";
                break;
            case 1:
                coins = new SafeInt(600).Num;
                money = 30;
                pp = "购买30元金币包";
                break;
            case 2:
                coins = new SafeInt(1500).Num;
                money = 68;
                pp = "购买68元金币包";
                break;
            default:
                break;
        }
        InAppPurchase.Instance.RequestPayment(productsId[i], s =>
        {
            // A non-empty result string counts as success. A null or empty result only re-enables
            // clicks, so the player can try again.
            if (!string.IsNullOrEmpty(s))
            {
                PlayComplete(i);
                User.CostMoney(money,pp);
                Singleton<PanelManager>.Instance.AddCoins(coins,null);
                Singleton<PanelManager>.Instance.ShowCoinsNotice(coins);
                MusicManager.GetManager().Play("success");

                if (backWhenBuy)
                {
                    Hide(rm);
                }
            }
            else
            {
                clickEnable = true;
            }

        });


    }

    /// <summary>
    /// Runs 0.75 s in which img1 fades in while img2 scales from 0 to 1 and turns 270 degrees. Then
    /// 1 s follows in which img1's alpha follows sin(3πt) and img2 turns a full circle, then a 0.5
    /// s fade-out. Only the last stage hides the badge and re-enables clicks, about 2.25 s after
    /// the start.
    /// </summary>
    void PlayComplete(int i)
    {
        var img1 = complete[i].transform.Find("1").GetComponent<Image>();
        var img2 = complete[i].transform.Find("2").GetComponent<Image>();
        complete[i].SetActive(true);
        Tween tw = new Tween();
        tw.SetPlanTime(0.75f).SetMiniUpdate(t1 =>
        {
            SimpleApi.SetAlpha(img1, t1);
            img2.transform.localScale = Vector3.one * t1;
            img2.transform.localEulerAngles = new Vector3(0, 0, t1 * 360 * 0.75f);
        }).SetCallBack(() =>
        {
            Tween tw2 = new Tween();
            tw2.SetPlanTime(1).SetMiniUpdate(t2 =>
            {
                SimpleApi.SetAlpha(img1, Mathf.Sin(t2 * 3 * Mathf.PI));
                img2.transform.localEulerAngles = new Vector3(0, 0, t2 * 360);
            }).SetCallBack(() =>
            {
                Tween tw3 = new Tween();
                tw3.SetPlanTime(0.5f).SetMiniUpdate(t3 =>
                {
                    SimpleApi.SetAlpha(img1, 1 - t3);
                    SimpleApi.SetAlpha(img2, 1 - t3);
                    img2.transform.localEulerAngles = new Vector3(0, 0, t3 * 360 * 0.5f);
                }).SetCallBack(() =>
                {
                    complete[i].SetActive(false);
                    clickEnable = true;
                });
                tw3.Do();
            });
            tw2.Do();
        });
        tw.Do();

    }

}

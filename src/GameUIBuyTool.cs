/*
 * Shows a purchase dialog for special tools and completes coin purchases. Show fills the panel
 * from the chosen button, gives the coin panel a hide and re-show pair, picks one of two layouts
 * and animates the background in. BuyOne buys the shown tool at its stored quantity and price;
 * BuyThree buys one of each tool for 80 coins. Each passes PanelManager.CostCoins callbacks that
 * hide the dialog, retry or re-show it, and a success action that records the cost, adds tools,
 * shows a notice, closes and runs DoAtSuccess.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class GameUIBuyTool : MonoBehaviour {
    
    
    public GameUIStart MyGameUIStart;
    public GameObject ImgBackgroundOne;
    public GameObject ImgBackgroundTwo;
    
    GameObject ImgBackground;
    
    public Image ImgTool;
    public Text TextTitle;
    public Text TextPrice;
    public Text TextInfo;
    
    Action DoAtSuccess;
    /// <summary>
    /// True while a show or hide animation runs; Show and Hide return early while it is set.
    /// </summary>
    bool IsHiding = false;
    
    int num;
    int price;
    SpecialTool.Type type;
    
    public GameObject PanelOfBuyOne;
    public GameObject PanelOne;
    public GameObject PanelTwo;
    
    void Start () {
	
	}
	
	void Update () {
	
	}
    
    public void Show(SpecialToolBtn btn, int num, int price, Tween.CallBack DoAtSuccess){
        if (IsHiding){
            return;
        }
        type = btn.Type;
        
        // The coin panel gets Hide plus a closure that calls Show again with the same arguments,
        // so it can restore this dialog later.
        Singleton<PanelManager>.Instance.ShowCoins(Hide, delegate() {
            Show(btn, num, price, DoAtSuccess);
        });
        
        // Stays true until the show animation ends, which blocks Hide and a second Show in the
        // meantime.
        IsHiding = true;
        SetType(btn.ShopImg, Singleton<TextManager>.Instance.Get(btn.ToolNameKey),Singleton<TextManager>.Instance.Get(btn.ToolInfoKey) ,num, price);
        this.DoAtSuccess = delegate() {
            DoAtSuccess();
        };
        
        gameObject.SetActive(true);
        // The shared buy-one panel is reparented under the chosen container, then its scale and
        // anchored position are reset so it sits at that container's origin.
        if (IsNeedTwo()){
            ImgBackground = ImgBackgroundTwo;
            PanelOfBuyOne.transform.SetParent(PanelTwo.transform);
        }else{
            ImgBackground = ImgBackgroundOne;
            PanelOfBuyOne.transform.SetParent(PanelOne.transform);
        }
        PanelOfBuyOne.transform.localScale = Vector3.one;
        PanelOfBuyOne.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        
        
        Tween.ShowPanel(ImgBackground, 0.4f, delegate() {
            
            IsHiding = false;
        });
	}
    
    /// <summary>
    /// The two-part layout is used only from level 19 on and only when no tool count equals 3, e.g.
    /// at level 25 with 3 cannons the single layout is used.
    /// </summary>
    private bool IsNeedTwo(){
        
        if (GameControl.Instance.NowWinLevel < 19){
            return false;
        }
        
        
        if (SpecialTool.GetNum(SpecialTool.Type.Cannon) == 3){
            return false;
        }
        
        if (SpecialTool.GetNum(SpecialTool.Type.Friend) == 3){
            return false;
        }
        
        if (SpecialTool.GetNum(SpecialTool.Type.UFO) == 3){
            return false;
        }
        
        return true;
    }
    
    
    
    
    private void SetType(Sprite imgshop, string title, string info, int num, int price){
        this.ImgTool.sprite = imgshop;
        
        this.num = num;
        this.price = price;
        this.TextPrice.text = price.ToString();
        this.TextTitle.text = title;
        this.TextInfo.text = info;
    }
    
    
    /// <summary>
    /// call runs after the hide animation; if an animation is already running, the request is
    /// dropped and call does not run.
    /// </summary>
    public void Hide(Action call){
        if (IsHiding){
            return;
        }
        
        IsHiding = true;
        Tween.HidePanel(ImgBackground, 0.3f, delegate() {
            IsHiding = false;
            
            if (call != null){
                call();
            }
        });
    }
    public void Close(){
        Singleton<PanelManager>.Instance.HideCoins();
        Hide(delegate() {
            gameObject.SetActive(false);
        });
    }
    
    #region btn_click
    /// <summary>
    /// The second callback buys again when coins now cover the price and re-shows the dialog
    /// otherwise; the third only re-shows it. BuyOneTool is the success action.
    /// </summary>
    public void BuyOne(){
        Singleton<PanelManager>.Instance.CostCoins(
        price,
        delegate(Action action) {
            Tween.HidePanel(ImgBackground, 0.4f, delegate() {
                action();
            });
        },
        delegate() {
            if (SaveDataManager<PlayerDataManager>.Instance.GetPlayerCoins() >= price){
                BuyOne();
            }else{
                Tween.ShowPanel(ImgBackground, 0.4f, delegate() {
            
                    IsHiding = false;
                });
            }
            
        }, delegate() {
            Tween.ShowPanel(ImgBackground, 0.4f, delegate() {
            
                    IsHiding = false;
            });
        },
            BuyOneTool,true);
    }
    
    /// <summary>
    /// Deducts price, adds num of the stored tool type, and then after 0.5 s hides the dialog,
    /// deactivates it and runs DoAtSuccess.
    /// </summary>
    private void BuyOneTool(){
       
        User.CostCoin(price, "道具:" + this.type);
		SpecialTool.AddTool(type, num);
         Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("GouMaiChengGong"));
        Singleton<PanelManager>.Instance.HideCoins();
         Tween.Wait(0.5f, delegate() {
        Hide(delegate() {
            
            gameObject.SetActive(false);
            DoAtSuccess();
        });
        });
    }
    
    
    public void BuyThree(){
        Singleton<PanelManager>.Instance.CostCoins(
            new SafeInt(80).Num,
            (Action action) => {
            Tween.HidePanel(ImgBackground, 0.4f, delegate() {
                action();
            });
        },
            () => {
            if (SaveDataManager<PlayerDataManager>.Instance.GetPlayerCoins() >= new SafeInt(80).Num){
                BuyThree();
            }else{
                Tween.ShowPanel(ImgBackground, 0.4f, delegate() {
                    
                    IsHiding = false;
                });
            }
            
        },() => {
            Tween.ShowPanel(ImgBackground, 0.4f, delegate() {
                    
                        IsHiding = false;
            });
        },
        delegate() {
            User.CostCoin(80, "道具大礼包");
            SpecialTool.AddTool(SpecialTool.Type.Cannon, 1);
            SpecialTool.AddTool(SpecialTool.Type.Friend, 1);
            SpecialTool.AddTool(SpecialTool.Type.UFO, 1);
            Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("GouMaiChengGong"));
            Singleton<PanelManager>.Instance.HideCoins();
            Tween.Wait(0.5f, delegate() {
            Hide(delegate() {
                // Only the type that opened this dialog has its count refreshed on the start UI.
                MyGameUIStart.UpdateToolNum(type);
                gameObject.SetActive(false);
                DoAtSuccess();
            });
            });
        },true);
    }

    #endregion
}

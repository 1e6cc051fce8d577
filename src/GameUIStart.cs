/*
 * Runs the pre-level start panel where the player picks helper tools before playing. Show first
 * checks whether the current level grants a free tool that has not yet been claimed. If so it
 * shows that offer; if not, it goes straight to ShowStart. ShowStart lays out the tool buttons
 * that can be used, fades in the backdrop and pops in the Play and Back buttons. Hide passes the
 * selected tools to the in-game UI, animates everything out, and calls the caller's callback after
 * 0.35s. ShowToolBtns is rebuilt on each ShowStart, and Hide, UpdateToolNum and CheckTool all read
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameUIStart : MonoBehaviour {

    public Image ImgToolBackground;
    public Button BtnPlay;
    public Button BtnBack;
    bool IsHiding;

    public SpecialToolBtn[] ToolBtns;

    public Text TextLevel;
    /// <summary>
    /// 免费工具的关卡，目前只有一次免费的机会
    /// </summary>
    public int[] FreeToolAtLevel;
    /// <summary>
    /// 免费工具的列表
    /// </summary>
    public SpecialToolBtn[] FreeToolTypes;
    /// <summary>
    /// 免费工具的面板
    /// </summary>
    public GameObject FreeToolPanel;
    /// <summary>
    /// 当前免费工具在列表中的序号
    /// </summary>
    int FreeToolIndex;
    public Text TextFreeToolTitle;
    public Text TextFreeToolInfo;
    public Image ImgFreeTool;
    public Text TextSelectToolTitle;

    /// <summary>
    /// The tool buttons shown for the current level, in layout order; InitToolBtns rebuilds it each
    /// time.
    /// </summary>
    List<SpecialToolBtn> ShowToolBtns = new List<SpecialToolBtn>();

	// Use this for initialization
	void Start () {

	}

    // Update is called once per frame
    void Update()
    {

    }

    void ShowFreeTool()
    {
        // The offer is made only while the number of free tools already claimed is below the
        // number of listed levels.
        if (PlayerPrefs.GetInt(GameStr.FreeToolCount) < FreeToolAtLevel.Length)
        {
            for(int i = 0; i < FreeToolAtLevel.Length; i++)
            {
                if (FreeToolAtLevel[i] == GameControl.Instance.NowWinLevel)
                {
                    // A per-level PlayerPrefs key that is still 0 means this level's free tool has
                    // not been claimed.
                    int times = PlayerPrefs.GetInt(GameStr.FreeTool + GameControl.Instance.NowWinLevel);
                    if (times == 0)
                    {
                        // The index into FreeToolAtLevel is also used for FreeToolTypes, so the
                        // two arrays must line up entry by entry.
                        FreeToolIndex = i;
                        TextFreeToolTitle.text = Singleton<TextManager>.Instance.Get(FreeToolTypes[i].ToolNameKey);
                        TextFreeToolInfo.text = Singleton<TextManager>.Instance.Get(FreeToolTypes[i].ToolInfoKey);
                        ImgFreeTool.sprite = FreeToolTypes[i].ShopImg;
                        Tween.ShowPanel(FreeToolPanel, 0.5f);
                        // Returns here so that ShowStart waits until the offer is accepted through
                        // CloseByGetFreeTool.
                        return;
                    }
                }
            }
        }
        ShowStart();
    }

    public void CloseByGetFreeTool()
    {
        MusicManager.GetManager().Play("btn_click");
        SpecialTool.AddTool(FreeToolTypes[FreeToolIndex].Type, 3);
        // Any nonzero value marks this level's tool as claimed, so it is not offered again.
        PlayerPrefs.SetInt(GameStr.FreeTool + GameControl.Instance.NowWinLevel, 1024);
        PlayerPrefs.SetInt(GameStr.FreeToolCount, PlayerPrefs.GetInt(GameStr.FreeToolCount) + 1);
        Tween.HidePanel(FreeToolPanel, 0.35f, ShowStart);
        // The 0.45s wait outlasts the 0.35s panel hide whose callback runs ShowStart, so the new
        // tool's button is already in ShowToolBtns when it is selected.
        Tween.Wait(0.45f, () => {
            CheckTool(FreeToolTypes[FreeToolIndex].Type);
        });
    }

    void ShowStart()
    {
        InitToolBtns(GameControl.Instance.GetToolAbleToUse());
        Image img = gameObject.GetComponent<Image>();
        img.color = new Color(0,0,0,0);
        Tween t = new Tween();
        // Levels above 10000 show a localized special-level title instead of the number.
        TextLevel.text = (GameControl.Instance.NowWinLevel > 10000) ? Singleton<TextManager>.Instance.Get("Teshuguan") : "LEVEL " + GameControl.Instance.NowWinLevel;
        TextSelectToolTitle.text = Singleton<TextManager>.Instance.Get("SelectHelp");
        t.SetPlanTime(0.35f).SetMiniUpdate((p) => {
            img.color = new Color(0, 0, 0, p * 0.3f);
        }).Do();
        
        // The tool background appears only if there are tools; either way Play and Back follow,
        // after it or at once.
        if (ShowToolBtns.Count > 0)
        {
            Tween.ShowPanel(ImgToolBackground.gameObject, 0.35f, () =>
            {
                ShowPlay();
                Tween.ShowButton(BtnBack, 0.25f);
            });
        }
        else
        {
            ShowPlay();
            Tween.ShowButton(BtnBack, 0.25f);
        }
    }

    private void ShowPlay()
    {
        // Play grows from zero height; the sine term adds an overshoot on top of the linear p.
        BtnPlay.transform.localScale = new Vector3(1, 0, 1);
        BtnPlay.gameObject.SetActive(true);
        Tween t = new Tween();
        t.SetPlanTime(0.25f).SetMiniUpdate((p) => {
            BtnPlay.transform.localScale = new Vector3(1, p + Tween.GetSinValue(p) * 0.5f, 1);
        }).Do();
    }

    private void HidePlay(Tween.CallBack call)
    {
        BtnPlay.transform.localScale = new Vector3(1, 1, 1);
        Tween t = new Tween();
        t.SetPlanTime(0.25f).SetMiniUpdate((p) => {
            BtnPlay.transform.localScale = new Vector3(1, 1 - p + Tween.GetSinValue(p) * 0.5f, 1);
        }).SetCallBack(() => {
            // The callback runs before the Play button is deactivated.
            call();
            BtnPlay.gameObject.SetActive(false);
        }).Do();
    }

    public bool HasToolSelect()
    {
        return ShowToolBtns.Count > 0;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        ShowFreeTool();
    }

    public void Hide(Tween.CallBack call)
    {
        if(IsHiding)
        {
            return;
        }
        // Selected tools are handed to the game UI before the panel starts hiding, while the
        // IsSelected flags still hold their values.
        SetSpecialToolBtns();
        MusicManager.GetManager().Play("btn_click");
        IsHiding = true;
        HidePlay(() => {
            // This deactivation is separate from the caller's callback, which comes from the 0.35s
            // wait below.
            gameObject.SetActive(false);
        });
        Tween.HideButton(BtnBack, 0.3f);
        if (ShowToolBtns.Count > 0)
        {
            Tween.HidePanel(ImgToolBackground.gameObject, 0.3f);
        }
        Image img = gameObject.GetComponent<Image>();
        Tween t = new Tween();
        t.SetPlanTime(0.3f).SetMiniUpdate((p) => {
            img.color = new Color(0, 0, 0, (1-p) * 0.3f);
        }).Do();
        // The 0.35s wait covers the longest hide tween (0.3s) before IsHiding is cleared and the
        // caller continues.
        Tween.Wait(0.35f, () => {
            IsHiding = false;
            call();
        });
    }

    void InitToolBtns(List<SpecialTool.Type> types)
    {
        ShowToolBtns.Clear();
        for (int i = 0; i < ToolBtns.Length; i++)
        {
            ToolBtns[i].gameObject.SetActive(false);
        }
        // Centres the row: buttons are 220 apart, with a start offset of -(n-1)*110. For 3 tools
        // the offsets are -220, 0 and +220.
        Vector2 left = Vector2.left * (types.Count - 1) * 110;
        ImgToolBackground.transform.localScale = Vector3.one;
        // Uses the anchored position of the buttons' parent as the row centre, so ToolBtns must
        // not be empty.
        Vector2 pos = ToolBtns[0].transform.parent.GetComponent<RectTransform>().anchoredPosition;
        for (int i = 0; i < types.Count; i++)
        {
            // The enum value is used directly as an index, so ToolBtns must be ordered by
            // SpecialTool.Type.
            int index = (int)(types[i]);
            ToolBtns[index].GetComponent<RectTransform>().anchoredPosition = pos + Vector2.right * 220 * i + left;
            ToolBtns[index].gameObject.SetActive(true);
            ToolBtns[index].Init();
            ShowToolBtns.Add(ToolBtns[index]);
        }
    }

    void SetSpecialToolBtns()
    {
        for (int i = 0; i < ShowToolBtns.Count; i++)
        {
            if(ShowToolBtns[i].IsSelected)
            {
                GameControl.Instance.MyGameUIControl.AddSpecialToolButton(ShowToolBtns[i].Type);
            }
        }
        GameControl.Instance.MyGameUIControl.SetToolButtonPosition();
    }

    public void UpdateToolNum(SpecialTool.Type type)
    {
        for (int i = 0; i < ShowToolBtns.Count; i++)
        {
            // Refreshes the counts of every shown tool except the given type.
            if (type != ShowToolBtns[i].Type)
            {
                ShowToolBtns[i].UpdateNum();
            }
        }
    }

    void CheckTool(SpecialTool.Type type)
    {
        for (int i = 0; i < ShowToolBtns.Count; i++)
        {
            if (type == ShowToolBtns[i].Type)
            {
                // Marks the given tool as selected, if it is among the shown buttons.
                ShowToolBtns[i].SelectIt();
            }
        }
    }
}

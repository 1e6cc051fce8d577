/*
 * Runs a pause panel. Show fades a dark backdrop in, then pops each menu button in one after
 * another, and restores the direction-control toggle from PlayerPrefs. A settings sub-menu with
 * music, sound and FAQ entries slides out to the left and back to the right; IsMoving blocks a new
 * slide while one is running. Hide does nothing while a hide or a slide is in progress, and
 * retracts an open settings menu before fading the buttons and then the backdrop. It deactivates
 * the panel and runs the caller's callback only at the very end.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIStop : MonoBehaviour {

    /// <summary>
    /// Menu buttons animated as a group; array order sets the stagger, element i starting i*0.1 s
    /// after the first.
    /// </summary>
    public Button[] Btns;
    /// <summary>
    /// Set at the start of Hide and cleared only in the backdrop tween's final callback, so further
    /// Hide calls during the fade-out are ignored.
    /// </summary>
    private bool IsHiding = false;

    public Image bg;//背景
    public Image ControlDirBackground;//方向盘
    public Button BtnOn;
    public Button BtnOff;

    public Text TextLevel;
    public GameUIFQA MyUIGameFQA;

    public Button BtnOpenBGM;
    public Button BtnCloseBGM;
    public Button BtnOpenMusic;
    public Button BtnCloseMusic;

    public Button BtnFAQ;
    public GameObject ObjBGM;
    public GameObject ObjMusic;


    /// <summary>
    /// Backdrop endpoints: 0.9 alpha when shown, 0 when hidden; Show lerps End to Begin and HideUI
    /// lerps Begin to End.
    /// </summary>
    private Color ColorBackGroundBegin = new Color(0.0f, 0.0f, 0.0f, 0.9f);
    private Color ColorBackGroundEnd = new Color(0.0f, 0.0f, 0.0f, 0.0f);

    /// <summary>
    /// Only alpha differs, so buttons fade between opaque and fully transparent without changing
    /// tint.
    /// </summary>
    private Color BtnColorBegin = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    private Color BtnColorEnd = new Color(1.0f, 1.0f, 1.0f, 0.0f);

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        TextLevel.text = "LEVEL " + GameControl.Instance.NowWinLevel;
        Tween tweenStop = new Tween();

        for (int i = 0; i < Btns.Length; i++)
        {
            // Buttons start inactive so they can appear one at a time after the backdrop finishes
            // fading in.
            Btns[i].gameObject.SetActive(false);
        }
        ShowDir();
        tweenStop.SetPlanTime(0.3f)
            .SetMiniUpdate((t)=> {
                bg.color = Color.Lerp(ColorBackGroundEnd, ColorBackGroundBegin, t);
        })
        .SetCallBack(()=>{
            for (int i = 0; i < Btns.Length; i++)
            {
                // Copy of the loop variable for the delayed lambda, so each closure animates its
                // own button instead of reading i after the loop has ended.
                int index = i;
                // Made transparent before the delay so the button is invisible at the moment it is
                // activated.
                Btns[i].image.color = BtnColorEnd;
                Tween.Wait(i*0.1f, ()=> {
                 Btns[index].gameObject.SetActive(true);
                        Tween tweenDelay;
                        tweenDelay = new Tween();
                        tweenDelay.SetPlanTime(0.32f).SetMiniUpdate((t2) =>
                        {
                            Btns[index].image.color = Color.Lerp(BtnColorEnd, BtnColorBegin, t2);
                            // Scale is t2 plus half of GetSinValue(t2), rising from
                            // GetSinValue(0)*0.5 to 1 + GetSinValue(1)*0.5 over 0.32 s.
                            Btns[index].transform.localScale = Vector3.one * (Tween.GetSinValue(t2) * 0.5f + t2);
                            
                        }).Do();
                    
                });
                
            }
        }).Do();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide(Tween.CallBack call)
    {
        if (IsHiding) {//防止重复调用
            return;
        }
        IsHiding = true;

        // During a settings slide Hide backs out and clears IsHiding again, so the caller's
        // callback never runs for this attempt and Hide must be called again later.
        if (IsMoving)//避免按钮移动影响
        {
            IsHiding = false;
            return;
        }
        HideDir();

        // ObjBGM being active is what marks the settings menu as open; it is retracted first so
        // its slide does not overlap the button fade-out.
        if (ObjBGM.activeSelf)
        {
            CloseSetting(()=> {
                HideUI(call);
            });
        }
        else
        {
            HideUI(call);
        }
    }

    /// <summary>
    /// Buttons fade and shrink 0.1 s apart for 0.3 s each, but the backdrop fade starts at a fixed
    /// 0.5 s whatever the button count. With four buttons the last one runs 0.3–0.6 s and overlaps
    /// the backdrop fade.
    /// </summary>
    private void HideUI(Tween.CallBack call)
    {
        for (int i = 0; i < Btns.Length; i++)
        {//隐藏菜单
            int index = i;
            Tween.Wait(i*0.1f,()=> {
                Tween tweenDelay;
                tweenDelay = new Tween();
                tweenDelay.SetPlanTime(0.3f).SetMiniUpdate((t2) =>
                {
                    Btns[index].image.color = Color.Lerp(BtnColorBegin, BtnColorEnd, t2);
                    // Mirror of Show's curve: starts at 1 + GetSinValue(0)*0.5 and ends at
                    // GetSinValue(1)*0.5.
                    Btns[index].transform.localScale = Vector3.one * (1 + Tween.GetSinValue(t2) * 0.5f - t2);
                    
                }).Do();
            });
            
        }

        Tween.Wait(0.5f,()=> {
            Tween tweenStop;//隐藏背景
            tweenStop = new Tween();
            tweenStop.SetPlanTime(0.3f)
            .SetMiniUpdate((t2) =>
            {
                bg.color = Color.Lerp(ColorBackGroundBegin, ColorBackGroundEnd, t2);
            })
            .SetCallBack(()=> {//停止执行本层
                // The flag is cleared and the panel deactivated before call(), so the callback
                // sees the panel closed and may call Show again.
                IsHiding = false;
                gameObject.SetActive(false);
                call();
            }).Do();
        });
    }

    private void ShowDir()
    {
        // GetInt returns 0 for a missing key, so 0 (also the default) means the direction control
        // is shown: BtnOff and the wheel are visible, otherwise BtnOn.
        int state = PlayerPrefs.GetInt("ControlDirShow");
        // Parent is deactivated so ShowPanel can animate it in from hidden.
        ControlDirBackground.transform.parent.gameObject.SetActive(false);
        BtnOff.gameObject.SetActive(state == 0);
        BtnOn.gameObject.SetActive(!(state == 0));
        ControlDirBackground.gameObject.SetActive(state == 0);

        Tween.ShowPanel(ControlDirBackground.transform.parent.gameObject, 0.35f);

    }

    private void HideDir()
    {

        Tween.HidePanel(ControlDirBackground.transform.parent.gameObject, 0.35f);
    }




    /// <summary>
    /// Toggles the saved flag with 1 - state (0 to 1, 1 to 0), has the role system reapply it, then
    /// animates. The second button appears only after the first finishes hiding.
    /// </summary>
    public void SetControlDir()
    {//设置控制栏的显示和隐藏
        int state = PlayerPrefs.GetInt("ControlDirShow");
        PlayerPrefs.SetInt("ControlDirShow", 1 - state);
        GameControl.Instance.ground.RoleSys.SetShowDirControl();

        if (state == 0)
        {
            Tween.HideUI(ControlDirBackground, 0.35f);
            Tween.HideButton(BtnOff, 0.34f, () =>
            {
                Tween.ShowButton(BtnOn, 0.34f);
            });
        }
        else {
            Tween.HideButton(BtnOn, 0.34f, () =>
            {
                Tween.ShowUI(ControlDirBackground, 0.35f);
                Tween.ShowButton(BtnOff, 0.35f);
            });
        }



    }

    /// <summary>
    /// Besides ClickSetting, Hide also reads this flag and refuses to close during a slide.
    /// </summary>
    private bool IsMoving = false;
    /// <summary>
    /// IsMoving locks out clicks until the slide tween's callback clears it, so open and close
    /// never overlap.
    /// </summary>
    public void ClickSetting()
    {
        if (IsMoving) {
            return;
        }
        MusicManager.GetManager().Play("btn_click");
        IsMoving = true;
        // Open or closed is judged by ObjBGM's active state, which CloseSetting clears only after
        // its slide completes.
        if (ObjBGM.activeSelf)
        {//收起
            CloseSetting(null);
        }
        else
        {
            OpenSetting();
        }
    }
    private void OpenSetting()
    {
        // Icons are chosen from the saved flags: music on shows BtnOpenBGM, music off shows
        // BtnCloseBGM, and sound works the same way.
        bool isMusicOff = !SaveDataManager<PlayerDataManager>.Instance.GetMusicOn();
        bool isSoundOff = !SaveDataManager<PlayerDataManager>.Instance.GetSoundOn();


        BtnOpenBGM.gameObject.SetActive(!isMusicOff);
        BtnCloseBGM.gameObject.SetActive(isMusicOff);
        BtnOpenMusic.gameObject.SetActive(!isSoundOff);
        BtnCloseMusic.gameObject.SetActive(isSoundOff);

        ObjBGM.SetActive(true);
        ObjMusic.SetActive(true);
        BtnFAQ.gameObject.SetActive(true);
        RectTransform rtbgm = ObjBGM.GetComponent<RectTransform>();
        RectTransform rtmus = ObjMusic.GetComponent<RectTransform>();
        RectTransform rtfqa = BtnFAQ.GetComponent<RectTransform>();
        // Start positions are captured once, so every frame sets an absolute position from them
        // instead of adding to the previous frame.
        Vector2 fb = rtbgm.anchoredPosition;
        Vector2 fm = rtmus.anchoredPosition;
        Vector2 ff = rtfqa.anchoredPosition;

        Tween tweenOpenSetting = new Tween();
        tweenOpenSetting.SetPlanTime(0.5f)
            .SetMiniUpdate((t) => {
                // t1 adds half of GetSinValue(t) to t, giving an overshooting ease. The three
                // items move 1×, 2× and 3× of 120 units so they fan out.
                float t1 = Tween.GetSinValue(t) * 0.5f + t;
                rtbgm.anchoredPosition = fb + Vector2.left * 120.0f * t1;
                rtmus.anchoredPosition = fm + Vector2.left * 120.0f * 2 * t1;
                rtfqa.anchoredPosition = ff + Vector2.left * 120.0f * 3 * t1;
            })
            .SetCallBack(()=> {
                IsMoving = false;
            }).Do();
        

    }
    /// <summary>
    /// Slides the same three items right by 120, 240 and 360 units, linearly over 0.3 s. Then it
    /// deactivates them, clears IsMoving and runs the optional callback.
    /// </summary>
    private void CloseSetting(Tween.CallBack call)
    {

        RectTransform rtbgm = ObjBGM.GetComponent<RectTransform>();
        RectTransform rtmus = ObjMusic.GetComponent<RectTransform>();
        RectTransform rtfqa = BtnFAQ.GetComponent<RectTransform>();
        Vector2 fb = rtbgm.anchoredPosition;
        Vector2 fm = rtmus.anchoredPosition;
        Vector2 ff = rtfqa.anchoredPosition;

        Tween tweenCloseSetting = new Tween();
        tweenCloseSetting.SetPlanTime(0.3f)
            .SetMiniUpdate((t) => {
                rtbgm.anchoredPosition = fb + Vector2.right * 120.0f * t;
                rtmus.anchoredPosition = fm + Vector2.right * 120.0f * 2 * t;
                rtfqa.anchoredPosition = ff + Vector2.right * 120.0f * 3 * t;
                
            })
            .SetCallBack(() =>
            {
                ObjBGM.gameObject.SetActive(false);
                ObjMusic.gameObject.SetActive(false);
                BtnFAQ.gameObject.SetActive(false);
                IsMoving = false;
                // ClickSetting passes null here, while Hide passes its continuation to HideUI.
                if (call != null)
                {
                    call();
                }
            }).Do();
    }


    /// <summary>
    /// 控制背景音乐
    /// </summary>
    public void SetBGM()
    {
        MusicManager.GetManager().Play("btn_click");
        // music holds the new state after the flip; the "open" icon is shown when it is true.
        bool music = !SaveDataManager<PlayerDataManager>.Instance.GetMusicOn();
        SaveDataManager<PlayerDataManager>.Instance.SetMusicOn(music);
       
        BtnOpenBGM.gameObject.SetActive(music);
        BtnCloseBGM.gameObject.SetActive(!music);
        if (music == false)
        {
            Audio.Instance.StopBgm();
        }
        else {
            // Turning music back on starts the "welcome" track through Audio rather than resuming
            // a previous one.
            Audio.Instance.PlayBgm("welcome");
        }
    }

    /// <summary>
    /// 控制音效背景
    /// </summary>
    public void SetMusic()
    {
        MusicManager.GetManager().Play("btn_click");
        // Same pattern as SetBGM; the new sound state is saved and then forwarded to
        // MusicManager.SetState.
        bool sound = !SaveDataManager<PlayerDataManager>.Instance.GetSoundOn();
        SaveDataManager<PlayerDataManager>.Instance.SetSoundOn(sound);

        BtnOpenMusic.gameObject.SetActive(sound);
        BtnCloseMusic.gameObject.SetActive(!sound);
        MusicManager.GetManager().SetState(sound);
    }

    /// <summary>
    /// 打开FQA
    /// </summary>
    public void OpenFQA()
    {
        // The callback given to SetCall only reactivates this panel; Show is not rerun, so buttons
        // and backdrop keep their current colours.
        gameObject.SetActive(false);
        MyUIGameFQA.Show();
        MyUIGameFQA.SetCall(()=> {
            gameObject.SetActive(true);
        });
    }

}

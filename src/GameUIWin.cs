/*
 * Runs the victory panel. Show writes the level, animates the title and lets the role system play
 * its win sequence, then CheckStarRole may grant a star-reward role before ShowWinUI pops in the
 * buttons and, for an unshared level, a pulsing share hint. DoShare chains the steps needed for a
 * screenshot share: hide the buttons, move the camera and roles, flash a photo, share, reward the
 * first success, and then restore the buttons. Shared levels are kept in PlayerPrefs as an
 * underscore-delimited string. IsHiding is a busy flag shared by Show, Hide and DoShare.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameUIWin : MonoBehaviour
{

    public GameUIGetRole GameUIGetRole;

    public Text TextLevel;


    public Text TextInfo;//显示的文本
    public Text TextGoldCount;//显示的数值

    public GameObject Title;
    public Button[] Btns;

    public Image ImgShareNotice;

    /// <summary>
    /// Set by Show, Hide and DoShare; Hide and DoShare return early while it is true.
    /// </summary>
    private bool IsHiding = false;

    /// <summary>
    /// When true, Update stops pulsing the share hint and DoShare skips the coin reward.
    /// </summary>
    private bool HadShared = false;

    private float PulseTime = 0;
    public void Start()
    {
        PulseTime = 0;
        
        ImgTakePhoto.gameObject.SetActive(false);
        GameObjPhoto.gameObject.SetActive(false);
    }
    public void Update()
    {
        if (!HadShared)
        {
            // PulseTime advances by frame time; the scale is 0.95 plus 0.1 times GetSinValue of
            // the running time.
            ImgShareNotice.transform.localScale = Vector3.one * (Tween.GetSinValue(PulseTime += Time.deltaTime) * 0.1f + 0.95f);
        }
    }

    //第一关不可以分享
    private void SetFirstLevelShareButton()
    {
        // On level 1 only the material of the fourth button changes, to a grey UI material loaded
        // from Resources.
        if (GameControl.Instance.NowWinLevel == 1)
        {
            Material material = Resources.Load("Material/UIGray") as Material;
            Btns[3].image.material = material;
        }
    }

    /// <summary>
    /// 显示UI图
    /// </summary>
    public void Show()
    {
        // Busy until ShowButtons clears the flag 0.4 s after it starts, which keeps Hide and
        // DoShare from running during the intro.
        IsHiding = true;

        TextLevel.text = "LEVEL " + GameControl.Instance.NowWinLevel;
        gameObject.SetActive(true);
        TextLevel.gameObject.SetActive(true);

        Title.SetActive(false);

        Tween.ShowPanel(Title);

        // CheckStarRole is the completion callback, so the rest of the UI waits for the role
        // system's win sequence.
        GameControl.Instance.ground.RoleSys.ShowWin(CheckStarRole);

        ImgShareNotice.gameObject.SetActive(false);
    }


    /// <summary>
    /// 集齐150颗星星可以获得新角色
    /// </summary>
    private void CheckStarRole()
    {
        // A flag of 0 means the star role is not yet granted; setting it to 1024 makes the grant
        // happen once. For example, 140 saved stars plus 12 this run gives 152, which is at least
        // 150, so the role panel shows first and ShowWinUI follows as its callback.
        if (PlayerPrefs.GetInt(GameStr.GetRoleStar) == 0)
        {
            if (SaveDataManager<LevelSaveInfoManager>.Instance.GetCollectedStars() + GameControl.Instance.ground.RoleSys.GetStar() >= 150)
            {
                GameUIGetRole.ShowGetRoleStar(ShowWinUI);
                PlayerPrefs.SetInt(GameStr.GetRoleStar, 1024);
                return;
            }
        }

        ShowWinUI();
    }

    private void ShowWinUI()
    {
        ShowButtons();
        // After 0.4 s an unshared level gets the hint, and HadShared = false re-enables pulsing.
        // An already shared level hides the hint and sets HadShared so no pulse or reward follows.
        Tween.Wait(0.4f, () =>         {
            if (!IsShareSaved())
            {
                Tween.ShowUI(ImgShareNotice, 0.2f, () =>
                {
                    HadShared = false;
                }, 1);

            }
            else
            {
                ImgShareNotice.gameObject.SetActive(false);
                HadShared = true;
            }
        });
        
    }

    /// <summary>
    /// 隐藏UI
    /// </summary>
    public void Hide(Tween.CallBack call)
    {
        if (IsHiding)
        {
            return;
        }
        // IsClosing is public and stays true from here until the title hide finishes.
        IsClosing = true;
        ImgShareNotice.gameObject.SetActive(false);

        MusicManager.GetManager().Play("btn_click");
        IsHiding = true;


        Singleton<PanelManager>.Instance.HideCoins();
        GameControl.Instance.ground.RoleSys.FreeWinInfo();

        for (int i = 0; i < Btns.Length; i++)
        {//隐藏菜单
            int index = i;
            Tween.Wait(i * 0.1f, () =>
            {
                Tween tweenDelay;
                tweenDelay = new Tween();
                tweenDelay.SetPlanTime(0.5f).SetMiniUpdate((t2) =>
                {
                    Btns[index].image.color = Color.Lerp(BtnColorBegin, BtnColorEnd, t2);
                    // Buttons fade while their scale moves from 1 - GetSinValue(0)*0.5 to 2 -
                    // GetSinValue(1)*0.5.
                    Btns[index].transform.localScale = Vector3.one * (1 - Tween.GetSinValue(t2) * 0.5f + t2);

                }).SetCallBack(()=> {
                    // Deactivated after fading so ShowButtons can later reactivate and replay
                    // them.
                    Btns[index].gameObject.SetActive(false);
                }).Do();
            });
        }
        // The title's 0.9 s hide outlasts the staggered button fades. call() runs before the busy
        // flags are cleared.
        Tween.HidePanel(Title, 0.9f, () =>
        {
            call();
            IsHiding = false;
            IsClosing = false;
        });
    }


    /// <summary>
    /// 展示按钮
    /// </summary>
    private void ShowButtons()
    {
        // Used both after the win sequence and after a share; buttons start 0.05 s apart and fade
        // in over 0.3 s each.
        for (int i = 0; i < Btns.Length; i++)
        {//按钮
            int index = i;
            Btns[index].image.color = BtnColorEnd;
            Tween.Wait(i * 0.05f, () =>
            {
                Btns[index].gameObject.SetActive(true);
                Tween tweenDelay;
                tweenDelay = new Tween();
                tweenDelay.SetPlanTime(0.3f).SetMiniUpdate((t2) =>
                {
                    Btns[index].image.color = Color.Lerp(BtnColorEnd, BtnColorBegin, t2);
                    Btns[index].transform.localScale = Vector3.one * (Tween.GetSinValue(t2) * 0.5f + t2);

                }).Do();
            });
        }
        // Busy flag cleared at a fixed 0.4 s, independent of the button count.
        Tween.Wait(0.4f, () =>
        {
                IsHiding = false;
        });
    }


    /// <summary>
    /// 分享功能
    /// </summary>
    public void DoShare()
    {
        if (IsHiding)
        {
            return;
        }
        MusicManager.GetManager().Play("btn_click");
        IsHiding = true;
        // OpenShare moves the camera, then the roles, then TakePhoto. Only after those steps
        // finish does this callback take and share the screenshot.
        OpenShare(() =>
        {//显示分享页面UI
            // The last argument is the language flag from GameCenterManager.IsChinese; the lambda
            // receives whether sharing succeeded.
            ShareSDKManager.Instance.ShareScreenshot(Singleton<TextManager>.Instance.Get("ShareTitle"), Singleton<TextManager>.Instance.Get("ShareInfo")+GetUrl(), (bool result) =>
                  {
                      if (result)
                      {
                          // Only the first successful share while the panel is up triggers the
                          // delayed reward; HadShared is then set so later shares give nothing.
                          if (!HadShared)
                          {
                              Tween.Wait(0.4f, () =>
                              {
                                  SetShareResult();
                              });
                          }
                          HadShared = true;
                          ImgShareNotice.transform.localScale = Vector3.one;

                      }
                      // Runs on success or failure, and always ends by replaying ShowButtons.
                      FinishShare(ShowButtons);
                  }
            , GameCenterManager.GetInstance().IsChinese());

        });

        // Busy flag released after 1 s, whether or not the share chain has finished.
        Tween.Wait(1, () =>
        {
            IsHiding = false;
        });
    }

    private string GetUrl()
    {
            return "    http://game.example/cubetraveler/";
    }

    private void SetShareResult()
    {
        // Integer Random.Range excludes its maximum, so the reward is 3 to 7 coins.
        int reward = UnityEngine.Random.Range(3, 8);
        Singleton<PanelManager>.Instance.AddCoins(reward);
        Singleton<PanelManager>.Instance.ShowCoinsNotice(reward);
        User.CostCoin(reward, "分享");
        SaveShare();
        HadShared = true;
        ImgShareNotice.gameObject.SetActive(false);
    }

    /// <summary>
    /// The photo frame grows to 1.2× over 0.5 s, then is hidden and reset to 1× so the next share
    /// starts clean. After that the role system ends the share pose and CheckShareRole runs before
    /// call.
    /// </summary>
    private void FinishShare(Tween.CallBack call)
    {
        Tween tween = new Tween();
        TextLevel.gameObject.SetActive(true);
        tween.SetPlanTime(0.5f).SetMiniUpdate((t) =>
              {
                  GameObjPhoto.transform.localScale = Vector3.one * (1 + t*0.2f);

              }).SetCallBack(()=> 
              {
                  GameObjPhoto.SetActive(false);
                  GameObjPhoto.transform.localScale = Vector3.one;
                  GameControl.Instance.ground.RoleSys.FinishShare();
                  CheckShareRole(call);
              }).Do();
    }

    private void SaveShare()
    {

        // Stored format is "_3_7_": an empty value becomes "_", then "N_" is appended. Checking
        // for "_7_" avoids duplicates and keeps 7 from matching 17.
        string sharedLevels = PlayerPrefs.GetString(GameStr.SharedLevels);
        if (sharedLevels.Equals(string.Empty))
        {
            sharedLevels += "_";
        }
        if (!sharedLevels.Contains("_" + GameControl.Instance.NowWinLevel+"_"))
        {
            sharedLevels += GameControl.Instance.NowWinLevel + "_";
        }
        PlayerPrefs.SetString(GameStr.SharedLevels, sharedLevels);

    }
    private bool IsShareSaved()
    {
        // Same delimiter check as SaveShare, so level 7 matches "_7_" but not "_17_".
        return (PlayerPrefs.GetString(GameStr.SharedLevels).Contains("_"+GameControl.Instance.NowWinLevel+"_"));
    }

    private void CheckShareRole(Tween.CallBack call)
    {
        if (PlayerPrefs.GetInt(GameStr.GetRoleShare) == 0)
        {
            // "_3_7_" splits into "", "3", "7", "", which is two more parts than there are levels.
            // So 12 parts means 10 shared levels, and an empty value splits into one part.
            string[] sharedLevels = PlayerPrefs.GetString(GameStr.SharedLevels).Split('_');
            if (sharedLevels.Length >= 12)
            {
                // call is handed to the role panel, so the buttons return after it; the flag is
                // set to 1024 so the grant happens once.
                GameUIGetRole.ShowGetRoleShare(call);
                PlayerPrefs.SetInt(GameStr.GetRoleShare, 1024);
            }
            else {
                call();
            }
        }
        else
        {
            call();
        }
    }

    /// <summary>
    /// All buttons fade together over 0.5 s and are then deactivated. Meanwhile the camera move
    /// begins, and its callback starts the role move.
    /// </summary>
    private void OpenShare(Tween.CallBack call)
    {
        ImgShareNotice.gameObject.SetActive(false);
        Tween tween = new Tween();
        tween.SetPlanTime(0.5f).SetMiniUpdate((t) =>
              {
                  Color c = Color.Lerp(BtnColorBegin, BtnColorEnd, t);
                  Vector3 scale = Vector3.one * (1 - Tween.GetSinValue(t) * 0.5f + t);
                  for (int i = 0; i < Btns.Length; i++)
                  {//隐藏菜单
                      Btns[i].image.color = c;
                      Btns[i].transform.localScale = scale;
                  }
              }).SetCallBack(()=> {
                  for (int i = 0; i < Btns.Length; i++)
                  {//隐藏菜单
                      Btns[i].gameObject.SetActive(false);
                  }
              }).Do();

        Singleton<PanelManager>.Instance.HideCoins();

        GameControl.Instance.MyGameCameraControl.CameraMoveToShare(() =>
        {
            RoleAndStarsMoveToShare(call);
        });
        
    }

    /// <summary>
    /// 小样移动到分享位置
    /// </summary>
    /// <param name="call"></param>
    private void RoleAndStarsMoveToShare(Tween.CallBack call)
    {
        GameControl.Instance.ground.RoleSys.RoleAndStarsMoveToShare(() =>
        {
            TakePhoto(call);
        });
    }


    public GameObject GameObjPhoto;
    public Image ImgTakePhoto;
    /// <summary>
    /// 拍照按钮处理
    /// </summary>
    private void TakePhoto(Tween.CallBack call)
    {
        // The flash image starts opaque and fades over 0.8 s. Role animation speed 0 freezes the
        // pose while the photo frame is shown.
        MusicManager.GetManager().Play("take_photo");
        ImgTakePhoto.gameObject.SetActive(true);
        ImgTakePhoto.color = BtnColorBegin;
        Tween tween = new Tween();
        GameObjPhoto.SetActive(true);
        GameControl.Instance.ground.RoleSys.SetRolesAnimSpeed(0);
        tween.SetPlanTime(0.8f).SetMiniUpdate((t)=> {
            ImgTakePhoto.color = Color.Lerp(BtnColorBegin, BtnColorEnd, t);
        })
            .SetCallBack(()=> {
            ImgTakePhoto.gameObject.SetActive(false);
            if (call != null)
            {
                call();
            }
        }).Do();
    }
    public Sprite ShareChina;
    public Sprite ShareFacebook;

    private void ShowQRcode(Tween.CallBack call)
    {
    }

    /// <summary>
    /// Public closing flag, set for the duration of Hide.
    /// </summary>
    public bool IsClosing = false;


    /// <summary>
    /// Button alpha endpoints shared by every fade in this panel: opaque white to transparent
    /// white.
    /// </summary>
    private Color BtnColorBegin = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    private Color BtnColorEnd = new Color(1.0f, 1.0f, 1.0f, 0.0f);
}

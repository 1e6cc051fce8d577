/*
 * Runs the in-game HUD and overlay panels for a level. It covers starting play after the energy
 * cost and any guide, pausing, resuming, replaying, win, fail, relife and going back to level
 * selection, usually by hiding a panel and then calling GameControl from that panel's completion
 * callback. It also keeps three UI structures: a row of monster target tags (TagUsed) that the
 * Cannon tool spreads across the screen so one can be picked, a column of special tool buttons
 * (BtnsForSpecialTool) that re-centres as tools are spent, and a doubly linked list of timed prop
 * effect icons hung from the empty FirstNode. Run statistics (TimeCount, DeathTimes) are reset in
 * DoGameStart and reported on win or fail. Most ordering comes from chained Tween callbacks rather
 * than direct calls, so a step runs only when the previous animation finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class GameUIControl : MonoBehaviour
{
    #region View Object
    public GameControl MyGameControl;
    public GuideManager MyGuideManager;

    public Button BtnGameStop;
    public GameUIConfirm PanelGameConfirm;
    public GameUIStop PanelGameStop;
    public GameUIStart PanelGameStart;
    public GameUIEnergy PanelGameEnergy;
    public GameUIFail PanelGameFail;
    public GameUIWin PanelGameWin;
    public GameUISpecial PanelGameSpecial;
    public GameUIRelife PanelGameRelife;
    public GameUIGuide PanelGameGuide;
    public Text TextSpecialTime;
    public GameObject PanelGame;
    public GameObject PanelGameUI;
    public GameObject PanelTarget;
    public Text Fps;
    public Text TextLifeNowBase;
    public UITarget TagBase;
    public GameObject UITagBackgroundMore;
    /// <summary>
    /// Monster static IDs. InitTargetInfo reads the sprite of the child MonsterImages/&lt;ID&gt;
    /// under PanelTarget for each one, and AddMonsterTag can only take IDs listed here, because its
    /// dictionary lookup throws for any other key.
    /// </summary>
    public int[] TargrtList;
    /// <summary>
    /// Indexed by (int)SpecialTool.Type. DoSupportOne, Two and Three remove entries 0, 1 and 2, so
    /// the order here must match Cannon, UFO and Friend.
    /// </summary>
    public Button[] BtnSpecialToolBase;
    public GameObject BtnToolPositionObj;
    /// <summary>
    /// Child paths: the first is looked up under PanelGameUI with a prop ID appended, and the other
    /// two under each cloned prop effect.
    /// </summary>
    private const string strPanelEffect = "Panel_Effect/Panel_Effect_";
    private const string strImgTime = "Image_Brackgound/Image_Time";
    private const string strImg = "Image_Brackgound";
    #endregion

    #region Constant
    /// <summary>
    /// Filled once in InitTargetInfo. Dictionary.Add throws if TargrtList holds the same ID twice.
    /// </summary>
    private Dictionary<int, Sprite> TargetSprite = new Dictionary<int, Sprite>();
    private int DeathTimes;
    private int ReplayTimes;
    private int TagCount;
    /// <summary>
    /// Seconds of actual play. It grows only while ground.IsPlaying, so pauses and tool selection
    /// are not counted.
    /// </summary>
    private float TimeCount;

    /// <summary>
    /// Order matters: AbleToDestroyList stores indices into this list, and the first 12 tags sit in
    /// the main row.
    /// </summary>
    private List<UITarget> TagUsed = new List<UITarget>();
    private List<Button> BtnsForSpecialTool = new List<Button>();
    private string U = "U:";
    private string F = ",F:";
    private List<int> AbleToDestroyList = new List<int>();
    private List<Vector3> fromPosition = new List<Vector3>();
    private List<Vector3> EndPosition = new List<Vector3>();

    /// <summary>
    /// Sentinel head with no PropObj; real prop nodes hang from its Next. Because of it, every real
    /// node has a non-null Last, which Remove relies on.
    /// </summary>
    private PropNode FirstNode = new PropNode();
    private int PropEffectCount;

    #endregion


    #region Initialize

    public void Start()
    {
        // Registers the life text as the template for the pooled "Hp" effect that UpdateLife
        // borrows and frees.
        EffectManager.GetCtrl().AddBaseEffect("Hp",TextLifeNowBase.gameObject);

        InitTargetInfo();
    }

    private void InitTargetInfo()
    {
        for (var i = 0; i < TargrtList.Length; i++)
        {
            // If a child for the ID is missing, FindChild gives null and the GetComponent call
            // throws.
            var SpriteDefault = PanelTarget.transform.FindChild("MonsterImages/" + TargrtList[i].ToString()).GetComponent<Image>().sprite;
            TargetSprite.Add(TargrtList[i], SpriteDefault);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Frame rate as the reciprocal of the last frame time; for example, 0.016 s gives 62.5.
        this.Fps.text = U + "Test" + F + (1f / Time.deltaTime).ToString();
        if (GameControl.Instance.ground.IsPlaying)
        {
            TimeCount += Time.deltaTime;
        }
    }
    #endregion

    #region GameUI

    public void ShowSpecialEnd()
    {
        // Special levels store the pass with 0 stars. The collected gold is shown, added through
        // PanelManager and reported via User.CostCoin with the tag "special_get".
        var coin = MyGameControl.ground.RoleSys.GetGold();
        PanelGame.SetActive(true);
        SaveDataManager<LevelSaveInfoManager>.Instance.SavePass(MyGameControl.NowWinLevel, 0);
        this.PanelGameSpecial.Show(coin);
        PanelManager.Instance.AddCoins(coin);
        User.CostCoin(coin, "special_get");
    }

    /// <summary>
    /// 提示过关
    /// </summary>
    public void ShowGameWin()
    {
        // Adding 0.5 before the int cast rounds to the nearest second: 12.6 becomes 13.1, then 13.
        User.GameWin((int)(TimeCount + 0.5f), DeathTimes);
        PanelGame.SetActive(true);
        SaveDataManager<LevelSaveInfoManager>.Instance.SavePass(MyGameControl.NowWinLevel, MyGameControl.ground.RoleSys.GetStar());
        this.PanelGameWin.Show();

        MusicManager.GetManager().Play("win");

    }


    private void DoStarFollow()
    {
        var tween = new Tween();

        tween.SetPlanTime(0.15f).SetMiniUpdate((float t) => 
        {
        }).SetCallBack(this.DoStarFollow).Do();
    }

    private void DoStartHold()
    {
    }

    /// <summary>
    /// 提示复活
    /// </summary>
    public void NoticeRelife()
    {
        // Counted before the player chooses, so a declined relife still reports this death in
        // GameFail.
        DeathTimes++;
        PanelGame.SetActive(true);
        // The first callback accepts: revive, then show the pause button and hide the overlay once
        // it is shown. The second declines: fade out and clear the target tags, show the fail
        // panel and report the run.
        PanelGameRelife.Show(
            () =>
            {
                MyGameControl.Relife();
                Tween.ShowButton(BtnGameStop, 0.5f, () => { PanelGame.SetActive(false); });
            },
             () =>
             {
                 Tween.HidePanel(PanelTarget, 0.5f, ClearTags);
                PanelGameFail.Show();
                User.GameFail((int)(TimeCount + 0.5f), DeathTimes);
             });
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    private void DoGameStart()
    {
        // Per-run counters start from zero here, so Replay and Play both begin fresh statistics.
        TimeCount = 0;
        DeathTimes = 0;
        MyGameControl.GameStart();
        PanelGameUI.SetActive(true);

        // Special levels have no pause button, target panel or tool buttons; a countdown runs
        // instead.
        if (GameControl.IsSpecialLevel())
        {
            BtnGameStop.gameObject.SetActive(false);
            Tween.ShowPanel(TextSpecialTime.gameObject, 0.5f, null);
            // TimeCountLevel shows 30 and counts down once a second. The level ends on the wait
            // after 0 is shown, about 31 s after start.
            SpecialLevelTime = 30;
            TimeCountLevel();
        }
        else
        {
            SetPanelTarget();
            // Fades in the buttons that AddSpecialToolButton has already put in the list.
            for (var i = 0; i < BtnsForSpecialTool.Count; i++)
            {
                Tween.ShowButton(BtnsForSpecialTool[i], 0.5f);
            }

            PanelGame.SetActive(false);
            Tween.ShowButton(BtnGameStop, 0.5f);
            Tween.ShowPanel(PanelTarget, 0.5f);
        }
    }

    private int SpecialLevelTime;
    /// <summary>
    /// Each call is one tick. It repeats by rescheduling itself through Tween.Wait rather than
    /// looping, so the frame is never blocked.
    /// </summary>
    private void TimeCountLevel()
    {
        TextSpecialTime.text = SpecialLevelTime.ToString();
        Tween.Wait(1f, () =>
        {
            if (SpecialLevelTime > 0)
            {
                SpecialLevelTime--;
                TimeCountLevel();
            }
            else
            {
                Tween.HidePanel(TextSpecialTime.gameObject, 0.5f, null);
                DoAtSpecialTimeEnd();
            }
        });
    }

    private void DoAtSpecialTimeEnd()
    {
        MyGameControl.RoleFinishSpecialLevel();
    }

    public void HideGameUI()
    {
        PanelGameUI.SetActive(false);

    }

    /// <summary>
    /// Clones the template Panel_Effect_&lt;PropStaticID&gt; and appends it to the prop list. It
    /// grows for 0.3 s, drains its time bar for Time − 0.6 s and shrinks for 0.3 s, so the whole
    /// run lasts Time; for example, Time 5 gives 0.3 + 4.4 + 0.3. Inside this method Time is the
    /// parameter, not UnityEngine.Time.
    /// </summary>
    public void AddPropEffect(int PropStaticID, PropEffectTweenHolder peth, float Time)
    {
        var Target = PanelGameUI.transform.FindChild(strPanelEffect + PropStaticID).gameObject;

        var prop = GameObject.Instantiate(Target);
        var img = prop.transform.FindChild(strImg).gameObject;
        // Same parent as the template, so the clone lives beside it in the effect panel.
        prop.transform.SetParent(Target.transform.parent);

        var ImgTime = prop.transform.FindChild(strImgTime).GetComponent<Image>();

        var node = new PropNode(prop);
        // Appends at the tail. GetLast walks from the sentinel, so the cost grows with the number
        // of active props.
        node.Last = FirstNode.GetLast();
        FirstNode.GetLast().Next = node;

        PropEffectCount++;
        var rect = prop.GetComponent<RectTransform>();
        // Reset after reparenting so the clone starts at the template origin, at unit scale and
        // with no rotation.
        rect.localPosition = new Vector3(0, 0, 0);
        rect.localScale = new Vector3(1, 1, 1);
        rect.localRotation = new Quaternion();

        // The first real node stays at the origin. Each later one goes 75 units below its
        // predecessor's current position; for example, the third of three unmoved props lands at
        // −150.
        if (FirstNode.Next != node)
        {
            // 处理位置
            rect.localPosition = node.Last.PropObj.GetComponent<RectTransform>().localPosition + new Vector3(0, -75, 0);
        }
        prop.SetActive(true);
        var tween = new Tween();
        tween.SetPlanTime(0.3f).SetMiniUpdate((float t) =>
            {
                rect.localScale = Vector3.one * Tween.GetSinAreaPart(t);
            }).SetCallBack(() =>
            {
                var tweenOut = new Tween();
                // tweenOut is handed to peth through SetTweenByUI before its timing is set.
                peth.SetTweenByUI(tweenOut);

                tweenOut.SetPlanTime(Time - 0.6f).SetMiniUpdate((float t) =>
                {
                    // Fill goes from 1 down to 0 as the effect's time runs out.
                    ImgTime.fillAmount = 1 -t;
                }).SetCallBack(() =>
                {
                    var tweenBack = new Tween();
                    tweenBack.SetPlanTime(0.3f).SetMiniUpdate((float t) =>
                    {
                        rect.localScale = Vector3.one * (1 - Tween.GetSinAreaPart(t));
                    }).SetCallBack(() =>
                    {
                        // Destroy, count and unlink happen together at the end. Remove then slides
                        // the later icons up into the gap.
                        GameObject.Destroy(prop);
                        PropEffectCount--;
                        Remove(node);
                    }).Do();
                }).Do();
            }).Do();
    }

    /// <summary>
    /// Unlinks the node; the sentinel guarantees that node.Last exists. Each later node then slides
    /// up 75 units over 0.2 + 0.05·i s: the first follower takes 0.2 s, the second 0.25 s, and so
    /// on.
    /// </summary>
    private void Remove(PropNode node)
    {
        node.Last.Next = node.Next;
        if (node.Next != null)
        {
            node.Next.Last = node.Last;
        }
        var i = 0;
        for (var NowNode = node.Next; NowNode != null; NowNode=NowNode.Next)
        {
            var Time = i * 0.05f + 0.2f;
            var tween = new Tween();
            var rect = NowNode.PropObj.GetComponent<RectTransform>();
            var Dis = Vector3.up * 75f;
            tween.SetPlanTime(Time).SetMiniUpdate((float time) =>
            {
                // Adds the offset in steps from the difference between the progress and
                // tween.OverPart rather than setting a position. Overlapping slides from two
                // removals therefore add up instead of overriding each other.
                var Move = time - tween.OverPart;
                rect.localPosition = rect.localPosition + Dis * Move;
            }).Do();
            i++;
        }
    }


    /// <summary>
    /// List node for prop effect icons: Next points toward the tail and Last back toward the
    /// sentinel.
    /// </summary>
    public class PropNode
    {
        public GameObject PropObj;
        public PropNode Next;
        public PropNode Last;

        public PropNode() { }

        public PropNode(GameObject PropObj)
        {
            this.PropObj = PropObj;
        }



        /// <summary>
        /// Walks Next to the tail; on a lone sentinel it returns the sentinel itself.
        /// </summary>
        public PropNode GetLast()
        {
            var Now = this;
            while (Now.Next != null)
            {
                Now = Now.Next;
            }
            return Now;
        }
    }
    #endregion


    #region Game Stop
    public void GameStop()
    {
        MyGameControl.Stop();
        Tween.HideButton(BtnGameStop);
        PanelGame.SetActive(true);
        PanelGameStop.Show();
    }

    #endregion


    #region Game Continue
    public void GameContinue()
    {
        MusicManager.GetManager().Play("btn_click");
        // The overlay stays until the stop panel's hide finishes, and play resumes only after the
        // pause button is fully shown.
        PanelGameStop.Hide(() =>
        {
            PanelGame.SetActive(false);
            Tween.ShowButton(BtnGameStop, 0.5f, () =>
            {
                MyGameControl.Continue();
            });
        });
    }

    #endregion


    #region Game Replay


    public void DoGameReplayFromStop()
    {
        MusicManager.GetManager().Play("btn_click");
        // Arguments are the confirm action, a no-op cancel, and text keys for the message and the
        // button. Tools are cleared before Replay so the next start rebuilds the button list from
        // empty.
        PanelGameConfirm.CheckConfirm(() =>
        {
            Tween.HidePanel(PanelTarget, 0.5f, ClearTags);
            PanelGameStop.Hide(() =>
           {
               ClearToolBtns();
               Replay();
           });
        }, () => { }, TextManager.Instance.Get("ChongWanCiGuan"), TextManager.Instance.Get("ChongWan"));
    }

    public void DoGameReplayFromFail()
    {
        PanelGameFail.Hide(() =>
        {
            ClearToolBtns();
            Replay();
        });
    }

    public void DoGameReplayFromWin()
    {
        // ClearTags may run twice here; the second call finds an empty list and does nothing.
        Tween.HidePanel(PanelTarget, 0.5f, ClearTags);
        PanelGameWin.Hide(() =>
        {
            ClearToolBtns();
            ClearTags();
            Replay();
        });
    }
    #endregion


    #region Go To Levels

    /// <summary>
    /// Same confirm pattern. The overlay is switched off only after the stop panel has hidden, and
    /// then GameControl takes over.
    /// </summary>
    public void BackToLevelsPanelFromStop()
    {
        MusicManager.GetManager().Play("btn_click");
        PanelGameConfirm.CheckConfirm(() =>
        {
            ClearToolBtns();
            Tween.HidePanel(PanelTarget, 0.5f);
            PanelGameStop.Hide(() =>
           {
               PanelGame.SetActive(false);
               BackToLevels();
           });
        }, null, TextManager.Instance.Get("FanHuiDaoGuanqiaxuanze"), TextManager.Instance.Get("QueDing"));
    }

    private void BackToLevels()
    {
        MyGameControl.BackToLevels();
    }

    #endregion

    #region Game Replay
    /// <summary>
    /// A level with a guide point shows the guide first. Both paths then spend energy through
    /// PanelGameEnergy and start with DoGameStart.
    /// </summary>
    public void Play()
    {
        // Guide Begin
        {
            var gp = MyGuideManager.GetGuidePoint(GameControl.Instance.NowWinLevel);
            if (null != gp)
            {
                PanelGameGuide.Show(gp, () =>
                {
                    PanelGameEnergy.DoCost(DoGameStart);
                });
            }
            else
            {
                PanelGameEnergy.DoCost(DoGameStart);
            }
        }
        // Guide End
    }

    /// <summary>
    /// 重新生成场景关卡
    /// </summary>
    private void Replay()
    {
        // The ground and roles are cleared before ReInitLevel rebuilds the level.
        MyGameControl.ground.ClearGround(true);
        MyGameControl.ground.RoleSys.Clear();

        PanelGame.SetActive(true);
        MyGameControl.ReInitLevel();
        // With tool selection available, the start panel is shown again once the level is ready;
        // otherwise play begins straight away through Play.
        if (PanelGameStart.HasToolSelect())
        {
            MyGameControl.ReadyForReplay(PanelGameStart.Show);
        }
        else
        {
            MyGameControl.ReadyForReplay(this.Play);
        }
    }

    #endregion


    #region Back To Levels

    public void BackToLevelsPanelFromStart()
    {
        PanelGameStart.Hide(BackToLevels);
    }

    public void BackToLevelsPanelFromFail()
    {
        ClearToolBtns();
       Tween.HidePanel(PanelTarget, 0.5f, ClearTags);
        PanelGameFail.Hide(BackToLevels);
    }

    public void GoToNextLevelFromWin()
    {
        ClearToolBtns();
        // Every tenth level returns to level selection instead of moving on directly; for example,
        // level 20 goes back and level 21 continues.
        if (GameControl.Instance.NowWinLevel % 10 == 0)
        {
            BackToLevelsPanelFromWin();
        }
        else
        {
            PanelGameWin.Hide(() =>
            {
                // The star count is read from RoleSys before tags are cleared and passed on to
                // GameControl.
                MyGameControl.MoveToNextNow(MyGameControl.ground.RoleSys.GetStar());
                ClearTags();
            });
        }
    }

    public void BackToLevelsPanelFromWin()
    {
        ClearToolBtns();
        PanelGameWin.Hide(() =>
            {
                PanelGameWin.gameObject.SetActive(false);
                PanelGame.SetActive(false);
                MyGameControl.MoveToNextLevel(MyGameControl.ground.RoleSys.GetStar());
                ClearTags();
            });
    }

    public void BackToLevelsPanelFromSpecial()
    {
        this.PanelGameSpecial.Hide(() =>
            {
                PanelGameSpecial.gameObject.SetActive(false);
                PanelGame.SetActive(false);
                MyGameControl.MoveToNextLevel(0);
            });
    }

    public void GamePlay()
    {
        PanelGameStart.Hide(() =>
        {
            Play();
        });
    }
    #endregion


    #region On Game Begin

    /// <summary>
    /// 提示体力不足，游戏准备
    /// </summary>
    public void GameBeReady()
    {
        PanelGame.SetActive(true);
        ClearToolBtns();
        // With energy left, the start panel opens. Otherwise the recovery dialog either opens it
        // after recovery or returns to level selection.
        if(SaveDataManager<EnergyManager>.Instance.GetCurrentEnergy() > 0){
            PanelGameStart.Show();
        }
        else
        {
            PanelManager.Instance.ShowEnergyRecover(()=>{ PanelGameStart.Show(); },() =>
            {
                   GameControl.Instance.BackToLevels();
            });
        }
    }

    #endregion


    #region Life

    /// <summary>
    /// 更新体力显示
    /// </summary>
    public void UpdateLife(int lifeChange ,Transform tf)
    {
        // Shows a floating +n (green) or −n (red) over the given transform. It pops in from zero
        // scale over 0.2 s, then rises and fades over 0.8 s, and finally hands the pooled "Hp"
        // effect back through Free.
        Color colorbegin, colorend;
        var IndexLife = EffectManager.GetCtrl().GetEffect("Hp");
        var ShowingBlock = IndexLife.EffectObject.GetComponent<Text>();
        ShowingBlock.transform.position = tf.position + Vector3.up * 30;
        ShowingBlock.transform.SetParent(TextLifeNowBase.transform.parent);
        ShowingBlock.gameObject.SetActive(true);

        var FadeOut = new Tween();
        if (lifeChange > 0)
        {
            ShowingBlock.text = "+" + lifeChange;
             // 0xff / 0xff is integer division and equals 1, so the colour starts fully opaque.
             colorbegin = new Color(0, 1, 0, 0xff / 0xff);
             colorend = new Color(0, 1, 0, 0);
        }
        else
        {
            ShowingBlock.text = lifeChange.ToString();
            colorbegin = new Color(1, 0, 0, 0xff / 0xff);
            colorend = new Color(1, 0, 0, 0);
        }
        FadeOut.SetPlanTime(0.8f).SetMiniUpdate((float time) =>
        {
            // Rises from 30 to 60 units above tf as the time goes from 0 to 1, and keeps following
            // tf if it moves.
            ShowingBlock.transform.position = tf.position + Vector3.up * 30 * (1 + time);
            ShowingBlock.color = Color.Lerp(colorbegin, colorend, time);
        }).SetCallBack(IndexLife.Free).AllowStop(false);


        // FadeOut is only configured above; it starts from this pop-in tween's callback.
        var DoWhenDone = new Tween();

        ShowingBlock.transform.localScale = Vector3.zero;
        DoWhenDone.SetPlanTime(0.2f).SetMiniUpdate((float tt) => 
        {
            ShowingBlock.transform.localScale = Vector3.one * (Tween.GetSinValue(tt) * 0.5f + tt);
        }).SetCallBack(FadeOut.Do).Do();

    }

    #endregion


    #region Stop Btn

    public void HideBtnStop()
    {
        Tween.HideButton(BtnGameStop);
    }

    #endregion


    #region Target Panel
    /// <summary>
    /// 添加怪物标签
    /// </summary>
    /// <param name="MonsterStaticID"></param>
    public UITarget AddMonsterTag(int MonsterStaticID)
    {
        // Clones TagBase with the monster's sprite. Tags 1 to 12 join TagBase's row; from the 13th
        // (TagUsed.Count 12) on they go into UITagBackgroundMore, which is switched on. Scale is
        // reset after reparenting.
        var tag = Instantiate(TagBase);
        tag.Init(TargetSprite[MonsterStaticID]);

        tag.gameObject.SetActive(true);
        if (TagUsed.Count < 12)
        {
            tag.transform.SetParent(TagBase.transform.parent);
        }
        else
        {
            UITagBackgroundMore.SetActive(true);
            tag.transform.SetParent(UITagBackgroundMore.transform);
        }
        tag.transform.localScale = Vector3.one;

        TagUsed.Add(tag);
        TagCount++;

        return tag;
    }

    private void SetPanelTarget()
    {
    }

    /// <summary>
    /// 清除怪物标签
    /// </summary>
    public void ClearTags()
    {
        // Destroys every tag object and empties the list, which also drops any indices
        // AbleToDestroyList held.
        for (var i = 0; i < this.TagUsed.Count; i++)
        {
            GameObject.Destroy(TagUsed[i].gameObject);
        }
        TagUsed.Clear();
    }

    public void ShowTagFinish(Tween.CallBack call)
    {
        // Waits 0.8 s, then starts each tag's ShowWin 0.3 s apart and hides the panel 0.1 s after
        // the last start. With 3 tags, starts come at 0, 0.3 and 0.6 s, the hide at 1.0 s, and
        // call runs after the hide.
        Tween.Wait(0.5f + 0.3f, () =>
        {
            for (int i = 0; i < TagUsed.Count; i++)
            {
                // Copies the loop counter because every closure would otherwise share the single
                // variable i and see its final value.
                int index = i;
                Tween.Wait(i * 0.3f, () => { TagUsed[index].ShowWin(0.4f); });
            }
            Tween.Wait(TagUsed.Count * 0.3f + 0.1f, () => { Tween.HidePanel(PanelTarget, 0.5f, call); });
        });
    }
    #endregion


    #region Tool


    private void ShowAllowTag()
    {
        // Switches the game to TOOL_WORK and turns off the row layout, so the tweened tag
        // positions below aren't overwritten by the layout group.
        GameControl.GameState = GameControl.STATE.TOOL_WORK;
        PanelTarget.GetComponentInChildren<HorizontalLayoutGroup>().enabled = false;
        for (var i = 0; i < TagUsed.Count; i++)
        {
            if (TagUsed[i].IsAbleToDestroy())
            {
                AbleToDestroyList.Add(i);
                fromPosition.Add(TagUsed[i].transform.position);
            }
        }

        var tween = new Tween();
        // Integer division. With width 1080 and 3 candidates, Per is 216 and the targets are x =
        // 324, 540 and 756, centred on the screen at 60% height.
        var Per = Screen.width / (AbleToDestroyList.Count + 2);
        for (var i = 0; i < AbleToDestroyList.Count; i++)
        {
            var endP = new Vector3(Per * (i + 1.5f), Screen.height * 0.6f, 0);
            EndPosition.Add(endP);
        }
        tween.SetPlanTime(0.5f).SetMiniUpdate((float t) =>
        {

            var scale = Vector3.one * (1 + Tween.GetSinValue(t) * 0.5f + t * 0.5f);
            for (var i = 0; i < this.AbleToDestroyList.Count; i++)
            {
                // Index i pairs AbleToDestroyList, fromPosition and EndPosition; all three are
                // filled together and cleared together in ClearSupportList.
                TagUsed[AbleToDestroyList[i]].transform.position = fromPosition[i] * (1 - t) + EndPosition[i] * t;
                TagUsed[AbleToDestroyList[i]].transform.localScale = scale;
            }
        }).SetCallBack(() =>
        {
           // After the spread, each candidate shows its select button. Picking one returns all
           // tags, spends a Cannon, drops button 0, re-centres the rest, and destroys that tag's
           // monster, with play resuming through SupportContinue.
           for (var i = 0; i < this.AbleToDestroyList.Count; ++i)
           {
               var tag = TagUsed[AbleToDestroyList[i]];
               tag.DoForButton = () =>
               {
                   AllTagBack(() =>
                   {
                       SpecialTool.CostTool(SpecialTool.Type.Cannon);
                       this.BtnsForSpecialTool.Remove(this.BtnSpecialToolBase[0]);
                       MoveSpecialButton();
                       GameControl.Instance.DestroyMonster(tag.Monster, SupportContinue);
                   });
               };
               tag.BtnSelectToDestory.gameObject.SetActive(true);
           }
        }).Do();

    }

    private void ClearSupportList()
    {
        AbleToDestroyList.Clear();
        fromPosition.Clear();
        EndPosition.Clear();
    }


    /// <summary>
    /// Reverses ShowAllowTag's motion and hides the select buttons. Only at the end does it restore
    /// the layout and empty the three index lists, which must stay intact while the tween reads
    /// them.
    /// </summary>
    private void AllTagBack(Tween.CallBack call)
    {
        var tween = new Tween();
        tween.SetPlanTime(0.5f).SetMiniUpdate((float t) =>
       {
           for (var i = 0; i < this.AbleToDestroyList.Count; i++)
           {
               TagUsed[AbleToDestroyList[i]].transform.position = EndPosition[i] * (1 - t) + fromPosition[i] * t;
               TagUsed[AbleToDestroyList[i]].transform.localScale = Vector3.one * (1.5f - 0.5f * t);
               TagUsed[AbleToDestroyList[i]].BtnSelectToDestory.gameObject.SetActive(false);
           }
       }).SetCallBack(
        () =>
        {
            PanelTarget.GetComponentInChildren<HorizontalLayoutGroup>().enabled = true;
            ClearSupportList();
            if (call != null)
            {
                call();
            }
        }).Do();
    }

    /// <summary>
    /// 道具选择中-暂停游戏
    /// </summary>
    private void SupportStop()
    {
        MusicManager.GetManager().Play("btn_click");
        // Play halts before every tween is stopped through TweenManager, and the tool and pause
        // buttons are then hidden over 0.3 s.
        MyGameControl.ground.IsPlaying = false;
        TweenManager.GetCtrl().StopAllTween();

        for (var i = 0; i < BtnsForSpecialTool.Count; i++)
        {
            Tween.HideButton(BtnsForSpecialTool[i], 0.3f);
        }
        Tween.HidePanel(BtnGameStop.gameObject, 0.3f);
    }

    /// <summary>
    /// 道具选择中-重新开始游戏
    /// </summary>
    private void SupportContinue()
    {
        // Reverse of SupportStop. Tweens resume and IsPlaying comes back only after the pause
        // button has finished showing.
        for (var i = 0; i < BtnsForSpecialTool.Count; i++)
        {
            Tween.ShowButton(BtnsForSpecialTool[i], 0.4f);
        }
        Tween.ShowPanel(BtnGameStop.gameObject, 0.4f, () =>
        {
            TweenManager.GetCtrl().ContinueAllTween();
            MyGameControl.ground.IsPlaying = true;
        });
    }

    public void DoSupportOne()
    {
        // Ignored unless play is running, so a tool can't be used while paused or while another
        // tool is in progress; the Cannon also needs a monster tag that it can pick.
        if (!GameControl.Instance.ground.IsPlaying || !TagUsed.Exists(tag => tag.IsAbleToDestroy()))
            return;
        // Play is paused before the candidate tags are spread, so nothing moves while one is being
        // picked.
        SupportStop();
        ShowAllowTag();
    }

    public void DoSupportTwo()
    {
        if (!GameControl.Instance.ground.IsPlaying)
            return;
        SupportStop();
        GameControl.Instance.ComeOutUFO(SupportContinue);
        // The UFO is spent and its button removed after 0.3 s, the same length as the button hide
        // started by SupportStop.
        Tween.Wait(0.3f, () =>
        {
            SpecialTool.CostTool(SpecialTool.Type.UFO);
            this.BtnsForSpecialTool.Remove(this.BtnSpecialToolBase[1]);
            MoveSpecialButton();
        });
    }

    public void DoSupportThree()
    {
        if (!GameControl.Instance.ground.IsPlaying)
            return;
        SupportStop();
        GameControl.Instance.AddNewFriend(SupportContinue);

        // Same pattern as the UFO: the Friend is spent and button 2 is removed after the 0.3 s
        // hide.
        Tween.Wait(0.3f, () =>
        {
            SpecialTool.CostTool(SpecialTool.Type.Friend);
            this.BtnsForSpecialTool.Remove(this.BtnSpecialToolBase[2]);
            MoveSpecialButton();
        });
    }




    #endregion

    #region Tool UI

    /// <summary>
    /// 隐藏道具s
    /// </summary>
    public void ClearToolBtns()
    {
        // Empties the active list and deactivates every base button, including ones never added.
        BtnsForSpecialTool.Clear();
        for (var i = 0; i < BtnSpecialToolBase.Length; i++)
        {
            BtnSpecialToolBase[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 添加一个道具
    /// </summary>
    /// <param name="type"></param>
    public void AddSpecialToolButton(SpecialTool.Type type)
    {
        // Stacks buttons 115 units down from BtnToolPositionObj: index 0 sits at its y, index 1 at
        // y − 115. Adding a type twice puts the same Button in the list twice, and it takes the
        // later slot.
        var index = BtnsForSpecialTool.Count;
        BtnsForSpecialTool.Add(BtnSpecialToolBase[(int)type]);

        BtnsForSpecialTool[index].GetComponent<RectTransform>().anchoredPosition = new Vector2(BtnToolPositionObj.GetComponent<RectTransform>().anchoredPosition.x , BtnToolPositionObj.GetComponent<RectTransform>().anchoredPosition.y - 115*index);
    }

    /// <summary>
    /// 将所有道具移动到屏幕中心
    /// </summary>
    private void MoveSpecialButton()
    {
        // The target for button i is anchor − 115·i + 115·(n − 1)/2, which centres the column on
        // the anchor; with n = 2 that is +57.5 and −57.5. MoveUI is given the difference from the
        // current position and runs for 0.5 s.
        var vOne = new Vector2(0, 115);

        var vPosition = BtnToolPositionObj.GetComponent<RectTransform>().anchoredPosition;

        for (var i = 0; i < BtnsForSpecialTool.Count; i++)
        {
            var move = vPosition - vOne * i + vOne * (BtnsForSpecialTool.Count - 1) /2 -
                       BtnsForSpecialTool[i].GetComponent<RectTransform>().anchoredPosition;
            Tween.MoveUI(BtnsForSpecialTool[i].gameObject, move, 0.5f);
        }
    }

    public void SetToolButtonPosition()
    {
        for (var i = 0; i < BtnsForSpecialTool.Count; i++)
        {
            // Instant, one-off shift up by 115·(n − 1)/2. After AddSpecialToolButton places 3
            // buttons at 0, −115 and −230, they end at 115, 0 and −115; a second call would shift
            // them again.
            BtnsForSpecialTool[i].GetComponent<RectTransform>().anchoredPosition +=  Vector2.up*115*(BtnsForSpecialTool.Count-1)/2;
        }
    }
    



    #endregion
}

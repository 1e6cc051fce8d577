/*
 * Builds a level's ground from one JSON object and then drives it each frame. CreateByJson lays
 * out lighting, terrain, towers, prop makers and the role's start point. ToursAndRoleComeOut plays
 * the entry animation, and GameStart sets IsPlaying so that Update begins ticking every Tour and
 * PorpMaker; Stop and Continue toggle that flag and pause or resume the role system. DieTourCount
 * is reset by ShowToursComeOut and counted up by DoTourDestroy. ClearGround keeps the ground
 * effect on a replay, matching CreateByJson skipping ground building when IsRetry is true.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class Ground : MonoBehaviour {

    /// <summary>
    /// Y coordinate given to RolePosition whatever the level data holds; only x and z come from the
    /// JSON.
    /// </summary>
    const int RoleHeight = 18;
    public RoleSystem RoleSys;
    public Tour TourBase;
    public List<Tour> ListTour = new List<Tour>();
    public List<PorpMaker> ListPropMaker = new List<PorpMaker>();
    public bool IsPlaying;
    Tween.CallBack DoAfterComeOut;
    public Tween.CallBack DoAtFail;
    /// <summary>
    /// Towers destroyed since the last ShowToursComeOut, compared with ListTour.Count in
    /// DoTourDestroy.
    /// </summary>
    int DieTourCount;
    public GroundEffect GroundEffectObj;
    public GameObject ObjectHolder;
    public Vector3 RolePosition;
    public Light LightOfLeft, LightOfRight;
    Color WaterColor;

    //////////////////////////////报表需要的数据
    public static int BrickCountOnGround;
    void Start()
    {
        RoleSys.InitMyRole();
        GameControl.Instance.MyGameCameraControl.SetRoleLookAt(RoleSys.GetMyRole());
    }
    void Update()
    {
        // Towers and prop makers are not ticked before GameStart, during the entry animation or
        // after Stop.
        if (!IsPlaying)
            return;
        for (int i = 0; i < ListTour.Count; i++)
        {
            ListTour[i].DoUpdate();
        }
        for (int i = 0; i < ListPropMaker.Count; i++)
        {
            ListPropMaker[i].OnUpdate();
        }

    }
    public void IceWork()
    {
        for (int i = 0; i < ListTour.Count; i++)
        {
            ListTour[i].IceWork();
        }
    }
    public void IceFree()
    {
        for (int i = 0; i < ListTour.Count; i++)
        {
            ListTour[i].IceFree();
        }
    }
    /// <summary>
    /// Always reads "tours" (unless the level is special) and "props", plus "backgrounds",
    /// "grounds", "bricks", "buildings" and "door" unless IsRetry; "role" and "support" are
    /// optional. A retry rebuilds the holder, towers and props but leaves the existing ground and
    /// lighting in place.
    /// </summary>
    public void CreateByJson(JsonData jd, bool IsRetry = false)
    {
        // A new holder on each call; ClearGround destroys the previous one, and bricks and prop
        // objects are parented here.
        ObjectHolder = new GameObject("ObjectHolder");
        ObjectHolder.transform.SetParent(transform);
        gameObject.transform.position = Vector3.zero;
        if (!IsRetry)
        {
            // Must run before CreateGroundByJson, because it sets WaterColor, which
            // CreateGroundByJson hands to the ground effect.
            SetLight(jd["backgrounds"]);

            CreateGroundByJson(jd["grounds"], jd["bricks"], jd["buildings"], jd["door"]); //创建地面的积木//创建所有battery

          
            GroundEffectObj.GroundAll.transform.SetParent(transform);
            GroundEffectObj.GroundAll.transform.rotation = new Quaternion();
        }

        BulletManager.GetCtrl().InitBulletHolder(transform);// 生成子弹

        if (!GameControl.IsSpecialLevel()) {
            CreateToursByJson(jd["tours"]); //创建炮塔
        }

        CreatePropsByJson(jd["props"]); //创建双倍积木，加速带之类的。

        if (jd.Dictionary.Contains("role"))
        {
            // Parsed through ToString, so the value may be a JSON number or a numeric string; x 4
            // and z -2 give RolePosition (4, 18, -2).
            float roleX = float.Parse(jd["role"]["x"].ToString());
            float roleZ = float.Parse(jd["role"]["z"].ToString());
            RolePosition = new Vector3(roleX, RoleHeight, roleZ);
        }
        else
        {
            RolePosition = new Vector3(0, RoleHeight, 0);
        }
        if (jd.Dictionary.Contains("support"))
        {
            RoleSys.SetSupportFriendsLocation(jd["support"]);
        }
    }
    /// <summary>
    /// Animates both lights over 2 seconds from their current intensity to the JSON value plus 0.3;
    /// a current 0.5 with "left" 1.0 gives a distance of 0.8, ending at 1.3.
    /// </summary>
    private void SetLight(JsonData jd) {
        Tween tLight = new Tween();
        float ValueLeft = LightOfLeft.intensity;
        float ValueRight = LightOfRight.intensity;
        float ValueLeftDis = float.Parse(jd["left"].ToString()) - ValueLeft + 0.3f;
        float ValueRightDis = float.Parse(jd["right"].ToString()) - ValueRight + 0.3f;
        tLight.SetPlanTime(2.0f).SetMiniUpdate((t) => {
            LightOfLeft.intensity  = ValueLeft+ ValueLeftDis * t;
            LightOfRight.intensity = ValueRight + ValueRightDis * t;
        }).Do();

        if (jd.Dictionary.Contains("water"))
        {
            // "water" holds four underscore-separated 0–255 integers in r_g_b_a order;
            // "0_128_255_255" gives about (0, 0.5, 1, 1).
            string[] WaterArea = jd["water"].ToString().Split(new char[] { '_' });
            float color = 1f / 255;
            WaterColor = new Color(
               int.Parse(WaterArea[0]) * color,
                int.Parse(WaterArea[1]) * color,
                int.Parse(WaterArea[2]) * color,
                int.Parse(WaterArea[3]) * color
                );
        }
        else
        {
            // Default when there is no "water" key: cyan at half alpha.
            WaterColor = new Color(0, 1, 1,0.5f);
        }
    }

    /// <summary>
    /// In special levels no towers exist, so the role's one-second wait completes the callback;
    /// otherwise call fires when the last tower finishes coming out, and the role's wait gets no
    /// callback.
    /// </summary>
    public void ToursAndRoleComeOut(Tween.CallBack call)
    {
        IsPlaying = false;
        RoleSys.ShowMyRole(true);
        if (GameControl.IsSpecialLevel())
        {
            RoleComeOut(call);
        }
        else {
            ShowToursComeOut(() => {
                call();
            });
            RoleComeOut(null);
        }
    }
    void CheckFriends()
    {
    }

    void RoleComeOut(Tween.CallBack call)
    {
        GameControl.Instance.GetFriendsInThisLevel();
        RoleSys.MyRoleComeOut(RolePosition, new Quaternion());
        Tween.Wait(1, call);
    }
    public void GameStart()
    {
        BrickCountOnGround = 0;
        GameControl.GameState = GameControl.STATE.PLAYING;
        IsPlaying = true;
        RoleSys.GameStart();
    }

    /// <summary>
    /// Towers appear in list order, 0.12 s apart: with three towers, at 0, 0.12 and 0.24 s. Only
    /// the last one receives call, so the callback follows the final tower's entrance.
    /// </summary>
    public void ShowToursComeOut(Tween.CallBack call)
    {
        DieTourCount = 0;
        for (int i = 0; i < ListTour.Count; i++)
        {
            // Copied so that each closure captures its own index rather than the shared loop
            // variable.
            int index = i;
            ListTour[i].HideTour();
            Tween t = new Tween();
            if (index == ListTour.Count - 1)
            {
                t.SetPlanTime(i * 0.12f).SetCallBack(() =>
                {
                    ListTour[index].ComeOut(call);
                }).Do();
            }
            else
            {
                t.SetPlanTime(i * 0.12f).SetCallBack(() =>
                {
                    ListTour[index].ComeOut(null);
                }).Do();
            }
        }
    }
    public void DoTourDestroy() {
        DieTourCount ++;
        // Equality test, so DoAtFail fires once, on the call that brings the count to the number
        // of towers; later calls pass it and do not fire again.
        if (DieTourCount == ListTour.Count) {
            DoAtFail();
        }
    }

    void WinQuick() {
        Tween.Wait(1, () => {
            DoAtFail();
            for (int i = 0; i < ListTour.Count; i++)
            {
                ListTour[i].HideTour();
            }
        });
    }
    /// <summary>
    /// Each entry needs "x", "y" and "monster"; the JSON "y" is used as the world z coordinate. The
    /// height is read from the ground cell at that spot, so the ground must already be built.
    /// </summary>
    void CreateToursByJson(JsonData jd)
    {
        string x = "x", y = "y", monster = "monster", ID = "static_id";

        for (int i = 0; i < jd.Count; i++)
        {
            Tour t = Object.Instantiate(TourBase);
            t.SetRole(RoleSys);
            t.transform.SetParent(gameObject.transform); // 这里生成好炮塔
            t.gameObject.SetActive(true);

            float xx = float.Parse(jd[i][x].ToString());
            float zz = float.Parse(jd[i][y].ToString());
            float height = GroundEffectObj.GetHeight(GroundEffectObj.GetGroundIndex(xx, zz));


            // TourBase's own y plus the ground height sets the tower on top of the terrain at that
            // cell.
            t.transform.position = new Vector3(xx,
                TourBase.transform.position.y + height, 
                zz); //设置位置，然后 t monster 去改变炮塔的升降
            t.SetBrickArea(); //换完monster以后,设置Brick的Area。

            JsonData monsterJson = jd[i][monster];
            t.SetMonsterData(monsterJson); // 设置怪物 
         

            ListTour.Add(t);
        }

    }

    /// <summary>
    /// One PorpMaker per "props" entry; it is given the ground effect and the current holder before
    /// SetInfo reads the entry.
    /// </summary>
    void CreatePropsByJson(JsonData jd)
    {
        for (int i = 0; i < jd.Count; i++)
        {
            PorpMaker p = new PorpMaker();
            p.GroundEffectInfo = GroundEffectObj;
            p.GamePlayOnGroundHolder = ObjectHolder;
            p.SetInfo(jd[i]);
            ListPropMaker.Add(p);
        }
    }
   
    
    /// <summary>
    /// The calls run in the order the ground is built: init for the current big level, bricks,
    /// ground info, buildings, ground mesh, door, then the water colour set earlier by SetLight.
    /// </summary>
    void CreateGroundByJson(JsonData jdGround, JsonData jdBricks, JsonData jdBuilding, JsonData jdDoor)
    {

        GroundEffectObj.Init(GameControl.BigLevel);
        GroundEffectObj.InitCubes(jdBricks); //创建所有beatery
        GroundEffectObj.SetCroundInfo(jdGround);
        
        GroundEffectObj.CreateBuilding(jdBuilding);
        GroundEffectObj.CreateGround();
        GroundEffectObj.SetSpaceDoor(jdDoor);
        GroundEffectObj.SetWaterColor(WaterColor);
    }

    void ClearTour()
    {
        for (int i = 0; i < ListTour.Count; i++)
        {
            Destroy(ListTour[i].gameObject);
        }
        ListTour.Clear();
    }
    void ClearPropMaker()
    {
        for (int i = 0; i < ListPropMaker.Count; i++)
        {
            ListPropMaker[i].Clear();
        }
        ListPropMaker.Clear();
    }

    /// <summary>
    /// Pass true on a replay to keep the ground effect for a CreateByJson retry; everything else
    /// CreateByJson made is removed.
    /// </summary>
    public void ClearGround(bool Replay)
    {
        if (!Replay)
        {
            GroundEffectObj.Clear();
        }
        // Destroying the holder also removes the bricks and prop objects parented to it.
        Destroy(ObjectHolder);
        ClearTour();
        ClearPropMaker();

        RoleSys.ClearRoleFollowStar();
        EffectManager.GetCtrl().FreeAll();
    }
    public void Stop()
    {
        IsPlaying = false;
        RoleSys.GameStop();
    }
    public void Continue()
    {
        IsPlaying = true;
        RoleSys.GameContinue();
    }

}

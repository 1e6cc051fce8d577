/*
 * Spawns props on the ground grid from one underscore-separated config entry and can respawn them
 * in a loop. SetInfo must run first to fill the id, timings, height and area list. OnUpdate then
 * counts time and creates props once TimeStart passes. Each prop's finish callback is Next, which,
 * when looping, restarts the count with TimeWait as the new delay. Clear sets IsClear and destroys
 * the props created so far, and pending pop-in tweens check IsClear.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class PorpMaker
{
    private const string Str_static_id = "static_id";
    private const string Str_time_start = "time_start";
    private const string Str_time_hold = "time_hold";
    private const string Str_time_wait = "time_wait";
    private const string Str_height = "height";
    private const string Str_loop = "loop";
    private const string Str_1 = "1";
    private const string Str_area_ = "area_";
    public static string LevelPass = "LEVEL_PASS_";
    private float TimeStart;
    private float TimeHold;
    private float TimeWait;
    private int Height;
    private List<int> AreaNums = new List<int>();
    private bool IsLoop;
    private int StaticID;
    private float TimeCount;
    private bool IsFinish;
    private bool IsClear;
    public GroundEffect GroundEffectInfo;
    public GameObject GamePlayOnGroundHolder;
    private List<Prop> PropObjects = new List<Prop>();
    public void OnUpdate()
    {
        if (IsFinish)
        {
            return;
        }
        TimeCount += Time.deltaTime;
        // IsFinish blocks further spawns until Next re-arms the countdown after a prop expires.
        if (TimeCount > TimeStart)
        {
            CreateProp();
            IsFinish = true;
        }
    }
    private void CreateOneProp(int index)
    {
        Prop p = PropManager.GetCtrl().GetProp(StaticID);
        PropObjects.Add(p);
        p.transform.position = GetPosition(index);
        p.gameObject.SetActive(true);
        p.SetFinish(Next);
        p.SetHolderTime(TimeHold);
        // Lifts the prop by Height+0.1 and pushes Bottom down by Height+0.2 so it sits back near
        // the ground. The time counter is then placed at Bottom.
        p.transform.position += new Vector3(0, Height + 0.1f, 0);
        p.transform.SetParent(GamePlayOnGroundHolder.transform);
        p.transform.localScale *= 0.95f;
        p.Bottom.transform.position += new Vector3(0, -Height - 0.2f, 0);
        p.TimeCount.transform.position = p.Bottom.transform.position;

        MusicManager.GetManager().Play("prop_out", p.transform.position);
        Vector3 size = p.transform.localScale;
        Tween twpropOn = new Tween();
        twpropOn.SetPlanTime(0.3f).SetMiniUpdate((t) =>
        {
            if (IsClear)
            {
                twpropOn.SetPlanTime(0f);
            }
            p.transform.localScale = size * (t + Tween.GetSinValue(t) * 0.5f);
        }).SetCallBack(() =>
        {
            // After a clear the tag and collider are not added, so a prop still popping in never
            // becomes collectible.
            if (IsClear)
            {
                return;
            }
            p.gameObject.AddComponent<GroundObjectTag>();
            p.GetComponent<Collider>().enabled = true;
        }).Do();
    }
    private void CreateProp()
    {
        // Special levels place a prop in every area. Other levels pick one area at random.
        if (GameControl.IsSpecialLevel())
        {
            for (int i = 0; i < AreaNums.Count; i++)
            {
                CreateOneProp(AreaNums[i]);
            }
        }
        else
        {
            int index = AreaNums[UnityEngine.Random.Range(0, AreaNums.Count)];
            // Prop 30005 is skipped once the level has been passed more than five times. With no
            // prop created, Next is never called and the maker does not respawn it.
            if (StaticID == 30005 && IsFiveTimePass())
            {
                return;
            }
            CreateOneProp(index);
        }
    }
    private bool IsFiveTimePass()
    {
        // Reads the pass count stored under LevelPass plus the level number. A missing key reads
        // as 0.
        return PlayerPrefs.GetInt(LevelPass + GameControl.Instance.NowWinLevel) > 5;
    }
    private void Next()
    {
        if (IsClear)
        {
            return;
        }
        // Without IsLoop the maker stays finished, so a non-looping entry spawns only once.
        if (IsLoop)
        {
            TimeCount = 0;
            TimeStart = TimeWait;
            IsFinish = false;
        }
    }
    public void Reset()
    {
    }
    public void Stop()
    {
    }
    public void SetInfo(JsonData jd)
    {
        int index = 0;
        int[] areaValues = new int[4];
        // Expects at least ten fields in order: id, start, hold, wait, loop flag, height and four
        // area values. For example, a leading "7_2_20_5_1_0" gives start 2 s, hold 20 s, wait 5 s,
        // looping on and height 0. Fewer fields throw.
        string[] fields = jd.ToString().Split('_');
        StaticID = int.Parse(fields[index++]);
        TimeStart = float.Parse(fields[index++]);
        TimeHold = float.Parse(fields[index++]);
        TimeWait = int.Parse(fields[index++]);
        // Only the exact text "1" turns looping on.
        IsLoop = fields[index++].Equals(Str_1);
        Height = int.Parse(fields[index++]);
        areaValues[0] = int.Parse(fields[index++]);
        areaValues[1] = int.Parse(fields[index++]);
        areaValues[2] = int.Parse(fields[index++]);
        areaValues[3] = int.Parse(fields[index++]);
        AreaNums = GroundEffect.GetAreaNums(areaValues);
    }
    private Vector3 GetPosition()
    {
        int index = AreaNums[UnityEngine.Random.Range(0, AreaNums.Count)];
        float x = index % 10 * 3.2f;
        float z = index / 10 * 3.2f;
        float height = GroundEffectInfo.GetHeight(index);
        Vector3 position = new Vector3(x, 1, z) + new Vector3(-14.4f, height, -14.4f);
        return position;
    }
    private Vector3 GetPosition(int index)
    {
        // Grid index to world position: ten cells per row, 3.2 units apart, shifted by −14.4.
        // Index 23 gives x = 3·3.2−14.4 = −4.8 and z = 2·3.2−14.4 = −8.
        float x = index % 10 * 3.2f;
        float z = index / 10 * 3.2f;
        float height = GroundEffectInfo.GetHeight(index);
        Vector3 position = new Vector3(x, 1.1f, z) + new Vector3(-14.4f, height, -14.4f);
        return position;
    }
    public void Clear()
    {
        IsClear = true;
        for (int i = 0; i < PropObjects.Count; i++)
        {
            if (null == PropObjects[i])
            {
                continue;
            }
            // Setting IsTimeOver stops the prop's own expiry, countdown and pickup code from
            // acting after it is destroyed. Destroyed entries compare equal to null and are
            // skipped.
            PropObjects[i].IsTimeOver = true;
            GameObject.Destroy(PropObjects[i].gameObject);
        }
    }
}

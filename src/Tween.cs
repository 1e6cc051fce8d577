/*
 * Runs time-based animations. A Tween holds a planned duration, a per-step callback that gets
 * progress from 0 to 1, and callbacks for the end, and Do or DoFixed registers it with the single
 * TweenManager. Tweens advance only when TweenManager.Update or FixUpdate is called; each call
 * adds the matching delta time to every tween and drops any tween that reports it is done. Static
 * helpers build ready-made tweens that move, rotate, fade and scale objects and UI. The sine
 * helpers read TweenManager.TweenSinTable, which only InitSinTable fills, so it must run before
 * them.
 */
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
#region Tween
/// <summary>
/// 用于执行tween动作的类
/// </summary>
public class Tween
{
    float CostTime;//已经经过的时间 耗时
    float PlanTime;//计划的总时间
    /// <summary>
    /// Progress of the last in-progress step that finished without an exception. The incremental
    /// movers subtract it from the new progress to get the step size. It is not set on the final
    /// step.
    /// </summary>
    public float OverPart;
    DoTweenUpdate miniUpdate;//执行过程中的逻辑
    CallBack callBack;//结束时的逻辑
    /// <summary>
    /// Gets the overshoot past the end as a fraction of PlanTime, not in seconds.
    /// </summary>
    CallBackWithLeftTime callBackWithLeftTime;
    bool AllowPause=true;//用于设置该effect是否可以被暂停
    bool Stop;
    /// <summary>
    /// While true, steps still call DoTween but elapsed time stays the same, so the per-step
    /// callback runs again with the same progress. Stop instead skips DoTween completely.
    /// </summary>
    public bool IsHolding;

    public delegate void CallBack();
    public delegate void CallBackWithLeftTime(float TimePast);
    public delegate void DoTweenUpdate(float tweenPoint);

    /// <summary>
    /// 每次检测的时候调用
    /// </summary>
    /// <returns>false表示还在进行中 true表示已完成或报错</returns>
    public bool Update()
    {
        if (Stop)
        {//暂停的时候不改变数值只返回false
          return false;
        }
        CostTime += IsHolding ? 0 : Time.deltaTime;
        // Progress is elapsed time divided by planned time. For example, 0.5 s elapsed of a 2 s
        // plan gives 0.25.
        return DoTween(CostTime/PlanTime);
    }
    public bool FixUpdate()
    {
        if (Stop)
        {//暂停的时候不改变数值只返回false
            return false;
        }
        CostTime += IsHolding ? 0 : Time.fixedDeltaTime;
        return DoTween(CostTime / PlanTime);
    }
    public void DoStop()
    {
        if (AllowPause)
        {
            Stop = true;
        }
    }
    public void DoContinue()
    {
        Stop = false;
    }
    /// <summary>
    /// Returns true when the tween should be removed. At progress 1 or more, the per-step callback
    /// gets exactly 1 so the final value is exact. Then the end callbacks run. If either
    /// try-wrapped callback throws, the exception is logged and the tween ends without running the
    /// callbacks after it.
    /// </summary>
    public virtual bool DoTween(float tweenPoint)
    {
        if (tweenPoint >= 1)
        {
            if (miniUpdate != null)
            {
                try
                {
                    miniUpdate(1f);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    return true;
                }
            }
            if (callBack != null)
            {
                try
                {
                    callBack();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    return true;
                }
            }
            if (callBackWithLeftTime != null)
            {
                // For example, PlanTime 2 with 2.1 s elapsed gives progress 1.05, so 0.05 is
                // passed.
                callBackWithLeftTime(tweenPoint - 1f);
            }
            return true;
        }
        else
        {
            if (miniUpdate != null)
            {
                try
                {
                    miniUpdate(tweenPoint);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    return true;
                }
                OverPart = tweenPoint;
            }
            return false;
        }
    }
    #region API for BuilderPattern
    /// <summary>
    /// A tween that does not allow stopping ignores DoStop, and so also ignores
    /// TweenManager.StopAllTween.
    /// </summary>
    public Tween AllowStop(bool b)
    {
        AllowPause = b;
        return this;
    }
    public Tween SetCallBack(CallBack callBack)
    {
        this.callBack = callBack;
        return this;
    }
    public Tween SetCallBackWithLeftTime(CallBackWithLeftTime cbwlt)
    {
        this.callBackWithLeftTime = cbwlt;
        return this;
    }
    public Tween SetMiniUpdate(DoTweenUpdate miniUpdate)
    {
        this.miniUpdate = miniUpdate;
        return this;
    }
    public Tween SetPlanTime(float time)
    {
        PlanTime = time;
        return this;
    }
    /// <summary>
    /// Resets elapsed time to zero, so time added by SetTimePast before this call is lost. Each
    /// call adds one more list entry.
    /// </summary>
    public void Do()
    {
        CostTime = 0;
        TweenManager.GetCtrl().Add(this);
    }
    public void DoFixed()
    {
        CostTime = 0;
        TweenManager.GetCtrl().AddFix(this);
    }
    public Tween SetTimePast(float timePast)
    {
        CostTime += timePast;
        return this;
    }
    #endregion
    #region 静态快捷方法
    public static void MoveAndRotate(GameObject obj, Vector3 Dis, Vector3 Dir, float time, CallBack tcb=null)
    {
        Tween tween = new Tween();
        Quaternion startRotation=obj.transform.localRotation;
        Vector3 From = obj.transform.localPosition;
        tween.SetPlanTime(time).SetMiniUpdate((float t) =>
        {
            // Restores the starting rotation and then applies each axis scaled by t, in X, Y, Z
            // order. The result stays absolute from the start instead of adding up frame after
            // frame.
            obj.transform.localRotation = startRotation;
            obj.transform.Rotate(new Vector3(Dir.x, 0, 0) * t);
            obj.transform.Rotate(new Vector3(0, Dir.y, 0) * t);
            obj.transform.Rotate(new Vector3(0, 0, Dir.z) * t);
            obj.transform.localPosition = From + Dis * t;
        }).SetCallBack(tcb).Do();
    }
    public static void MoveObject(GameObject obj,Vector3 Dis,float time, CallBack tcb = null)
    {
        Tween tween = new Tween();
        Vector3 From = obj.transform.position;
        tween.SetPlanTime(time).SetMiniUpdate((float t) =>
            {
                obj.transform.position = From + Dis *t;
            }).SetCallBack(tcb).Do();
    }
    public static void MoveObject2(GameObject obj, Vector3 Dis, float time, CallBack tcb = null)
    {
        Tween tween = new Tween();
        tween.SetPlanTime(time).SetMiniUpdate((float t) =>
        {
            // Moves by the change in progress since the last step, so the total movement adds up
            // to Dis. For example, steps at 0.3, 0.7 and 1 move 0.3, 0.4 and 0.3 of Dis. Motion
            // applied to the object by other code is kept.
            float step=t-tween.OverPart;
            obj.transform.position += Dis*step;
        }).SetCallBack(tcb).Do();
    }
    public static void MoveUI(GameObject obj, Vector2 Dis, float time, CallBack tcb = null)
    {
        Tween tween = new Tween();
        RectTransform rect=obj.GetComponent<RectTransform>();
        tween.SetPlanTime(time).SetMiniUpdate((float t) =>
        {
            float step = t - tween.OverPart;
            rect.anchoredPosition += Dis * step;
        }).SetCallBack(tcb).Do();
    }

    public static void MoveObjectLocalPosition(GameObject obj, Vector3 Dis, float time, CallBack tcb = null)
    {
        Tween tween = new Tween();
        tween.SetPlanTime(time).SetMiniUpdate((float t) =>
        {
            float step = t - tween.OverPart;
            obj.transform.localPosition += Dis * step;
        }).SetCallBack(tcb).Do();
    }

    public static void RotateObject(GameObject obj, Vector3 Dir, float time, CallBack tcb = null)
    {
        Tween tween = new Tween();
        Quaternion startRotation = obj.transform.localRotation;
        tween.SetPlanTime(time).SetMiniUpdate((float t) =>
        {
            obj.transform.localRotation = startRotation;
            // An ease curve from 0 to 1 that is slow at both ends. For example, t 0.5 gives 0.5
            // and t 0.25 gives about 0.146.
            float q = (1-Mathf.Cos(t * Mathf.PI)) * 0.5f;
            obj.transform.Rotate(new Vector3(Dir.x, 0, 0) * q);
            obj.transform.Rotate(new Vector3(0, Dir.y, 0) * q);
            obj.transform.Rotate(new Vector3(0, 0, Dir.z) * q);
        }).SetCallBack(tcb).Do();
    }
    public static void RotateObjectNormal(GameObject obj, Vector3 Dir, float time, CallBack tcb = null)
    {
        Tween tween = new Tween();
        Quaternion startRotation = obj.transform.localRotation;
        tween.SetPlanTime(time).SetMiniUpdate((float t) =>
        {
            obj.transform.localRotation = startRotation;
            obj.transform.Rotate(new Vector3(Dir.x, 0, 0) * t);
            obj.transform.Rotate(new Vector3(0, Dir.y, 0) * t);
            obj.transform.Rotate(new Vector3(0, 0, Dir.z) * t);
        }).SetCallBack(tcb).Do();
    }

    /// <summary>
    /// Gives (1 - cos(pi*t)) / 2, the same ease curve RotateObject computes directly.
    /// </summary>
    public static float GetSinAreaPart(float t)
    {
        return (1-GetCosValue(t))*0.5f;
    }

    /// <summary>
    /// Entry i of the table is sin(i*pi/1000), so this returns sin(pi*t) and repeats every 1 in t.
    /// For example, t 0.5 reads index 500, which is 1. At t 1 it wraps to index 0, which is 0.
    /// </summary>
    public static float GetSinValue(float t)
    {
        int i = (int)(1000*t) % 1000;
        return TweenManager.TweenSinTable[i];
    }

    public static float GetCosValue(float t)
    {
        // Shifting the index by half a unit gives cos(pi*t). For example, t 0 reads index 500,
        // which is 1.
        int i = (int)(1000 *t + 500);
        return TweenManager.TweenSinTable[i];
    }

    public static float GetSinValueRound(float t)
    {
        // Uses the full 2000-entry period, which gives sin(2*pi*t). The extra +2000 and %2000 map
        // negative t back into range.
        int i = ((int)(2000 * t) % 2000+2000)%2000;
        return TweenManager.TweenSinTable[i];
    }

    public static float GetCosValueRound(float t)
    {
        // Adding 2500 and reducing modulo 2000 shifts the index by 500, so this returns
        // cos(2*pi*t).
        int i = (((int)(2000 * t)+2500) % 2000 + 2000) % 2000;
        return TweenManager.TweenSinTable[i];
    }




    public static void MoveBezier(GameObject gameObject, Vector3 From, Vector3 Middle, Vector3 End, float time, CallBack cb)
    {
        Tween tween = new Tween();
        tween.SetPlanTime(time).SetMiniUpdate((t) =>
        {
            // Quadratic Bezier in world space. For example, t 0.5 gives 0.25 From + 0.5 Middle +
            // 0.25 End.
            float q = (1 - t);
            Vector3 pFrom = From * q * q;
            Vector3 pMiddle = 2 * Middle * t  * q;
            Vector3 pEnd = End * t * t;
            gameObject.transform.position = pFrom + pMiddle + pEnd;
        }).SetCallBack(cb).Do();
    }
    /// <summary>
    /// Returns the tween so the caller can extend it with AddTime, query it or remove it.
    /// </summary>
    public static Tween Wait(float time, CallBack cb)
    {
        Tween tween = new Tween();
        tween.SetPlanTime(time).SetCallBack(cb).Do();
        return tween;
    }
    public static void ShowButton(Button btn, float time, CallBack call = null, float alpha = 1f)
    {
        Color colorBegin = new Color(btn.image.color.r, btn.image.color.g, btn.image.color.b, 0f), colorEnd = new Color(colorBegin.r, colorBegin.g, colorBegin.b, alpha);
        // The button is activated and made transparent before the tween starts, so it never shows
        // at its old alpha.
        btn.gameObject.SetActive(true);
        btn.image.color = colorBegin;
        Tween t = new Tween();
        t.SetPlanTime(time).SetMiniUpdate((fl) =>
        {
            btn.image.color = Color.Lerp(colorBegin, colorEnd, fl);
            // Scale overshoots and then settles at 1. For example, fl 0.6 gives about 0.476 + 0.6
            // = 1.076, and fl 1 gives 0 + 1.
            btn.transform.localScale = Vector3.one * (GetSinValue(fl) * 0.5f + fl);
        }).SetCallBack(call).Do();
    }
    public static void HideButton(Button btn, float time = 0.4f, CallBack call = null)
    {
        Color colorBegin = new Color(btn.image.color.r, btn.image.color.g, btn.image.color.b, btn.image.color.a), colorEnd = new Color(colorBegin.r, colorBegin.g, colorBegin.b, 0f);
        Tween t = new Tween();
        t.SetPlanTime(time).SetMiniUpdate((fl) =>
        {
            btn.image.color = Color.Lerp(colorBegin, colorEnd, fl);
            // Scale first grows past 1, then shrinks to 0 at fl 1. The button is deactivated only
            // after that final step.
            btn.transform.localScale = Vector3.one * (1 + GetSinValue(fl) * 0.5f - fl);
        }).SetCallBack(() =>
        {
            btn.gameObject.SetActive(false);
            if (call != null) call();
        }).Do();
    }
    public static void ShowPanel(GameObject panel, float time = 0.4f, CallBack call = null)
    {
        // The true argument includes inactive children. Each graphic's alpha is then forced to 0,
        // and it ends at 1 whatever alpha it had before.
        MaskableGraphic[] imgs = panel.GetComponentsInChildren<MaskableGraphic>(true);

        for (int i = 0; i < imgs.Length; ++i)
        {
            imgs[i].color = new Color(imgs[i].color.r, imgs[i].color.g, imgs[i].color.b, 0f);
        }

        Tween t = new Tween();
        panel.transform.localScale = Vector3.zero;
        t.SetPlanTime(time).SetMiniUpdate((r) =>
        {
            panel.transform.localScale = Vector3.one * (GetSinValue(r) * 0.45f + r);
            for (int i = 0; i < imgs.Length; ++i)
            {
                // Alpha is sin(pi*r/2), rising from 0 to 1 as the lookup reaches index 500 at r 1.
                imgs[i].color = new Color(imgs[i].color.r, imgs[i].color.g, imgs[i].color.b, GetSinValue(r * 0.5f));
            }
        }).SetCallBack(call).Do();
        // Activation happens after registration, and the scale is already zero, so the panel shows
        // nothing until the first step.
        panel.SetActive(true);
    }
    public static void HidePanel(GameObject panel, float time, CallBack call = null)
    {

        // Without the true argument, only active children fade.
        MaskableGraphic[] imgs = panel.GetComponentsInChildren<MaskableGraphic>();
        Tween t = new Tween();
        t.SetPlanTime(time).SetMiniUpdate((r) =>
        {
            // At r 1 the scale is 0.05, not 0. The panel is then deactivated in the end callback.
            panel.transform.localScale = Vector3.one * (1 + GetSinValue(r) * 0.45f-r*0.95f);
            for (int i = 0; i <imgs.Length; ++i)
            {
                // Alpha is cos(pi*r/2), falling from 1 to 0. At r 1 the lookup wraps to index 0.
                imgs[i].color = new Color(imgs[i].color.r, imgs[i].color.g, imgs[i].color.b, GetSinValue(r * 0.5f + 0.5f));
            }
        }).SetCallBack(()=> {
            panel.SetActive(false);
            if(call!=null)call();
        }).Do();
    }
    public static void ShowUI(MaskableGraphic UI, float time, CallBack call = null,float alpha=1f)
    {
        Color colorBegin = new Color(UI.color.r, UI.color.g, UI.color.b, 0f), colorEnd = new Color(colorBegin.r, colorBegin.g, colorBegin.b, alpha);
        UI.gameObject.SetActive(true);
        UI.color = colorBegin;
        Tween t = new Tween();
        t.SetPlanTime(time).SetMiniUpdate((fl) =>
        {
            UI.color = Color.Lerp(colorBegin, colorEnd, fl);
            // Same curve as ShowButton, but computed with Mathf.Sin instead of the lookup table.
            UI.transform.localScale = Vector3.one * (Mathf.Sin(Mathf.PI*fl) * 0.5f + fl);
        }).SetCallBack(call).Do();
    }
    public static void HideUI(MaskableGraphic UI, float time, CallBack call = null)
    {
        Color colorBegin = new Color(UI.color.r,UI.color.g, UI.color.b, UI.color.a), colorEnd = new Color(colorBegin.r, colorBegin.g, colorBegin.b, 0f);
        Tween t = new Tween();
        t.SetPlanTime(time).SetMiniUpdate((fl) =>
        {
            UI.color = Color.Lerp(colorBegin, colorEnd, fl);
            UI.transform.localScale = Vector3.one * (1 + Mathf.Sin(Mathf.PI*fl) * 0.5f - fl);
        }).SetCallBack(() =>
        {
            UI.gameObject.SetActive(false);
            if(call!=null)call.Invoke();
        }).Do();
    }
    #endregion
    #region 辅助方法
    public void AddTime(float time)
    {
        PlanTime += time;
    }
    /// <summary>
    /// Seconds still to run. The value goes negative once elapsed time passes the plan.
    /// </summary>
    public float GetHoldTime()
    {
        return PlanTime - CostTime;
    }
    public void Remove()
    {
        // Only removes the tween from the per-frame list, not from the fixed-step list.
        TweenManager.GetCtrl().Remove(this);
    }
    #endregion
}
/// <summary>
/// tween管理类
/// </summary>
public class TweenManager
{
    private TweenManager() { }
    /// <summary>
    /// Single shared instance; the private constructor prevents any other instance.
    /// </summary>
    private static readonly TweenManager mTweenManager = new TweenManager();

    List<Tween> ListOfTween = new List<Tween>();//存放所有在执行中的tween
    List<Tween> ListOfFixTween = new List<Tween>();//存放所有在执行中的tween
    /// <summary>
    /// Holds one full sine period over 2000 entries. Its values are zero until InitSinTable is
    /// called.
    /// </summary>
    public static float[] TweenSinTable = new float[2000];

    public void InitSinTable()
    {
        for(int i=0; i<2000; ++i)
        {
            TweenSinTable[i] = Mathf.Sin(0.001f*i*Mathf.PI);
        }
    }
    public static TweenManager GetCtrl()
    { //取得唯一实例
        return mTweenManager;
    }
    /// <summary>
    /// 每个周期都会调用一次 清除掉结束的tween 
    /// </summary>
    public void Update()
    {

        // Walks the list backward so RemoveAt does not shift entries still to be visited. Tweens
        // added during the loop go past the starting index and first run on the next call.
        for (int i = ListOfTween.Count - 1; i >= 0; i--)
        {
            if (ListOfTween[i].Update())
            {
                ListOfTween.RemoveAt(i);
            }
        }
    }
    public void FixUpdate()
    {
        for (int i = ListOfFixTween.Count - 1; i >= 0; i--)
        {
            if (ListOfFixTween[i].FixUpdate())
            {
                ListOfFixTween.RemoveAt(i);
            }
        }
    }
    public void AddFix(Tween tween)
    {
        ListOfFixTween.Add(tween);
    }
    public void Add(Tween tween)
    {
        
        ListOfTween.Add(tween);
    }
    public void Clear()
    {
        // Empties only the per-frame list; fixed-step tweens keep running.
        ListOfTween.Clear();
    }

    public void StopAllTween()
    {
        for (int i = 0; i < ListOfTween.Count; i++)
        {
            ListOfTween[i].DoStop();
        }
        for (int i = 0; i < ListOfFixTween.Count; i++)
        {
            ListOfFixTween[i].DoStop();
        }
    }

    public void ContinueAllTween()
    {
        for (int i = 0; i < ListOfTween.Count; i++)
        {
            // Clears Stop on every tween, including those stopped one by one through DoStop.
            ListOfTween[i].DoContinue();
        }
        for (int i = 0; i < ListOfFixTween.Count; i++)
        {
            ListOfFixTween[i].DoContinue();
        }
    }

    public void Remove(Tween tween)
    {
        ListOfTween.Remove(tween);
    }
}
#endregion
/// <summary>
/// Holds string constants whose values equal their field names.
/// </summary>
public sealed class GameStr
{
    public static string GetRoleShare = "GetRoleShare";//是否得到了角色
    public static string GetRoleStar = "GetRoleStar";//是否在获取角色时候星星数目够了
    public static string SharedLevels = "SharedLevels";//已经分享过的关卡
    public static string FreeTool = "FreeTool";
    public static string FreeToolCount = "FreeToolCount";
}

/*
 * Gives the role a speed boost with trails. Open attaches the effect, plays the start clip, ramps
 * SpeedPlus up and pulses the scale. The start clip's length decides when Work loops the running
 * clip and shows both trails. Close hides the trails, plays the end clip and ramps SpeedPlus back
 * down, then hides the visual and calls Free once that clip ends.
 */
using UnityEngine;

public class PropEffectSpeed : PropEffect
{
    /// <summary>
    /// 加速时候的痕迹对象
    /// </summary>
    public GameObject TrailLeft, TrailRight;

    /// <summary>
    /// 动画片段集合主角物体
    /// </summary>
    private Animation Anim;

    #region 方法


    /// <summary>
    /// 载入道具
    /// </summary>
    public override void Open()
    {
        Ready();
        if (null == Anim)
        {
            Anim = PropObj.GetComponent<Animation>();
        }
        AnimationClip c = Anim.GetClip(StrBegin);
        Anim.clip = c;
        Anim.Play();
        Tween.Wait(c.length, Work);
  
        SpeedChangeFast();
        Tween t = new Tween();
        t.SetPlanTime(.5f)
        .SetMiniUpdate(delegate(float v)
        {
            transform.localScale = Vector3.one * (Tween.GetSinValue(v) * 1 + 1);
        })
        .Do();
    }

    void SpeedChangeFast()
    {
        Tween t = new Tween();
        t.SetPlanTime(.3f)
        .SetMiniUpdate(delegate(float v)
        {
            // SpeedPlus is overwritten, not added to, and rises from 0 to 0.075 over 0.3s.
            roleAbout.SpeedPlus = 0.075f*v;
        })
        .SetCallBack(delegate() { })
        .Do();
    }

    void SpeedChangeSlow()
    {
        Tween t = new Tween();
        t.SetPlanTime(.3f)
        .SetMiniUpdate(delegate(float v)
        {
            // Falls from 0.075 toward 0 whatever the current value is; at progress 0.5 it is
            // 0.0375.
            roleAbout.SpeedPlus = 0.075f * (1-v);
        })
        .SetCallBack(delegate() { })
        .Do();
    }

    //进入工作状态
    public override void Work()
    {
        AnimationClip c = Anim.GetClip(StrIng);
        Anim.clip = c;
        Anim.Play();
        TrailLeft.SetActive(true);
        TrailRight.SetActive(true);
    }

    //关闭效果
    public override void Close()
    {
        TrailLeft.SetActive(false);
        TrailRight.SetActive(false);
        AnimationClip c = Anim.GetClip(StrEnd);
        Anim.clip = c;
        Anim.Play();
        Tween.Wait(c.length, delegate()
        {
            PropObj.SetActive(false);
            Free();
        });
        SpeedChangeSlow();
    }
    #endregion
}

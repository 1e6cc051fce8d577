/*
 * Shows the shield that protects a role. Open attaches the effect, gives the Protect ball the role
 * and the ProtectedObj material, and sets the role's IsProtectting flag. It then plays the start
 * clip, whose length decides when Work switches to the running clip. Close clears the flag and
 * plays the end clip, then hides all three objects and calls Free once that clip has played.
 */
using UnityEngine;

/// <summary>
/// 玩家无敌状态管理类
/// </summary>
public class PropEffectDefense : PropEffect
{
    /// <summary>
    /// 动画片段集合主角物体
    /// </summary>
    private Animation Anim;

    /// <summary>
    /// 防御时挂在主角身上的防护球
    /// </summary>
    public GameObject ProtectedObj;

    /// <summary>
    /// 防御罩，用于处理发生碰撞时候的动画显示
    /// </summary>
    public Protect ProtectBall;


    #region 方法

    /// <summary>
    /// 加载道具
    /// </summary>
    public override void Open()
    {
        Ready();
        ProtectBall.SetRole(roleAbout);
        ProtectBall.gameObject.SetActive(true);
        ProtectBall.SetMaterial(ProtectedObj);
        // Anim is only looked up here, so Work and Close rely on Open having run first.
        if (null == Anim)
        {
            Anim = PropObj.GetComponent<Animation>();
        }
        AnimationClip c=Anim.GetClip(StrBegin);
        Anim.clip = c;
        Anim.Play();
        Tween.Wait(c.length, Work);
        roleAbout.IsProtectting = true;

        Tween t = new Tween();
        t.SetPlanTime(.5f)
        .SetMiniUpdate(delegate(float v)
        {
            // Over half a second the scale is 1 plus twice Tween.GetSinValue of the progress.
            transform.localScale = Vector3.one * (Tween.GetSinValue(v) * 2 + 1);
        })
        .Do();
    }

    /// <summary>
    /// 工作状态
    /// </summary>
    public override void Work()
    {
        AnimationClip c = Anim.GetClip(StrIng);
        Anim.clip = c;
        Anim.Play();
    }

    /// <summary>
    /// 关闭防护道具动画
    /// </summary>
    public override void Close()
    {
        roleAbout.IsProtectting = false;
        AnimationClip c = Anim.GetClip(StrEnd);
        Anim.clip = c;
        Anim.Play();
        Tween.Wait(c.length, delegate()
        {
            PropObj.SetActive(false);
            ProtectBall.gameObject.SetActive(false);
            ProtectedObj.SetActive(false);
            Free();
        });
    }
    #endregion
}

/*
 * Plays a one-second effect that is not attached to the role, then hides its visual and calls Free
 * by itself; Work and Close do nothing.
 */
using UnityEngine;

/// <summary>
/// 冰冻效果类
/// </summary>
public class PropEffectIce : PropEffect {

    public override void Open()
    {
        gameObject.SetActive(true);
        PropObj.SetActive(true);
        Tween.Wait(1f, delegate()//等飞行动画完毕
        {
            PropObj.SetActive(false);
            Free();
            
        });
    }

    public override void Work()
    {

    }

    //关闭效果
    public override void Close()
    {
    }
}

/*
 * Pairs a role tween with a UI tween, so added time and holding apply to both. The reported Time
 * comes only from the role tween, and DoEnd touches only the UI tween. Both tweens must be set
 * before UpDateTime or SetHolding is called.
 */
using UnityEngine;

public class PropEffectTweenHolder
{
    Tween TweenHolderByRole;
    Tween tweenHolderByUI;


    public void UpDateTime( float time)
    {
        TweenHolderByRole.AddTime(time);
        tweenHolderByUI.AddTime(time);
    }

    public void SetTweenByRole(Tween t)
    {
        TweenHolderByRole = t;
    }
    public void SetTweenByUI(Tween t)
    {
        tweenHolderByUI = t;
    }

    public void DoEnd()
    {
        tweenHolderByUI.SetPlanTime(0).DoContinue();
    }

    public float Time
    {
        get { return  TweenHolderByRole.GetHoldTime(); }
    }


    public void SetHolding(bool holding)
    {
        TweenHolderByRole.IsHolding = holding;
        tweenHolderByUI.IsHolding = holding;
    }

}

/*
 * Keeps adding life to the role. Open parents the effect to the role and starts a loop that calls
 * LifePlus at once and then every half second.
 */
using UnityEngine;

public class PropEffectLife :PropEffect
{
    Vector3 size;
    bool LifeAddTimeFinish;

    #region 方法


    /// <summary>
    /// 载入道具
    /// </summary>
    public override void Open()
    {
        gameObject.SetActive(true);
        transform.SetParent(roleAbout.transform);
        transform.position=roleAbout.transform.position;
        LifeAddTimeFinish = false;
        AddLife();

    }

    //进入工作状态
    public override void Work()
    {

    }

    //关闭效果
    public override void Close()
    {
        Free();
        LifeAddTimeFinish=true;
    }

    void AddLife()
    {
        // Close sets this flag, so the next pending tick ends the loop; leaving the PLAYING state
        // also ends it, since nothing starts it again.
        if(LifeAddTimeFinish)
        {
            return;
        }
        if(GameControl.STATE.PLAYING!=GameControl.GameState)
        {
            return;
        }
        roleAbout.LifePlus();
        Tween t = new Tween();
        t.SetPlanTime(.5f)
        .SetCallBack(AddLife)
        .Do();
    }
    #endregion
}

/*
 * Runs the bigger-hit state around a role. Open attaches the effect, dims the two scene lights to
 * 0.2 and enables every BoxCollider under BoxHolder. Close shrinks the effect to nothing, calls
 * Free at the end, turns the colliders off and fades the lights back. The intensities saved in
 * Open are what Close restores, and boxes is only filled in Open, so Close must follow an Open.
 */
using UnityEngine;

/// <summary>
/// 子弹破坏加倍的状态效果
/// </summary>
public class PropEffectBigHit : PropEffect
{

    /// <summary>
    /// BigHit的保护球
    /// </summary>
    public GameObject ProtectedObj;

    public GameObject BoxHolder;

    public Light Left;
    public Light Right;

    //改变灯光的亮度值
    private float LightLeftValue;
    private float LightRightValue;

    /// <summary>
    /// 盒子集合
    /// </summary>
    private BoxCollider[] boxes;
    

    /// <summary>
    /// 载入道具
    /// </summary>
    public override void Open()
    {
        transform.localScale = Vector3.one;
        Ready();
        if (null == Left)
        {
            Left = GameObject.Find("GameMain/GameLight/Leftlight").GetComponent<Light>();
        }
        if (null == Right)
        {
            Right = GameObject.Find("GameMain/GameLight/Rightlight").GetComponent<Light>();
        }
        // Saved before the dimming tween starts, so Close can return each light to its brightness
        // from before the effect.
        LightLeftValue = Left.intensity;
        LightRightValue = Right.intensity;
        ChangeLightValue(Left, 0.2f);
        ChangeLightValue(Right, 0.2f);

        boxes = BoxHolder.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < boxes.Length; i ++ )
        {
            boxes[i].enabled = true;
        }
    }

    /// <summary>
    /// Reads the start intensity once and interpolates linearly from it; from 1 to 0.2, a progress
    /// of 0.5 gives 1 + (0.2 − 1) × 0.5 = 0.6.
    /// </summary>
    private void ChangeLightValue(Light light, float value)
    {
        Tween t = new Tween();
        float From =light.intensity;
        t.SetPlanTime(.3f)
        .SetMiniUpdate(delegate(float v)
        {
            light.intensity = From + (value - From) * v;
        })
        .Do();
    }

    //进入工作状态
    public override void Work()
    {

    }

    //关闭效果
    public override void Close()
    {
        Tween t = new Tween();
        t.SetPlanTime(.5f)
        .SetMiniUpdate(delegate(float v)
        {
            transform.localScale = Vector3.one * (1 - v);
        })
        .SetCallBack(Free)
        .Do();
        // The colliders go off after 0.3s, before the 0.5s shrink ends and Free runs.
        Tween.Wait(.3f, delegate()
        {
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].enabled = false;
            }

        });
        ChangeLightValue(Left, LightLeftValue);
        ChangeLightValue(Right, LightRightValue);
    }
}

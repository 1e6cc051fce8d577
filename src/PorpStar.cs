/*
 * Star pickup shows a burst slightly above the prop for 3 s, adds a star through the role system
 * and shrinks the prop away.
 */
using UnityEngine;

public class PorpStar : Prop
{
    public const string EffectPath = "Prefab/Effect/StarCrash";
    public override void Work(Role role)
    {
        Effect e = EffectManager.GetCtrl().GetEffect(EffectPath);
        e.Position = transform.position + new Vector3(0, 0.2f * 1.4f, 0);
        e.SetActive(true);
        Tween.Wait(3, e.Free);
        GameControl.Instance.ground.RoleSys.StarPlus();
        Close();
    }
    
}

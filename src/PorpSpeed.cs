/*
 * Speed pickup puts a 15 s effect on the role. The finish callback waits 16 s plus the role's
 * remaining hold time for this id.
 */
using UnityEngine;

public class PorpSpeed : Prop
{
    const string EffectPath = "Prefab/Effect/PropEffectSpeed";   

    public override void Work(Role role)
    {

        Tween.Wait(16 + role.GetEffectNowHoldTime(StaticID), DoAtFinish);

        AddEffect(role, 15, EffectPath);        
    }    
}

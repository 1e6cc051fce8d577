/*
 * Defense pickup adds a 15 s effect to the role. The finish callback waits 16 s plus the remaining
 * hold time.
 */
using UnityEngine;

public class PropDefense : Prop
{
    const string EffectPath = "Prefab/Effect/PropEffectDefense";
    public override void Work(Role role)
    {
        Tween.Wait(16 + role.GetEffectNowHoldTime(StaticID), DoAtFinish);
        AddEffect(role, 15, EffectPath);
    }    
}

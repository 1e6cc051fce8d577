/*
 * Adds a 4.8-second life effect and finishes the prop half a second later, plus the role's current
 * hold time for this StaticID.
 */
using UnityEngine;

public class PropLife : Prop
{
    private const string EffectPath = "Prefab/Effect/PropEffectLife";

    public override void Work(Role role)
    {
        Tween.Wait(5.3f + role.GetEffectNowHoldTime(StaticID), DoAtFinish);
        AddEffect(role, 4.8f, EffectPath);
    }
}

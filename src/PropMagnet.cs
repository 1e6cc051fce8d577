/*
 * Adds an 8-second magnet effect and finishes the prop one second later, plus the role's current
 * hold time for this StaticID.
 */
using UnityEngine;

public class PropMagnet : Prop
{
    private const string EffectPath = "Prefab/Effect/PropEffectMagnet";

    public override void Work(Role role)
    {
        Tween.Wait(9f + role.GetEffectNowHoldTime(StaticID), DoAtFinish);
        AddEffect(role, 8f, EffectPath);
    }
}

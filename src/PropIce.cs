/*
 * Gets the ice effect from EffectManager and hands that entry's Free to the effect as its end
 * callback. It places the effect at the prop and opens it, then adds a 15-second effect to the
 * role whose two delegates switch the ground's ice state.
 */
using UnityEngine;

public class PropIce : Prop
{
    private const string EffectPath = "Prefab/Effect/PropEffectIce";

    public override void Work(Role role)
    {
        effect= EffectManager.GetCtrl().GetEffect(EffectPath);
        propEffect = effect.EffectObject.GetComponent<PropEffect>();
        propEffect.SetFreeCall(effect.Free);
        propEffect.transform.position = transform.position;
        propEffect.Open();

        // The prop finishes a second after the 15-second effect, shifted by the role's current
        // hold time for this StaticID.
        Tween.Wait(16f + role.GetEffectNowHoldTime(StaticID), DoAtFinish);
        role.AddEffect(this, 15f, delegate()
        {
            Tween.Wait(.5f, delegate()
            {
                GameObject.Find("Ground").GetComponent<Ground>().IceWork();
            });
        },
        delegate()
        {
            GameObject.Find("Ground").GetComponent<Ground>().IceFree();
        });
    }
}

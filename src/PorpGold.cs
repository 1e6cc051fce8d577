/*
 * Gold pickup: Work shows a burst effect above the prop and sets the effect's Board child to a
 * height based on the ground under it. It frees the effect after 10 s, adds gold through the role
 * system and closes the prop.
 */
using UnityEngine;

public class PorpGold : Prop
{
    const string EffectPath = "Prefab/Effect/IconCrash";
    static Vector3 BurstOffset = new Vector3(0, 0.55f + 0.2f, 0);
    const string strBoard = "Board";
    public override void Work(Role role)
    {
        Effect e = EffectManager.GetCtrl().GetEffect(EffectPath);
        e.Position = transform.position + BurstOffset;
        Transform tBoard = e.EffectObject.transform.FindChild(strBoard);
        tBoard.position = new Vector3(e.Position.x, GameControl.Instance.ground.RoleSys.GroundEffectInfo.GetPositionHeight(e.Position) * 0.5f + 0.55f, e.Position.z);
        e.SetActive(true);
        Tween.Wait(10, e.Free);
        GameControl.Instance.ground.RoleSys.GoldPlus();
        Close();
    }
}

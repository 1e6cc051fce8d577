/*
 * Gives the ice monster its attack. Shot first stores the Cube child's scale and position as rest
 * values. It calls ComeOut after 0.1 s and jitters the Cube for 0.2 s. It then shrinks the Cube
 * over 0.7 s, fires one bullet and grows the Cube back over 0.2 s. ComeOut shows the ice effect at
 * the monster and frees it after one second. Size and Position are read again at the start of each
 * shot, and every tween returns the Cube to them.
 */
using UnityEngine;
using System;

public class MonsterIce : Monster
{
    Vector3 Size;
    Vector3 Position;
    Transform Cube;
    protected override void Shot(Role role)
    {
        if (null == Cube)
        {
            // The lookup only runs while Cube is null, so later shots reuse the child found the
            // first time.
            Cube = transform.FindChild("Cube");
        }
        Size = Cube.localScale;
        Position = Cube.localPosition;

        Tween.Wait(0.1f, ComeOut);

        Tween twDroop = new Tween();
        twDroop.SetPlanTime(0.2f).SetMiniUpdate((t) =>
        {
            Cube.localPosition = Position + new Vector3(UnityEngine.Random.Range(-0.08f, +0.08f), UnityEngine.Random.Range(-0.08f, +0.08f), UnityEngine.Random.Range(-0.08f, +0.08f));
        }).SetCallBack(() =>
        {
            Cube.localPosition = Position;
        }).Do();
        Tween.Wait(0.2f, () =>
        {
            Tween twSizeBlink = new Tween();
            twSizeBlink.SetPlanTime(0.7f).SetMiniUpdate((t) =>
            {
                // cos(t·π/2) falls from 1 to 0, so the factor runs from 1 down to 0.4. At t=0.5 it
                // is about 0.707·0.6+0.4 ≈ 0.82.
                Cube.localScale = Size * (Mathf.Abs(Mathf.Cos(t * Mathf.PI * 0.5f)) * 0.6f + 0.4f);
            }).SetCallBack(() =>
            {
                Cube.localPosition = Position;
                //FireBullet                
                Bullet b = CreateBullet();
                // The bullet is parented to the monster first so the local offset of one unit
                // along z puts it in front. It is then moved under the bullet holder so it stops
                // following the monster.
                b.transform.SetParent(transform);
                b.transform.localPosition = new Vector3(0, 0, 1f);
                b.gameObject.SetActive(true);
                b.transform.SetParent(BulletManager.GetCtrl().HolderTransform);
                b.Fire(role);
                MusicManager.GetManager().Play("Monster/Ice_fire", transform.position);
                //FireEnd        
                twSizeBlink.SetPlanTime(0.2f).SetMiniUpdate((t) =>
                {
                    Cube.localScale = Size * (Mathf.Abs(Mathf.Sin(t * Mathf.PI * 0.5f)) * 0.6f + 0.4f);
                }).SetCallBack(() =>
                {

                }).Do();
            }).Do();
        });
    }
    public override void ComeOut()
    {
        Effect effect = EffectManager.GetCtrl().GetEffect("Prefab/Effect/MonsterIce");
        effect.Position = transform.position;
        effect.SetActive(true);
        Tween.Wait(1f, effect.Free);
    }
}

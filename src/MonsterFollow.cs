/*
 * Monster that fires two bullets after orbiting them. Shot stretches it along x for 0.3 s, then
 * DoShot spawns two bullets at ±1.5 on its x axis, circles them round it for 1.1 s and fires both
 * at RoleLookAt. ComeOut spawns a yellow particle burst that is freed after one second.
 */
using UnityEngine;

public class MonsterFollow : Monster
{
    Vector3 size;
    /// <summary>
    /// Start offsets of the two bullets, left for index 0 and right for index 1 in DoShot.
    /// </summary>
    Vector3[] BulletOffsets = new Vector3[2] { new Vector3(-1.5f, 0, 0), new Vector3(1.5f, 0, 0) };
    Vector3 NormalSize = Vector3.one;
    protected override void Shot(Role role)
    {
        ComeOut();
        MusicManager.GetManager().Play("Monster/Follow_rotate", transform.position);
        size = Vector3.one * 1.5f;
        Tween t = new Tween();
        t.SetPlanTime(0.3f).SetMiniUpdate((x) =>
        {
            // Widens x by 2·size.x·GetSinValue(x) while y and z stay at 1.5.
            transform.localScale = new Vector3(size.x + Tween.GetSinValue(x) * 2 * size.x, size.y, size.z);
        }).SetCallBack(DoShot).Do();

    }

    void DoShot()
    {

        for (int i = 0; i < 2; i++)
        {
            Bullet bullet = CreateBullet();
            bullet.transform.SetParent(transform);
            bullet.transform.localPosition = BulletOffsets[i];
            bullet.gameObject.SetActive(true);
            Tween t = new Tween();
            int index = i;
            bullet.Trail();
            t.SetPlanTime(1.1f).SetMiniUpdate((x) =>
            {
                // Index 1 adds 0.5 to the value and negates it, giving it a different phase and
                // direction from index 0.
                float v = x + 0.5f * index;
                v = index == 0 ? v : -v;
                float Rx = Tween.GetCosValueRound(v);
                float Ry = Tween.GetSinValueRound(v);

                // Radius 1.5 in the monster's local x-z plane, the same as BulletOffsets.
                bullet.transform.localPosition = new Vector3(Rx * 1.5f, 0, Ry * 1.5f);
            }).SetCallBack(()=> {

                MusicManager.GetManager().Play("Monster/Follow_fire", transform.position);

                bullet.transform.SetParent(BulletManager.GetCtrl().HolderTransform);
                // Resets the scale after leaving the monster, since reparenting adjusts it to keep
                // the stretched size.
                bullet.transform.localScale = NormalSize;
                // Aims at RoleLookAt as it stands at launch, not at the role passed to Shot.
                bullet.Fire(RoleLookAt);
            }).Do();

        }
    }

    void SizeChange()
    {
        Tween t = new Tween();
        t.SetPlanTime(0.3f).SetMiniUpdate((x) =>
        {
            transform.localScale = new Vector3(size.x, size.y, size.z + Tween.GetSinValue(x) * 0.9f * size.x);
        }).Do();
    }

    public override void ComeOut()
    {
        Effect effect = EffectManager.GetCtrl().GetEffect("Prefab/Effect/MonsterComeOut");

        effect.Position = transform.position;

        ParticleSystem ps = effect.EffectObject.GetComponent<ParticleSystem>();
        // Tints the burst yellow before it is shown.
        ps.startColor = new Color(1, 1, 0);
        effect.SetActive(true);
        Tween.Wait(1, effect.Free);
    }
}

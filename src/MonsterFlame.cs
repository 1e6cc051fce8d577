/*
 * Flame monster whose shot starts with a charge-up: BeBig pulses its scale four times, then it
 * plays the flame effect and sound, eases back from the enlarged scale to 1.5 over 0.15 s, and
 * fires one bullet from one unit in front. Both tweens hold while the monster's tower is iced.
 */
using UnityEngine;

public class MonsterFlame : Monster
{
    Vector3 Size;
    protected override void Shot(Role role)
    {
        Size = Vector3.one * 1.5f;
        BeBig(0, () =>
        {
            ComeOut();
            MusicManager.GetManager().Play("Monster/Flame_fire", this.transform.position);
            Tween t = new Tween();

            Vector3 sizeOffSet = transform.localScale - Size;
            t.SetPlanTime(0.15f).SetMiniUpdate((x) =>
            {
                // Holds this tween while the tower is iced, so the shot freezes part-way.
                t.IsHolding = MonsterInTour.IsInIceState;

                // The cosine runs from 1 to 0, so the scale eases from its current size back to
                // Size.
                transform.localScale = Size + sizeOffSet * Mathf.Cos(x * Mathf.PI * 0.5f);
            }).SetCallBack(() =>
            {
                Bullet bullet = CreateBullet();
                bullet.transform.SetParent(transform);
                // Parented first so the local offset (0, 0, 1) lands in front of the monster, then
                // moved under the bullet holder at that position.
                bullet.transform.localPosition = new Vector3(0, 0, 1);
                bullet.gameObject.SetActive(true);
                bullet.transform.SetParent(BulletManager.GetCtrl().HolderTransform);
                bullet.Fire(role);
            }).Do();
        });
    }
    /// <summary>
    /// Four pulses, 0.2, 0.45, 0.7 and 0.95 s long with 0.05 s between them, before onDone runs.
    /// </summary>
    void BeBig(int count, Tween.CallBack onDone)
    {
        Vector3 sizeNow = transform.localScale;
        Tween th = new Tween();
        float time = count * 0.25f + 0.2f;
        th.SetPlanTime(time).SetMiniUpdate((x) =>
        {
            th.IsHolding = MonsterInTour.IsInIceState;
            // x·0.7π lets the sine pass its peak but end above zero (sin 0.7π ≈ 0.81), so each
            // pulse ends at about 1.134 times its starting x and z and 1.04 times y. Each pulse
            // starts from the last one's end, so the growth compounds.
            float v = x * Mathf.PI * 0.7f;
            float v2 = Mathf.Sin(v) * 0.08f + 1;
            v2 *= v2;
            float v3 = Mathf.Sin(v) * 0.05f + 1;
            transform.localScale = new Vector3(sizeNow.x * v2, sizeNow.y * v3, sizeNow.z * v2);
        }).SetCallBack(() =>
        {
            // count is this call's own parameter, so each recursive call carries the pulse number
            // forward.
            count++;
            if (count == 4)
            {
                onDone();
            }
            else
            {
                Tween.Wait(0.05f, () =>
                {
                    BeBig(count, onDone);
                });
            }

        }).Do();
    }

    public override void ComeOut()
    {
        Effect e = EffectManager.GetCtrl().GetEffect("Prefab/Effect/MonsterFlame");
        // Places the effect below the centre by a fifth of the monster's height.
        e.Position = transform.position + (transform.localScale.y * 0.2f) * (Vector3.down);
        e.SetActive(true);
        Tween.Wait(2, e.Free);
    }
}

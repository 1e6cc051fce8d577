/*
 * The normal monster fires one bullet from its own position at the role, widens its scale for 0.35
 * s and plays its fire sound. ComeOut shows the come-out effect tinted orange.
 */
using UnityEngine;

public class MonsterNormal : Monster
{    
    protected override void Shot(Role role)
    {
        Bullet b = CreateBullet();
        b.gameObject.SetActive(true);
        b.transform.position = transform.position;
        b.Fire(role);


        Tween twSizeChange = new Tween();        
        Vector3 size = transform.localScale;
        twSizeChange.SetPlanTime(0.35f).SetMiniUpdate((t) =>
        {
            float sz = Tween.GetSinValue(t) * 0.3f;
            // x grows 1.1 times as much as z, and y is left as it was.
            transform.localScale = size + new Vector3(sz * 1.1f, 0, sz);
        }).Do();
        MusicManager.GetManager().Play("Monster/Normal_fire", transform.position);
    }    
    public override void ComeOut()
    {
        Effect effect = EffectManager.GetCtrl().GetEffect("Prefab/Effect/MonsterComeOut");
        effect.Position = transform.position;
        ParticleSystem ps = effect.EffectObject.GetComponent<ParticleSystem>();
        ps.startColor = new Color(1f, 0.5f, 0f);
        effect.SetActive(true);
        Tween.Wait(1f, effect.Free);
    }
}

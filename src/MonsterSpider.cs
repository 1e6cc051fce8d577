/*
 * The spider monster spins its Cube child twice over 1.3 s while its scale swells over 1.4 s. It
 * then calls ComeOut, snaps back over 0.15 s and fires one bullet. Spiders placed by that bullet
 * are collected through a callback. Die uses that list 0.8 s later to shrink and destroy each
 * spider in turn. ComeOut shows the come-out effect tinted purple-red.
 */
using UnityEngine;
using System.Collections.Generic;



public class MonsterSpider : Monster
{
    List<Spider> ListOfSpider = new List<Spider>();
    protected override void Shot(Role role)
    {
        GameObject center = transform.FindChild("Cube").gameObject;
        Tween.RotateObject(center, new Vector3(0, 360 * 2, 0), 1.3f, null);
        Tween attack = new Tween();
        Vector3 size = transform.localScale;
        attack.SetPlanTime(1.4f).SetMiniUpdate((t) =>
        {
            float sz = Tween.GetSinAreaPart(t) * 0.8f;
            transform.localScale = size + new Vector3(sz, 0, sz);
        }).SetCallBack(() =>
        {
            // Captures the swollen scale so the snap-back subtracts from where the swell ended
            // rather than from the original size.
            size = transform.localScale;
            ComeOut();
            Tween comeback = new Tween();
            comeback.SetPlanTime(0.15f).SetMiniUpdate((t) =>
            {
                float sz = Tween.GetSinAreaPart(t) * 0.8f;
                transform.localScale = size - new Vector3(sz, 0, sz);
            }).SetCallBack(() =>
            {
                MusicManager.GetManager().Play("Monster/Spider_Fire", transform.position);
                Bullet b = CreateBullet();
                b.transform.position = transform.position;
                b.gameObject.SetActive(true);
                b.Fire(role);
                // Spiders are added as the bullet reports them, so ClearAllSpider only sees those
                // added before it runs.
                b.GetComponent<BulletSpider>().DoSetSpider = (s) =>
                {
                    ListOfSpider.Add(s);
                };                
            }).Do();
        }).Do();
    }
    public override void Die()
    {
        base.Die();
        Tween.Wait(0.8f, ClearAllSpider);
    }
    void ClearAllSpider()
    {
        float timer = 0;
        for (int i = 0; i < ListOfSpider.Count; i++)
        {
            if (null != ListOfSpider[i])
            {
                // Each non-null spider starts 0.1 s after the one before it: the first at 0.1 s,
                // the second at 0.2 s.
                timer += 0.1F;
                GameObject obj = ListOfSpider[i].gameObject;
                Tween.Wait(timer, () =>
                  {
                      Tween twFallDown = new Tween();
                      twFallDown.SetPlanTime(0.5f).SetMiniUpdate((time) =>
                      {
                          if (null == obj)
                          {
                              return;
                          }
                          // The scale is multiplied by 1−time every frame, so it shrinks faster
                          // and faster until Destroy runs at the end of 0.5 s.
                          obj.transform.localScale = obj.transform.localScale * (1f - time);
                      }).SetCallBack(() =>
                      {
                          GameObject.Destroy(obj);
                      }).Do();
                  });
            }
        }
    }
    public override void ComeOut()
    {
        Effect effect = EffectManager.GetCtrl().GetEffect("Prefab/Effect/MonsterComeOut");
        effect.Position = transform.position;
        ParticleSystem ps = effect.EffectObject.GetComponent<ParticleSystem>();
        ps.startColor = new Color(0.8f, 0f, 0.4f);
        effect.SetActive(true);
        Tween.Wait(1f, effect.Free);
    }
}

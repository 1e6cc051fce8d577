/*
 * Drives the landmine monster. Shot spins two child parts in opposite directions and plays a
 * sound. After one second it fires a bullet, and every landmine that bullet reports through its
 * callback is kept in a list. On death, that list is used 0.8 s later to shrink and destroy each
 * placed landmine one after another. ComeOut shows the shared come-out effect tinted grey.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterLandmine : Monster
{
    List<Landmine> ListOfLandmine = new List<Landmine>();
    protected override void Shot(Role role)
    {
        Transform[] children = transform.GetComponentsInChildren<Transform>();
        MusicManager.GetManager().Play("Monster/Landmine_rotate", transform.position);
        // GetComponentsInChildren returns the monster's own transform first, so indices 1 and 2
        // are the first two descendants.
        Tween.RotateObjectNormal(children[1].gameObject, new Vector3(0, 180, 0), 0.8f, null);
        Tween.RotateObjectNormal(children[2].gameObject, new Vector3(0, -180, 0), 0.8f, null);
        Tween attack = new Tween();
        attack.SetPlanTime(1f).SetCallBack(() =>
        {
            // Skips the shot if the monster died during the one-second wind-up.
            if (Life == 0)
            {
                return;
            }
            Bullet b = CreateBullet();
            b.transform.position = transform.position;
            b.gameObject.SetActive(true);
            MusicManager.GetManager().Play("Monster/Landmine_fire", transform.position);
            b.Fire(role);
            // Each landmine this bullet places is added to the list so that ClearAllLandmine can
            // remove it later.
            b.GetComponent<BulletLandmine>().DoSetLandmine = (s) =>
                {
                    ListOfLandmine.Add(s);
                };            
        }).Do();

    }
    public override void Die()
    {
        base.Die();
        Tween.Wait(0.8f, ClearAllLandmine);        
    }
    void ClearAllLandmine()
    {
        float timer = 0;
        for (int i = 0; i < ListOfLandmine.Count; i++)
        {
            if (null != ListOfLandmine[i])
            {
                GameObject obj = ListOfLandmine[i].gameObject;
                if (null == obj)
                {
                    continue;
                }
                // Each live landmine starts 0.1 s after the one before it, so the third non-null
                // one begins at 0.3 s.
                timer += 0.1F;
                Tween.Wait(timer, () =>
                  {
                      Tween twFallDown = new Tween();
                      twFallDown.SetPlanTime(0.5f).SetMiniUpdate((time) =>
                      {
                          if (null == obj)
                          {
                              return;
                          }
                          // The current scale is multiplied every frame, so the shrink compounds.
                          // Once time passes 0.03 the factor drops below 1.
                          obj.transform.localScale = obj.transform.localScale * (1.03f - time);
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
        ps.startColor = new Color(0.6f, 0.6f, 0.6f);
        effect.SetActive(true);
        Tween.Wait(1f, effect.Free);
    }
}

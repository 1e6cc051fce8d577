/*
 * The submunition monster launches one trailing shell along a Bezier curve. The shell pulses in
 * size while it flies, then bursts into 50 pooled bullets aimed at RoleLookAt. The burst scatters
 * 20 fire sounds over 0.8 s, and each pooled bullet frees its effect back to the pool when it is
 * deleted. SizeChange loops a z-stretch on the monster until Life is 0. ComeOut shows the come-out
 * effect tinted dark purple.
 */
using UnityEngine;
using System;

public class MonsterSubmunition : Monster
{
    string path = "Prefab/Submunition";
    Vector3 Size;
    protected override void Shot(Role role)
    {
        Vector3 From = transform.position;
        Vector3 End = role.transform.position + new Vector3(0f, 6f, 0f);
        // End becomes the midpoint between the monster and a point six units above the role. From
        // (0,0,0) to a role at (10,0,0), End is (5,3,0).
        End = From + (End - From) * 0.5f;
            
        // The control point sits straight above the monster at End's height, so the curve rises
        // first and then bends forward.
        Vector3 Middle = new Vector3(From.x, End.y, From.z);
        Bullet b = CreateBullet();
        b.gameObject.SetActive(true);
        b.transform.position = transform.position;
        b.gameObject.GetComponent<TrailRenderer>().enabled = true;

        Tween twSizeChange = new Tween();
        Vector3 size = transform.localScale;
        twSizeChange.SetPlanTime(0.35f).SetMiniUpdate((t) =>
        {
            float sz = Tween.GetSinValue(t) * 0.3f;
            transform.localScale = size + new Vector3(sz * 1.1f, 0, sz);
        }).SetCallBack(() =>
        {
            Tween twFire = new Tween();
            Vector3 bulletSize = b.transform.localScale;
            twFire.SetPlanTime(1).SetMiniUpdate((t) =>
            {
                // Over one second the shell grows from 1x to 3x its size, and a random offset of
                // up to 0.05 per axis each frame shakes it.
                b.transform.localScale = bulletSize * (Mathf.Sin(Mathf.PI * t * 0.5f) * 2 + 1);
                b.transform.position += new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), UnityEngine.Random.Range(-0.05f, 0.05f), UnityEngine.Random.Range(-0.05f, 0.05f));
            }).SetCallBack(() =>
            {
                Tween twBreak = new Tween();
                twBreak.SetPlanTime(0.5f).SetMiniUpdate(t =>
                {
                    // cos falls from 1 to 0, so the shell shrinks from 3x back to 1x before it
                    // bursts and is destroyed.
                    b.transform.localScale = bulletSize * (Mathf.Cos(Mathf.PI * t * 0.5f) * 2 + 1);
                }).SetCallBack(() =>
                {
                    DoFire(b.gameObject);
                    b.DestroySelf();
                }).Do();
            }).Do();
            MusicManager.GetManager().Play("Monster/Submunition_Fire", transform.position);
            // The flight takes 1.5 s, the same as the one-second grow plus the half-second shrink.
            Tween.MoveBezier(b.gameObject, From, Middle, End, 1.5f, null);
        }).Do();
    }
    private void DoFire(GameObject obj)
    {
        // No burst happens if the monster died while the shell was in flight.
        if (Life == 0)
        {
            return;
        }

        Bullet[] bullets = new Bullet[50];
        Vector3 burstPosition = obj.transform.position;
        
        for (int i = 0; i < 20; i++)
        {
            Tween.Wait(UnityEngine.Random.Range(0f,0.8f), () =>
            {
                MusicManager.GetManager().Play("Monster/Submunition_Fire", burstPosition);
            });
        }
        for (int i = 0; i < 50; i++)
        {
            Effect effect = EffectManager.GetCtrl().GetEffect(path);
            bullets[i] = effect.EffectObject.GetComponent<Bullet>();
            bullets[i].transform.position = obj.transform.position;
            bullets[i].gameObject.SetActive(true);
            // When a sub-bullet is deleted, its effect is freed back to the pool and its object is
            // renamed.
            bullets[i].DoOnDelete = () =>
            {
                effect.Free();
                effect.EffectObject.name = "sub";
            };
            bullets[i].Fire(RoleLookAt);
        }
    }
    private void Back()
    {
    }
    protected override void LookAtRole()
    {
        base.LookAtRole();
    }
    private void SizeChange()
    {
        if (Life == 0)
        {
            return;
        }
        Tween twSizeChange = new Tween();
        twSizeChange.SetPlanTime(0.5f).SetMiniUpdate((t) =>
        {
            // Stretches z between 1x and 3x of Size and repeats every 0.3 s until Life is 0.
            float sz = Tween.GetSinValue(t) * 2 + 1;
            transform.localScale = new Vector3(Size.x,Size.y,Size.z * sz);
        }).SetCallBack(() =>
        {
            Tween.Wait(0.3f, SizeChange);
        }).Do();
    }
    public override void ComeOut()
    {
        Effect effect = EffectManager.GetCtrl().GetEffect("Prefab/Effect/MonsterComeOut");
        effect.Position = transform.position;
        ParticleSystem ps = effect.EffectObject.GetComponent<ParticleSystem>();
        ps.startColor = new Color(0.3f, 0.1f, 0.4f);
        effect.SetActive(true);
        Tween.Wait(1f, effect.Free);
    }
}

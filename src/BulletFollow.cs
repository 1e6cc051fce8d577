/*
 * A homing shot that re-aims at the role's current position in 0.3 s steps, then covers the last
 * leg in one straight move, and it leaves no trail.
 */
using UnityEngine;


public class BulletFollow : Bullet
{
    public override void Fire(Role role)
    {
        IsShooting = true;
        DoFire(role);
    }

    void DoFire(Role role)
    {
        Vector3 From = this.transform.position;
        Vector3 End = role.transform.position + new Vector3(0F, 0.3f, 0);
        Vector3 Dis = End - From;

        float time = Vector3.Distance(From, End) / Speed;

        Tween MyTween = new Tween();
        LookAtPoint = End;
        // Each step covers 0.3/time of the remaining gap: 3 units at Speed 0.5 gives a time of 6,
        // so the bullet moves 0.15 units per step.
        if (time > 0.3F)
        {
            MyTween.SetPlanTime(0.3F).SetMiniUpdate((t) =>
            {
                transform.position = From + (Dis * 0.3f / time * t);
            }).SetCallBack(() =>
            {
                DoFire(role);
            }).Do();
        }
        else
        {
            MyTween.SetPlanTime(time).SetMiniUpdate((t) =>
            {
                transform.position = From + (Dis * t );
            }).SetCallBack(AfterMove).Do();
        }
    }
}

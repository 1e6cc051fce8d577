/*
 * Flies a bullet along a randomized curved path toward a role and explodes on arrival. Fire sets
 * IsShooting, aims LookAtPoint at the landing spot, enables the trail and runs a tween of random
 * length. The overridden AfterMove calls Bomb through DoAfterMove, then marks the bullet over and
 * calls DoOnDelete.
 */
using UnityEngine;

public class BulletSubmunition : Bullet
{
    private Role role;

    public override void Fire(Role role)
    {
        this.role = role;

        IsShooting = true;

        Vector3 From, End, Middle; //Bezier Variables

        From = this.transform.position;
        // Random.Range with int arguments returns ints below the maximum, so the x offset is -8..7
        // and the z offset is -3..2.
        End = role.transform.position + new Vector3(Random.Range(-8, 8), 0, Random.Range(-3, 3));
        // The control point sits midway between shooter and role, shifted by an integer -10..9 on
        // x and 0..4 on y.
        Middle = (transform.position + role.transform.position) * 0.5f + new Vector3(Random.Range(-10, 10), Random.Range(0, 5), 0);

        Tween tween = new Tween();

        LookAtPoint = End;
        GetComponent<TrailRenderer>().enabled = true;
        tween.SetPlanTime(Random.Range(.5f, 1.5f))
            .SetMiniUpdate((float t) =>
            {
                Vector3 VectorA;
                Vector3 VectorB;
                Vector3 VectorC;

                VectorA = From * (1 - t) * (1 - t);
                VectorB = 2 * Middle * t * (1 - t);
                VectorC = End * t * t;

                transform.position = VectorA + VectorB + VectorC;
            })
            .SetCallBack(AfterMove)
            .Do();
    }

    //Bullet effects
    private void Update()
    {
        transform.LookAt(LookAtPoint);
        // LookAt replaces the whole rotation each frame, so this 30-degree roll is reapplied
        // rather than accumulated.
        transform.Rotate(0, 0, 30);
    }

    public override void DoAfterMove()
    {
        Bomb(role, false);
    }

    public override void AfterMove()
    {
        // Bomb runs before IsOver is set.
        DoAfterMove();
        IsOver = true;
        DoOnDelete();
    }

}

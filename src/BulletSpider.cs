/*
 * Fires a projectile along a curved arc toward a random spot near a target role. When the flight
 * ends and the bullet is not yet over, it spawns a copy of spiderBase at the landing point. Fire
 * stores the role and runs a one-second Tween whose callback is the base AfterMove. DoAfterMove
 * then calls CreateSpider, which needs that stored role and the DoSetSpider delegate.
 */
using UnityEngine;

public class BulletSpider : Bullet
{
    public delegate void SetSpider(Spider s);

    /// <summary>
    /// Set in Fire and read again by CreateSpider, so Fire must run before any spider is created.
    /// </summary>
    private Role role;
    public Spider spiderBase;
    /// <summary>
    /// Called on each new spider before it is placed; it must be assigned, because invoking a null
    /// delegate throws.
    /// </summary>
    public SetSpider DoSetSpider;

    public override void Fire(Role role)
    {
        this.role = role;

        Vector3 From, End, Middle; //Bezier Variables

        From = this.transform.position;
        End = role.transform.position + new Vector3(Random.Range(-2.0f, 2f), 0, Random.Range(-2f, 2f));
        // The control point is the midpoint raised by the start height: going from y 4 to y 0
        // gives a midpoint y of 2 and a control y of 6, so the curve passes y 4 at t 0.5.
        Middle = (From + End) * 0.5f + new Vector3(0, From.y, 0);

        Tween tween = new Tween();
        tween
            .SetPlanTime(1.0f)
            .SetMiniUpdate((float t) =>
            {
                Vector3 VectorA;
                Vector3 VectorB;
                Vector3 VectorC;

                // Quadratic Bezier weights (1-t)², 2t(1-t) and t²; their sum is From at t 0 and
                // End at t 1.
                VectorA = From * (1 - t) * (1 - t);
                VectorB = Middle * 2 * t * (1 - t);
                VectorC = End * t * t;

                transform.position = VectorA + VectorB + VectorC;
            })
            .SetCallBack(AfterMove)
            .Do();
    }

    public override void DoAfterMove()
    {
        if(!IsOver)
        CreateSpider();
    }

    //Create a Spider when it bomb
    private void CreateSpider()
    {
        Spider spider = Instantiate(spiderBase);
        DoSetSpider(spider);
        spider.transform.position = this.transform.position;
        spider.gameObject.SetActive(true);
        Vector3 Now = this.transform.position;
        Vector3 size = spider.transform.localScale;
        Tween tween = new Tween();
        spider.Height = GameControl.Instance.ground.RoleSys.GroundEffectInfo.GetPositionHeight(Now); //Get the ground effect info
        // The height is halved and lifted by 0.5, so a Height of 2 puts the spider at y 1.5.
        spider.transform.position = new Vector3(Now.x, spider.Height*0.5f+0.5f, Now.z); //Set the spider with whe right height
        // The target takes the spider's own y, so the spider turns only around the vertical axis.
        spider.transform.LookAt(new Vector3(role.transform.position.x, spider.transform.position.y, role.transform.position.z));//Look at the role to attack

        tween.SetPlanTime(.5f)
            .SetMiniUpdate((float t) =>
            {
                spider.transform.localScale = size * (Tween.GetSinValue(t) + t);
            })
            .SetCallBack(() =>
            {
                // The spider gets its role and DoRest only after the grow-in finishes, so it stays
                // idle while scaling.
                spider.role = role;
                spider.DoRest();
                spider.transform.SetParent(GameControl.Instance.ground.ObjectHolder.transform);
                //Set the spider to the object holder to recycle it when the game go back to ready.
            })
            .Do();
    }
}

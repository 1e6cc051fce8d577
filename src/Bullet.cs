/*
 * Base projectile. Fire flies it along a quadratic Bézier curve to just above the target role,
 * with a randomly raised control point, and the tween callback ends the flight in AfterMove.
 * AfterMove runs DoOnDelete, then the DoAfterMove hook, then destroys the object. While the bullet
 * flies, Trail leaves a shrinking cube copy every 0.05 s until IsOver is set. Bomb and
 * CollisionAccident burst ten pooled cubes. Subclasses override Fire, DoAfterMove and DoAtBomb.
 */
using System;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int StaticID;

    public static string cubePath = "Prefab/CubeBase";

    void Start()
    {
    }
    protected bool IsShooting = false;
    public GameObject Cube;
    public float Speed = 0.5f;

    protected Vector3 LookAtPoint;
    protected bool IsOver = false;
    /// <summary>
    /// This is invoked without a null check on arrival, so it must be set before the flight ends.
    /// </summary>
    public Tween.CallBack DoOnDelete;
    // Update is called once per frame
    void Update()
    {
        this.transform.LookAt(LookAtPoint);
    }

    public virtual void Fire(Role role)
    {
        IsShooting = true;

        Vector3 From = this.transform.position;
        Vector3 End = role.transform.position + new Vector3(0F, 0.3f, 0);
        // Random.Range with ints excludes the maximum, so the control point shifts x by -5 to 4
        // and y by 0 to 4 whole units.
        Vector3 Middle = (this.transform.position + role.transform.position) * 0.5f + new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(0, 5), 0);

        Tween MyTween = new Tween();
        // Duration is the straight-line distance divided by Speed: 10 units at Speed 0.5 gives 20.
        float tempTime = Vector3.Distance(From, End) / Speed;

        LookAtPoint = End;
        MyTween.SetPlanTime(tempTime).SetMiniUpdate((t) =>
        {
            // The Bézier weights are (1-t)², 2t(1-t) and t²: at t 0.5 the point is a quarter From,
            // half Middle and a quarter End.
            Vector3 A = From * (1 - t) * (1 - t);
            Vector3 B = 2 * Middle * t * (1 - t);
            Vector3 C = End* t * t;
            transform.position =   A+B+C;
        }).SetCallBack(AfterMove).Do();

        Trail();
    }

    public virtual void AfterMove()
    {
        // The hook runs before Destroy, and setting IsOver ends the trail chain.
        DoOnDelete.Invoke();
        DoAfterMove();
        IsOver = true;
        Destroy(this.gameObject);
    }


    public void DestroySelf()
    {
        Destroy(this.gameObject);
    }

    public virtual void DoAfterMove()
    {
    }

    public void CloseTrail()
    {
        IsOver = true;
    }

    public Transform TrailTransformHolder;
    Vector3 CubeSize;
    public void Trail()
    {
        if (IsOver)
        {
            return;
        }

        Effect trail = EffectManager.GetCtrl().GetEffect(cubePath);

        // If the pooled trail cannot be set up, it is logged and freed and the chain stops,
        // because the Wait below is never reached.
        try
        {
            trail.Position = this.transform.position;
            trail.Rotation = this.transform.rotation;
            trail.SetParent(TrailTransformHolder);

            trail.EffectObject.GetComponent<MeshRenderer>().material.color = Cube.GetComponent<MeshRenderer>().materials[0].color;
        }
        catch (System.Exception ee)
        {
            Debug.Log(ee);
            trail.Free();
            return;
        }

        Tween MyTween = new Tween();

        // Each trail cube starts at 70% of the bullet's Cube scale and shrinks to nothing over 0.3
        // s.
        CubeSize = Cube.transform.localScale * 0.7F;
        trail.Size = CubeSize;
        trail.SetActive(true);
        MyTween.SetPlanTime(0.3F).SetMiniUpdate((t) =>
        {
            trail.Size = CubeSize * (1 - t);
        }).SetCallBack(() =>
        {
            trail.Free();
        }).Do();

        Tween.Wait(0.05F, Trail);
    }

    /// <summary>
    /// A red burst when hitRole is true; otherwise a half-size burst in the bullet's own colour.
    /// It is placed halfway to the role and faces it.
    /// </summary>
    public virtual void Bomb(Role role, bool hitRole)
    {
        IsOver = true;

        DoAtBomb();

        GameObject bombs = new GameObject("bomb");
        Color color;
        if (hitRole)
        {
            color = new Color(1f, 0.1f, 0.1f, 1.0f);
        }
        else
        {
            color = Cube.GetComponent<MeshRenderer>().material.color;
        }

        Effect[] ef = new Effect[10];
        for (int i = 0; i < 10; i++)
        {
            ef[i] = EffectManager.GetCtrl().GetEffect(cubePath, true);
            ef[i].SetParent(bombs.transform);
            ef[i].EffectObject.GetComponent<MeshRenderer>().material.color = color;
            ef[i].Size = new Vector3(0, 0, 0);
        }

        // The burst sits halfway between the bullet and the role and faces the role.
        bombs.transform.position = (this.transform.position + role.transform.position) * 0.5f;

        Vector3 BulletPartSize = Vector3.one * 0.25f;

        bombs.transform.LookAt(role.transform);

        if (!hitRole)
        {
            BulletPartSize = BulletPartSize * 0.5F;
        }

        Tween MyTween = new Tween();
        MyTween.SetPlanTime(0.5F).SetMiniUpdate((t) =>
        {
            Vector3 nowSize = BulletPartSize * Tween.GetSinValue(t);
            for (int i = 0; i < 10; i++)
            {
                ef[i].Size = nowSize;

                // Pieces spread by Tween.GetSinValueRound and GetCosValueRound of i * 0.1 and
                // drift along local -z, away from the role, all scaled by t.
                ef[i].LocalPosition = new Vector3(Tween.GetSinValueRound(i * 0.1F),
                                                  Tween.GetCosValueRound(i * 0.1F), -1) * t;
            }
        }).SetCallBack(() =>
        {
            for (int i = 0; i < 10; i++)
            {
                ef[i].Free();
            }
            Destroy(bombs);
        }).Do();
    }

    //碰撞炸弹
    public virtual void CollisionAccident()
    {
        IsOver = true;

        DoAtBomb();

        GameObject bombs = new GameObject("bomb");
        Color color;

        color = Cube.GetComponent<MeshRenderer>().material.color;


        Effect[] ef = new Effect[10];
        for (int i = 0; i < 10; i++)
        {
            ef[i] = EffectManager.GetCtrl().GetEffect(cubePath, true);
            ef[i].SetParent(bombs.transform);
            ef[i].EffectObject.GetComponent<MeshRenderer>().material.color = color;
            ef[i].Size = new Vector3(0, 0, 0);
        }

        bombs.transform.position = this.transform.position;
        bombs.transform.rotation = this.transform.rotation;

        // Pieces here are 0.175 across, which is 0.7 of the hit size, and take the bullet's own
        // colour at its own spot.
        Vector3 BulletPartSize = Vector3.one * 0.25f * 0.7f;

        bombs.transform.LookAt(bombs.transform.position);

        Tween MyTween = new Tween();
        MyTween.SetPlanTime(0.5F).SetMiniUpdate((t) =>
        {
            Vector3 nowSize = BulletPartSize * Tween.GetSinValue(t);
            for (int i = 0; i < 10; i++)
            {
                ef[i].Size = nowSize;

                ef[i].LocalPosition = new Vector3(Tween.GetSinValueRound(i * 0.1F),
                                                  Tween.GetCosValueRound(i * 0.1F), -1) * t;
            }
        }).SetCallBack(() =>
        {
            for (int i = 0; i < 10; i++)
            {
                ef[i].Free();
            }
            Destroy(bombs);
        }).Do();
    }

    public virtual void DoAfterBomb()
    {
    }

    public virtual void DoAtBomb()
    {
    }

    /// <summary>
    /// Only StaticID and Speed come from the data record.
    /// </summary>
    public void InitByInfo(InfoBullet ib) {
        StaticID = ib.StaticID;
        Speed = ib.Speed;
    }
}

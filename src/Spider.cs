/*
 * Moves a Bullet subclass over the ground once DoRest starts it. While IsMoveing is on, each
 * Update checks the horizontal distance to the role. Within 15 units the spider chases the role;
 * otherwise it wanders toward random points. Both paths go through Move, which builds a 0.01 step,
 * lets the ground clip it and then applies falling through UpdateFall. Bomb sets IsOver,
 * optionally calls role.LittleJump and plays a burst of ten cubes; IsMoveing is cleared when the
 * burst ends.
 */
using UnityEngine;

public class Spider : Bullet
{
    public Role role;
    public int Height;
    private Vector3 PositionLookAt;
    private Vector3 PointLookAt;
    private Vector3 Vector3Dir;
    private Vector3 MoveDir = new Vector3();
    private float fallDis;

    public bool IsMoveing;

    private bool IsFollow;

    /// <summary>
    /// IsOver is set first so DoRest and the landing squash stop at once. Only hitRole decides whether
    /// the role is knocked back.
    /// </summary>
    public override void Bomb(Role role, bool hitRole)
    {
        IsOver = true;
        GameObject obj = new GameObject("bomb");
        // Ten cubes spaced 2π/10 (36°) apart form a ring: cube 0 starts at local (0,0,1), cube 1
        // at (sin 36°, 0, cos 36°).
        float angleStep = 2 * Mathf.PI / 10;
        GameObject[] objs = new GameObject[10];
        // Points from the spider to the role, so LittleJump gets the direction away from the
        // spider.
        Vector3 dirPos = role.transform.position - transform.position;
        if (hitRole)
        {
            role.LittleJump(dirPos, 1);
        }
        for (int i = 0; i < 10; i++)
        {
            objs[i] = Instantiate(Cube);
            objs[i].transform.SetParent(obj.transform);
            objs[i].SetActive(true);



            objs[i].transform.localPosition = new Vector3(Mathf.Sin(angleStep * i), 0, Mathf.Cos(angleStep * i));
        }

        // The burst is centred halfway between the spider and the role.
        obj.transform.position = (transform.position + role.transform.position) / 2;

        Tween tween = new Tween();
        tween.SetPlanTime(0.5f)
            .SetMiniUpdate((float t) =>
            {
                for (int i = 0; i < 10; i++)
                {
                    // Over 0.5 s each cube grows to 0.25 at t = 0.5 and shrinks back to zero at t
                    // = 1, while its ring radius and height both rise from 0 to 1.
                    objs[i].transform.localScale = new Vector3(0.25f, 0.25f, 0.25f) * Mathf.Sin(Mathf.PI * t);
                    objs[i].transform.localPosition = new Vector3(Mathf.Sin(angleStep * i) * t, t, Mathf.Cos(angleStep * i) * t);
                }
            })
            .SetCallBack(() =>
            {
                // IsMoveing stays true during the 0.5 s burst, so Update keeps moving the spider
                // until this callback runs.
                IsMoveing = false;
                Destroy(obj);
            }).Do();
    }


    public void DoRest()
    {
        if (IsOver)
        {
            return;
        }
        // Plays the sound at the spider's position, picks a wander target and turns IsMoveing on;
        // this is the only place it becomes true.
        MusicManager.GetManager().Play("Monster/Spider_comeout", transform.position);

        SetPositionLookAt();
        IsMoveing = true;
    }
    void SetPositionLookAt()
    {
        // Random.Range with int arguments excludes the maximum, so each axis offset is a whole
        // number from -10 to 9. The target keeps the current y.
        PositionLookAt = transform.position + new Vector3(Random.Range(-10, 10), 0, Random.Range(-10, 10));
    }
    void DoMove()
    {
        transform.LookAt(PositionLookAt);
        PointLookAt = PositionLookAt;

        Move();

        // A near-zero step means Move's step came back zeroed, from the area check or a paused
        // ground, so a new target is picked rather than pushing at the same spot. Coming within
        // 0.02 horizontally also picks a new target.
        if (Vector2.Distance(Vector2.zero, new Vector2(MoveDir.x, MoveDir.z)) < 0.01f)
        {
            SetPositionLookAt();
        }
        else if (Vector2.Distance(new Vector2(transform.position.x, transform.position.z),
            new Vector2(PositionLookAt.x, PositionLookAt.z)) < 0.02f)
        {
            SetPositionLookAt();
        }

        transform.position = transform.position + MoveDir;
    }

    void DoFollow()
    {
        // The look point takes the spider's own y, so chasing turns and steps only horizontally.
        transform.LookAt(new Vector3(role.transform.position.x, transform.position.y, role.transform.position.z));
        PointLookAt = new Vector3(role.transform.position.x, transform.position.y, role.transform.position.z);
        Move();
        transform.position = transform.position + MoveDir;
    }

    void Move()
    {
        if (GameControl.Instance.ground.IsPlaying)
        {
            // x and z are divided by the full 3D distance, so a height gap between spider and
            // target shortens the horizontal step below 0.01. Example: offset (3,0,4) gives
            // distance 5 and step (0.006, 0, 0.008).
            Vector3Dir = PointLookAt - transform.position;
            float distance = Vector3.Distance(PointLookAt, transform.position);

            float x = Vector3Dir.x;
            float z = Vector3Dir.z;
            x /= distance;
            z /= distance;

            MoveDir = new Vector3(0.01f * x, 0, 0.01f * z);

            // The ground may shorten or cancel the step for the spider's current Height.
            MoveDir = GameControl.Instance.ground.RoleSys.GroundEffectInfo.CheckAllowAreaToMove(transform.position, MoveDir, Height);
        }
        else
        {
            MoveDir = Vector3.zero;
        }

        // Falling runs after either branch, so the spider still drops while the ground is paused.
        UpdateFall();
    }

    void UpdateFall()
    {
        // Resting y is half the ground height plus 0.5; ground height 2 gives 1.5.
        float y = GameControl.Instance.ground.RoleSys.GroundEffectInfo.GetPositionHeight(transform.position) / 2 + 0.5f;
        if (transform.position.y > y)
        {
            // fallDis grows by 0.008 each frame, so the drop accelerates: 0.008, 0.016, then
            // 0.024, for 0.048 in total after three frames.
            fallDis += 0.008f;
            // Height follows the current y while falling, so the area check in Move uses the level
            // being passed through.
            Height = (int)((transform.position.y - 1) * 2);
            transform.position += new Vector3(0, -fallDis, 0);
        }
        else if (fallDis > 0)
        {
            // Only the frame that ends a fall lands the spider, so the squash plays once.
            fallDis = 0;
            if (IsMoveing)
            {
                Tween tween = new Tween();
                // Snaps to the resting y and sets Height from it: y 1.5 gives Height 2, matching
                // the ground height in the example above. The snap and the squash happen only
                // while IsMoveing.
                transform.position = new Vector3(transform.position.x, y,
                    transform.position.z);
                Height = (int)((transform.position.y - 0.5f) * 2);
                tween.SetPlanTime(0.2f).SetMiniUpdate(
                    (float t) =>
                    {
                        // Jumping the tween to its end stops the squash as soon as Bomb sets
                        // IsOver.
                        if (IsOver)
                        {
                            tween.SetTimePast(1);
                            return;
                        }
                        float h = 0.775f + Tween.GetCosValueRound(t) * 0.225f;
                        float w = 1 + Tween.GetSinValue(t) * 0.15f;
                        transform.localScale = new Vector3(w,
                            h, w);
                    }).Do();
            }
        }
    }
    void CheckMoveOrFollow()
    {
        float distance = Vector2.Distance(new Vector2(transform.position.x, transform.position.z),
            new Vector2(role.transform.position.x, role.transform.position.z));
        // A horizontal distance under 15 chases the role; 15 or more wanders. For example, 12
        // follows and 20 wanders.
        if (distance < 15)
        {
            IsFollow = true;
        }
        else
        {
            IsFollow = false;
        }
    }

    public override void CollisionAccident()
    {

    }


    // Update is called once per frame
    void Update()
    {
        if (!IsMoveing)
        {
            return;
        }
        CheckMoveOrFollow();
        if (IsFollow)
        {
            DoFollow();
        }
        else
        {
            DoMove();
        }

        if (GameControl.Instance.ground.IsPlaying)
        {
            // While the ground is playing, IsMoveing follows the role's IsPlaying, so the spider
            // stops when the role stops. While the ground is paused, IsMoveing is left as it is.
            IsMoveing = role.IsPlaying;
        }

    }
}

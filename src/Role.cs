/*
 * Moves one character over a brick-based ground, takes hits from bullets, and plays its death,
 * revival, teleport and win animations. The controller passes stick input to OnUpdateByControl,
 * which sets a per-step move vector. FixedUpdate adds any LittleJump push to that vector, lets
 * GroundEffect clamp it, translates the role, drops footprint effects and checks teleport doors.
 * Vertical motion is separate: AutoUpdate compares the role's height with its current brick and
 * calls a fall callback that is swapped between UpdateFall and an empty method. Reaching zero HP
 * breaks the role into a 4×4×4 set of physics cubes, which Relife reassembles. Many effects finish
 * in Tween callbacks, so state keeps changing after the calling method has returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Role : MonoBehaviour {

    /// <summary>
    /// CheckHeight reads this to ask GroundEffect for the floor height. This class never writes it,
    /// so it must be kept current from outside.
    /// </summary>
    public int OnBrickIndexNow;
    /// <summary>
    /// Assigned by SetGroundEffect. FixedUpdate, CheckHeight, Ready, ShowWinStars and
    /// CheckSpaceDoor all dereference it, so it must be set before the role updates.
    /// </summary>
    private GroundEffect GroundEffectInfo;
    public GameObject RoleCube;
    /// <summary>
    /// OnUpdateByControl moves this marker ahead of the role in the input direction, and
    /// FixedUpdate turns RoleCube to look at it. Its position therefore sets which way the model
    /// faces.
    /// </summary>
    public GameObject RoleCubeLookBall;
    public OnlyCrashBrick BrickCrash;
    /// <summary>
    /// Set for the player's own role. It selects the tracked prop-effect path, lets ShowWin run the
    /// star and coin sequence, and lets MoveToNext show the HP label again.
    /// </summary>
    public bool IsSelf=false;

    /// <summary>
    /// Both are added to Speed in OnUpdateByControl, and Ready resets both to zero.
    /// </summary>
    public float SpeedLost;
    public float SpeedPlus;

	/// <summary>
	/// A distance applied once per physics step, not scaled by delta time, so the same value moves
	/// the role further at a higher fixed rate.
	/// </summary>
	private Vector3 MoveDir=new Vector3();
    /// <summary>
    /// Extra displacement that is non-zero only while a LittleJump tween runs.
    /// </summary>
    private Vector3 PlusDir = new Vector3();
    /// <summary>
    /// BeenHurt calls this with no null check once the death animation finishes, so it must be
    /// assigned before the role can die.
    /// </summary>
    public Tween.CallBack DoAtFail;

    /// <summary>
    /// Ready resets HP to 10. LifePlus can raise it above 10, but UpdateLifeLove stops growing the
    /// heart at 10.
    /// </summary>
    private int HP=10;
	public float Speed=0.1f;
	/// <summary>
	/// DoJump adds arg * JumpA to the height on each tween tick, so the total rise depends on how
	/// many fixed steps the 0.25 s tween takes.
	/// </summary>
	public float JumpA=0.41f;

	public bool IsPlaying=false;

    public bool IsProtectting = false;

    public GameObject FollowBall;
	public GameObject Trail;
	private bool IsTrailing=false;
	public Color TrailColor;
	/// <summary>
	/// Collects fixed delta time. A footprint is dropped each time it passes 0.15 s, and the
	/// remainder is kept so the spacing stays even.
	/// </summary>
	private float TrailTime;
    /// <summary>
    /// Integer level derived as (y - 1) * 2. For example, y = 2 gives 2 and y = 1.5 gives 1.
    /// </summary>
    public int Height;
	          
	/// <summary>
	/// Pool key for footprint effects. setRoleCube replaces it with a key tied to the foot sprite.
	/// </summary>
	private string RoleTrail="RoleTrail";

    public GameObject DieCube;
    /// <summary>
    /// The 64 fragments made by InitDieCubes. Die lays them out in a lattice, Relife flies them
    /// back, and setRoleCube colours them.
    /// </summary>
    private GameObject[,,] DieCubes = new GameObject[4,4,4];
    private BoxCollider[,,] DieCubeBoxes = new BoxCollider[4,4,4];

    public GameObject LifeLove;

    /// <summary>
    /// A chain of stars: the first follows the role or FollowBall, and each later star follows the
    /// one before it.
    /// </summary>
    private List<Effect> mStarFollowRole = new List<Effect>();
    private Text TextRoleLifeCount;

    /// <summary>
    /// Active prop effects on the tracked path, keyed by prop StaticID. Picking up the same prop
    /// again extends the existing timer instead of adding a second removal.
    /// </summary>
    private Dictionary<int, PropEffectTweenHolder> mDictionaryPropEffectTweenHolder = new Dictionary<int, PropEffectTweenHolder>();
    public float TimeWaitForLostHP = 0.3f;

	public void SetGroundEffect (GroundEffect ge) {
        GroundEffectInfo = ge;
	}

    void Start()
    {

    }

    /// <summary>
    /// Clones the UI life-text template and parents it beside the template so it shares the same
    /// canvas. The clone stays hidden until ShowLifeLove or ShowHpNumber enables it.
    /// </summary>
    public void Init () {
        IsTrailing = true;
        TrailColor = Color.white;
        DoUpdateFall = new Tween.CallBack(UpdateFall);

        Text UItextAsBase=GameControl.Instance.MyGameUIControl.TextLifeNowBase;
        Text lifeText = GameObject.Instantiate(UItextAsBase);
        lifeText.gameObject.SetActive(false);
        lifeText.transform.SetParent(UItextAsBase.transform.parent);
        SetLifeHpText(lifeText);

	}

    /// <summary>
    /// x and y are direction components and m is a magnitude. While the button is held, MoveDir is
    /// replaced only when m &gt; 0, so a zero magnitude keeps the previous vector until release.
    /// </summary>
    public void OnUpdateByControl(float x, float y, float m)
    {
        if (IsPlaying)
        {

            if (Input.GetMouseButtonDown(0))
            {
                // A fresh press clears leftover movement and makes the first star follow the role
                // itself.
                MoveDir = new Vector3(0f, 0f, 0f);
                SetFollowStart(true);
            }

            if (Input.GetMouseButtonUp(0))
            {
                SetFollowStart(false);
            }

            if (Input.GetMouseButton(0))
            {
                if (m > 0)
                {
                    // For example, Speed 0.1, SpeedPlus 0.05 and SpeedLost 0 give 0.15. Input x =
                    // 0.6, y = 0.8 then gives MoveDir (0.09, 0, 0.12).
                    float nowSpeed = Speed+SpeedLost+ SpeedPlus;
                    RoleCubeLookBall.transform.position = transform.position + new Vector3(x * 2f, 0f, y * 2f);

                    float moveX = nowSpeed * x;
                    float moveZ = nowSpeed * y;
              
                    MoveDir = new Vector3(moveX, 0f, moveZ);
                }
            }
            else
            {
                // With no press the role stops, and FollowBall orbits it 6 degrees per call, so
                // the stars circle an idle role.
                MoveDir = Vector3.zero;
                FollowBall.transform.RotateAround(transform.position, Vector3.up, 6f);

            }
            // The label is a screen-space UI element, so it must be reprojected every frame while
            // the role moves.
            TextHpPositionUpdate();
        }

    }

    public void FollowBallRotate()
    {
        // Orbits FollowBall 5 degrees about the vertical axis through the role, in the opposite
        // direction to the idle orbit.
        FollowBall.transform.RotateAround(transform.position, Vector3.up, -5f);
    }

    public void AutoUpdate()
    {
        // The height check has to run first so that UpdateFall sees the current brick height and
        // the current IsFalling flag.
        CheckHeight();
        DoUpdateFall();
    }

	public void OnUpdateByAuto()
	{
	}
	public void HideHpNumber()
	{
		TextRoleLifeCount.gameObject.SetActive(false);
	}

    public void ShowHpNumber()
    {
        TextRoleLifeCount.gameObject.SetActive(true);
    }

	void FixedUpdate()
	{
		if (IsPlaying)
		{
            
            // The vector GroundEffect returns replaces MoveDir, so any part it removes stays
            // removed until input sets MoveDir again.
            MoveDir = GroundEffectInfo.CheckRoleAreaToMove(this, MoveDir+ PlusDir);
            

			RoleCube.transform.LookAt (RoleCubeLookBall.transform);

            // Translate uses the role's local axes, so rotations from ShowWin, ShowAtWindow or
            // Relife change the world direction of MoveDir.
            transform.Translate(MoveDir);
            
           

			TrailTime+=Time.fixedDeltaTime;
			if (TrailTime>0.15f) {
				CreateTrail();
				TrailTime -= 0.15f;
			}

            



		}
        // Runs outside the IsPlaying check, so the exit-distance test still works while MoveToNext
        // has play disabled.
        CheckSpaceDoor();
	}

    public void SetFollowStart(bool b)
    {
        // Only the first star is retargeted; the others follow it through the chain.
        if (mStarFollowRole.Count == 0)
        {
            return;
        }
        if (b)
        {
            
            mStarFollowRole[0].EffectObject.GetComponent<FollowStar>().SetFollow(gameObject);
        }
        else
        {

            mStarFollowRole[0].EffectObject.GetComponent<FollowStar>().SetFollow(FollowBall);
        }
    }

	public void DoJump(Tween.CallBack call)
	{
		// Footprints stop for the jump; the landing branch of UpdateFall turns them back on.
		IsTrailing = false;




		Tween t = new Tween ();

        MusicManager.GetManager().Play("jump");

		t.SetPlanTime (0.25f).SetMiniUpdate (delegate(float arg) {
			float h=0.775f+ Tween.GetCosValueRound ((arg)) * 0.225f;
			float w=1f+ Tween.GetSinValue ((arg)) * 0.175f;
			RoleCube.transform.localScale=new Vector3(w,h,w);
			transform.position += new Vector3 (0f, arg * JumpA, 0f);

		}).SetCallBack (delegate() {

            // Records the level at the top of the jump before the caller's continuation runs.
            this.Height = (int)((transform.position.y - 1f) * 2f);
            

            if (call!=null)
				call ();

		}).DoFixed();
		




		
	}

	private float RoleAtBrickHeight;
	public float TimeCountTForAreaFlame;
	public bool IsFalling=false;
	private void CheckHeight()
	{
		// The floor height is refreshed even during a fall, so UpdateFall lands on whichever brick
		// the role is over now.
		RoleAtBrickHeight = GroundEffectInfo.GetNowBrickHeight (OnBrickIndexNow);
		if (IsFalling) {
			return;
		}
		if (transform.position.y > RoleAtBrickHeight) {
			// A fall starts only if one is not already running. The callback is reset to
			// UpdateFall because the previous landing left it on the empty method.
			IsFalling = true;
			DoUpdateFall = new Tween.CallBack (UpdateFall);
		}


	}

	/// <summary>
	/// Swapped between UpdateFall and UpdateFallEmpty so that AutoUpdate can call it without
	/// checking any state.
	/// </summary>
	private Tween.CallBack DoUpdateFall;


	private float fallDis;
	/// <summary>
	/// Works like gravity: each call adds 0.0105 to the drop, so three calls lower the role by
	/// 0.0105, 0.021 and 0.0315 (0.063 in total). On reaching the floor it snaps to it, resets the
	/// speed and plays a 0.2 s squash. Only when the squash ends does it clear IsFalling and switch
	/// to the empty callback.
	/// </summary>
	private void UpdateFall()
	{
		Tween t;

		Vector3 Now = transform.position;

		if (Now.y > RoleAtBrickHeight) {
			fallDis += 0.0105f;

			this.Height = (int)((transform.position.y - 1f) * 2f);
			transform.position += new Vector3(0f, -fallDis, 0f);
						
		} else {
			fallDis = 0f;
			t = new Tween ();
			transform.position=new Vector3(transform.position.x,RoleAtBrickHeight,transform.position.z);
            this.Height = (int)((transform.position.y - 1f) * 2f);
            IsTrailing = true;

			t.SetPlanTime (0.2f).SetMiniUpdate (delegate(float arg) {
				float h=0.775f+ Tween.GetCosValueRound ((arg)) * 0.225f;
				float w=1f+ Tween.GetSinValue ((arg)) * 0.175f;
				RoleCube.transform.localScale=new Vector3(w,h,w);


			}).SetCallBack (delegate() {

				IsFalling=false;
				DoUpdateFall= new Tween.CallBack (UpdateFallEmpty);

			}).DoFixed();
			
		}


	}

	void UpdateFallEmpty()
	{
	}


	public void SetTrailState(bool b)
	{
		// CreateTrail does nothing while this is false.
		IsTrailing = b;
	}


	/// <summary>
	/// Takes a pooled footprint, copies the Trail anchor's transform onto it, then shrinks and
	/// fades it over 1.2 s using TrailColor before returning it to the pool.
	/// </summary>
	void CreateTrail()
	{
		if (!IsTrailing)
			return;

		Tween t=new Tween();

        Effect trail = EffectManager.GetCtrl().GetEffect(RoleTrail);

            trail.SetParent(transform.parent);
            trail.Position = Trail.transform.position;
            trail.Rotation = Trail.transform.rotation;
            trail.Size=Trail.transform.localScale;
            trail.SetActive(true);

        Vector3 size = trail.Size;

        Material m = trail.EffectObject.GetComponent<SpriteRenderer>().material;

        t.SetPlanTime (1.2f).SetMiniUpdate (delegate(float arg) {
                    trail.Size=size*(1f-arg);
                    m.color = new Color(TrailColor.r, TrailColor.g, TrailColor.b, 1f - arg);



		}).SetCallBack (delegate() {
                    trail.Free();

		}).AllowStop(false).Do();

		
	}

	public void AddToRoleObject(GameObject obj)
	{
		// Resets the local transform after parenting, so the object sits at RoleCube's origin with
		// RoleCube's orientation and scale.
		obj.transform.SetParent(RoleCube.transform);
		obj.transform.localPosition=new Vector3(0f,0f,0f);
		obj.transform.localRotation=new Quaternion(0,0,0,1f);
		obj.transform.localScale = new Vector3 (1f, 1f, 1f);
	}

	public void OnTriggerEnter(Collider other)
	{

        if (!IsPlaying) //Role while die may also bomb!! HP will be lost!
        {
            return;
        }


        if (IsProtectting)
        {
            return;
        }

        Bullet b = other.gameObject.GetComponent<Bullet>();
        // The name "mini" marks a collider that has already been handled. It is set before Bomb,
        // so a second contact with the same collider returns here.
        if (other.name == "mini")
        {
            return;
        }
        if (null != b)
        {
            other.name = "mini";

            b.Bomb(this, true);
            b.gameObject.SetActive(false);
            BeenHurt(b);

        }
    }

    public void LifePlus()
    {
        HP++;
        // The life change is passed to the UI together with the label's transform.
        GameControl.Instance.MyGameUIControl.UpdateLife(1, TextRoleLifeCount.transform);
      
        UpdateLifeLove();
    }


    void UpdateLifeLove()
    {

        // The heart scale is (1,1,2) × (shownHp + 3) / 13. HP 10 or more gives full size, HP 1
        // gives about 0.31, and HP 0 gives 3/13.
        int shownHp = HP > 10 ? 10 : HP;

        LifeLove.transform.localScale= new Vector3(1f, 1f, 2f) * (shownHp + 3) / 13f;
        TextRoleLifeCount.text = HP.ToString();
    }

    public void BeenHurt(Bullet b=null)
	{
		// Hits are ignored after a win and while not playing, which includes death, revival and
		// teleport.
		if (GameControl.GameState == GameControl.STATE.WIN) {
			return;
		}


		if (!IsPlaying) {
			return;
		}
        MusicManager.GetManager().Play("hurt");


        HP--;
        GameControl.Instance.MyGameUIControl.UpdateLife(-1, TextRoleLifeCount.transform);
        
        UpdateLifeLove();
        if (HP == 0)
        {

            // Cleared before Die so that further triggers and hits during the death animation
            // return early.
            IsPlaying = false;



            Die(b, delegate ()
            {
                DoAtFail();
            });

            SetFollowStart(false);
        }
        else
        {
            // A hit that does not kill plays a 0.15 s pulse on the model and the heart.
            Tween a = new Tween();

            a.SetPlanTime(0.15f).SetMiniUpdate(delegate (float t)
            {

                float size = 1f + Tween.GetSinValue(t) * 0.2f;
                RoleCube.transform.localScale = Vector3.one * size;
                LifeLove.transform.localScale = Vector3.one * size;
            }).Do();
        }

	}

    public void HideDieCubes(Tween.CallBack CallAfterDie)
    {

        // Play stops; the fragments shrink from scale 0.27 to zero over 2 s, then the whole role
        // object is deactivated.
        IsPlaying = false;



        Tween t = new Tween();

        t.SetPlanTime(2f).SetMiniUpdate(delegate (float arg) {

            Vector3 Size = Vector3.one * 0.27f* (1f - arg);

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        DieCubes[i, j, k].transform.localScale = Size;
                    }

                }

            }

        }).SetCallBack(delegate () {
            gameObject.SetActive(false);
        }).Do();
    }

    /// <summary>
    /// effect: prop effect
    /// effectiveTime: effect lasting time
    /// effectAdd:add effect
    /// effectRemoval: remove effect
    /// </summary>
    /// <param name="prop"></param>
    public void AddEffect(Prop prop, float time, Tween.CallBack effectAdd, Tween.CallBack effectRemove)
    {
        // The prop is closed first. A StaticID of 30004, or the player's own role, takes the
        // tracked path; anything else takes the untracked path.
        prop.Close();//store effect: clear prop from map effect
        int staticID = prop.StaticID;
         
        //if  own role, add effect,  redundant time restore to type role
        if (staticID == 30004
            || IsSelf)
        {
            AddEffectBySelf(staticID, time, effectAdd, effectRemove);
        }
        else//other player's role
        {
            AddEffectByFriend(time, effectAdd, effectRemove);
        }
        
    }

    /// <summary>
    /// A repeated pickup only calls UpDateTime on the existing holder. A new one registers with the
    /// UI, applies the effect at once, and schedules removal, which also deletes the dictionary
    /// entry.
    /// </summary>
    void AddEffectBySelf(int staticID, float time, Tween.CallBack effectAdd, Tween.CallBack effectRemove)
    {
        if (mDictionaryPropEffectTweenHolder.ContainsKey(staticID))
        {
            mDictionaryPropEffectTweenHolder[staticID].UpDateTime(time);
        }
        else
        {
            PropEffectTweenHolder PropEffectHolder = new PropEffectTweenHolder();

            GameControl.Instance.MyGameUIControl.AddPropEffect(staticID, PropEffectHolder, time);
            if (effectAdd != null)
            {
                effectAdd();
            }
            Tween t = Tween.Wait(time, delegate ()
            {

                if (effectRemove != null)
                {
                    effectRemove();

                }

                mDictionaryPropEffectTweenHolder.Remove(staticID);
            });


            PropEffectHolder.SetTweenByRole(t);

            mDictionaryPropEffectTweenHolder.Add(staticID, PropEffectHolder);
        }
    }

    /// <summary>
    /// Nothing is recorded, so repeated pickups stack: each schedules its own removal, and
    /// ClearEffect and SetEffectHolding do not reach them.
    /// </summary>
    void AddEffectByFriend(float time, Tween.CallBack effectAdd, Tween.CallBack effectRemove)
    {
        if (effectAdd != null)
        {
            effectAdd();
        }

        Tween t = Tween.Wait(time, delegate ()
        {

            if (effectRemove != null)
            {
                effectRemove();

            }
        });
    }

    public float GetEffectNowHoldTime(int PropStaticID)
    {
        // Returns 0 when no tracked effect with this ID is active.
        if (mDictionaryPropEffectTweenHolder.ContainsKey(PropStaticID))
        {
          return  mDictionaryPropEffectTweenHolder[PropStaticID].Time;
        }
        else
        {
            return 0f;
        }
    }


    public void LittleJump(Vector3 push, float lift)
    {
        // The vertical part is dropped and the horizontal push doubled; the rise comes only from lift,
        // through MoveObject2.
        push = new Vector3(push.x, 0f, push.z)*2f;
        Tween.MoveObject2(gameObject, new Vector3(0f, lift, 0f), 0.15f, null);

        Tween t = new Tween();

        t.SetPlanTime(0.3f).SetMiniUpdate(delegate (float arg) {

            float progress = arg - t.OverPart;
            PlusDir = push * progress;

        }).SetCallBack(delegate () {

            // Clearing the push stops FixedUpdate from adding it.
            PlusDir = new Vector3(0f, 0f, 0f);

        }).Do();

    }

    public void Ready()
    {

         HP = 10;
        IsFalling = false;
        SpeedLost = 0f;
        SpeedPlus = 0f;
        TextRoleLifeCount.text = "10";

        // Passes a zero move so GroundEffect evaluates the role's current position without moving
        // it; the return value is ignored.
        GroundEffectInfo.CheckRoleAreaToMove(this, Vector3.zero);

        // RoleCube is inactive after a death, so it is shown again and the fragments are hidden.
        if (!RoleCube.activeSelf)
        {
            RoleCube.SetActive(true);
            HideDieCubes();
        }

    }

    public void ShowLifeLove()
    {
        // Nothing happens in special levels. Otherwise the heart grows to the full (1,1,2) and the
        // label from zero over 0.5 s, whatever the current HP.
        if (GameControl.IsSpecialLevel())
        {
            return;
        }
        Tween t = new Tween();
        Vector3 size = new Vector3(1f, 1f, 2f);


        LifeLove.SetActive(true);
        TextRoleLifeCount.gameObject.SetActive(true);

        t.SetPlanTime(0.5f).SetMiniUpdate(delegate (float arg) {


            LifeLove.transform.localScale = size * (arg);

            TextRoleLifeCount.transform.localScale = Vector3.one * (arg);

        }).Do();
    }

    public void HideLifeLove()
    {
        Tween t = new Tween();
        // Shrinks from the current scale, which may be reduced by low HP. The label is hidden
        // immediately; Unity's null comparison is also true for a destroyed label, which covers
        // RemoveTextRoleLifeCount.
        Vector3 size = LifeLove.transform.localScale;
        t.SetPlanTime(0.5f).SetMiniUpdate(delegate (float arg) {
            LifeLove.transform.localScale = size * (1f - (arg));
        }).SetCallBack(delegate () {
            LifeLove.SetActive(false);
        }).Do(); 
        
        
        if (TextRoleLifeCount != null)
        {
            TextRoleLifeCount.gameObject.SetActive(false);
        }

    }

    public void RemoveTextRoleLifeCount()
    {
        GameObject.Destroy(TextRoleLifeCount.gameObject);
    }

    public void SetLifeHpText(Text t)
    {
        TextRoleLifeCount = t;
        TextRoleLifeCount.text = HP.ToString();
    }

    void TextHpPositionUpdate()
    {
        // Projects a point 0.6 above the heart through the main camera, because the label lives in
        // screen space.
        TextRoleLifeCount.transform.position= Camera.main.WorldToScreenPoint(LifeLove.transform.position+Vector3.up*0.6f);
    }



    public void GetNewStar()
    {

        Effect star = EffectManager.GetCtrl().GetEffect("Prefab/StarFollow");

        // The first star follows the role (argument 0.5); each later star follows the previous one
        // (argument 0.4).
        int index = mStarFollowRole.Count;
        if (index == 0)
        {
            star.EffectObject.GetComponent<FollowStar>().SetFollow(gameObject, 0.5f);
        }
        else
        {
            star.EffectObject.GetComponent<FollowStar>().SetFollow(mStarFollowRole[index - 1].EffectObject, 0.4f);
        }



        star.SetActive(true);
        mStarFollowRole.Add(star);

    }

    public void StopFollowWhenDie()
    {
        for (int i = 0; i < mStarFollowRole.Count; i++)
        {
            mStarFollowRole[i].EffectObject.GetComponent<FollowStar>().DoAtDie();
        }
    }
    public void ContinueFollowWhenRelife()
    {
        for (int i = 0; i < mStarFollowRole.Count; i++)
        {
            mStarFollowRole[i].EffectObject.GetComponent<FollowStar>().DoAtRelife();
        }
    }

    public void ClearFollowStar()
    {
        // Each star is stopped and returned to the pool, then the list is emptied so GetNewStar
        // starts a new chain.
        for (int i = 0; i < mStarFollowRole.Count; i++)
        {
            mStarFollowRole[i].EffectObject.GetComponent<FollowStar>().StopFollow();
            mStarFollowRole[i].Free();
        }

        mStarFollowRole.Clear();
    }


    public void Relife(Tween.CallBack call)
    {
        MusicManager.GetManager().Play("relife");
        // Fragments become kinematic with colliders off, so the tweens control them instead of
        // physics.
        DieCube.SetActive(false);
        for (int i = 0; i < 4; i++)
        {
            float offset_x = i * 0.25f - 0.375f;

            for (int j = 0; j < 4; j++)
            {

                float offset_y = j * 0.25f - 0.375f;

                for (int k = 0; k < 4; k++)
                {
                    float offset_z = k * 0.25f - 0.375f;

                    DieCubeBoxes[i, j, k].enabled = false;
                    DieCubes[i, j, k].GetComponent<Rigidbody>().useGravity = false;


                    GameObject cube = DieCubes[i, j, k];
                    cube.GetComponent<Rigidbody>().isKinematic = true;
                    Transform t = DieCubes[i, j, k].transform;

                    // Random.Range with ints excludes the upper bound, so each fragment's offset
                    // from the centre is scaled 3 or 4 times and then lifted 10 units to make its
                    // arc control point.
                    Vector3 middle = transform.position + (t.position - transform.position) * UnityEngine.Random.Range(3,5)
                        + new Vector3(0f, 10f, 0f);

                    Vector3 End = RoleCube.transform.position + new Vector3(offset_x, offset_y, offset_z);

                    // The delay is 0.4 - 0.1 * offset_y, so the bottom layer (offset -0.375)
                    // leaves at 0.4375 s and the top layer (0.375) at 0.3625 s. Each flight takes
                    // 1–2 s to its lattice slot around RoleCube.
                    Tween.Wait(0.4f - 0.1f * offset_y, delegate ()
                    {

                        Tween.MoveBezier(cube, t.position, middle, End, UnityEngine.Random.Range(1f, 2f), delegate ()
                        {

                            t.rotation = RoleCube.transform.rotation;

                        });
                    });
                }
            }
        }

        ContinueFollowWhenRelife();

        // At 2.4 s the heart returns and HP counts up once every 0.15 s, ten times; from 0 after a
        // death it reaches 10 at 3.75 s. The fragments are hidden at 3.1 s, and play resumes when
        // the jump lands.
        Tween.Wait(2.4f, delegate ()
        {
            TextRoleLifeCount.gameObject.SetActive(true);
            LifeLove.SetActive(true);
            for (int i = 0; i < 10; i++)
            {
                Tween.Wait(i * 0.15f, delegate ()
                {
                    HP++;
                    UpdateLifeLove();
                    TextRoleLifeCount.text = HP.ToString();
                });
            }




            RoleCube.SetActive(true);
            DoJump(delegate ()
            {
                IsPlaying = true;
            });
            Tween.RotateObject(gameObject, new Vector3(0f, 360f, 0f), 0.8f, null);

            Tween.Wait(0.7f, delegate ()
            {
                HideDieCubes();
            });
        });

        // At 3 s the caller continues, and the hold that Die placed on tracked effects is
        // released.
        Tween.Wait(3f, delegate ()
        {
            call();
            SetEffectHolding(false);
        });

    }



    public void Die(Bullet b,Tween.CallBack call)
    {
        StopFollowWhenDie();

        MusicManager.GetManager().Play("die");

        LifeLove.SetActive(false);
        TextRoleLifeCount.gameObject.SetActive(false);

        // Offsets i * 0.25 - 0.375 give -0.375, -0.125, 0.125 and 0.375, so the 64 fragments fill
        // RoleCube's space before gravity and colliders let them fall apart.
        for (int i = 0; i < 4; i++)
        {
            float offset_x = i * 0.25f - 0.375f;

            for (int j = 0; j < 4; j++)
            {
                float offset_y = j * 0.25f - 0.375f;

                for (int k = 0; k < 4; k++)
                {
                    float offset_z = k * 0.25f - 0.375f;



                    DieCubes[i, j, k].transform.position = RoleCube.transform.position + new Vector3(offset_x, offset_y, offset_z);
                    DieCubes[i, j, k].transform.rotation = RoleCube.transform.rotation;
                    DieCubes[i, j, k].SetActive(true);

                    DieCubeBoxes[i, j, k].enabled = true;
                    DieCubes[i, j, k].GetComponent<Rigidbody>().useGravity = true;
                    DieCubes[i, j, k].GetComponent<Rigidbody>().isKinematic = false;
                }

            }

        }
        RoleCube.SetActive(false);

        DieCube.SetActive(true);
        // A null bullet makes the origin the start point. The heavy cube is sent by the offset to
        // the role in 0.01 s, which knocks the fragments, and it is hidden again after 0.5 s.
        Vector3 Start = b==null?new Vector3(0f,0f,0f): b.transform.position;
        DieCube.transform.position = Start;
        DieCube.GetComponent<Rigidbody>().mass = 10;
        Tween.MoveObject(DieCube, transform.position - Start, 0.01f, call);

        // Holds the tracked prop effects during the death.
        SetEffectHolding(true);

        Tween.Wait(0.5f, delegate ()
        {

            DieCube.gameObject.SetActive(false);

        });
    }


    public void InitDieCubes()
    {

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                for (int k = 0; k < 4; k++)
                {
                    DieCubes[i, j, k] = GameObject.Instantiate(DieCube);
                    DieCubes[i, j, k].transform.SetParent(transform);
                    DieCubes[i, j, k].SetActive(false);
                    DieCubes[i, j, k].GetComponent<Rigidbody>().useGravity = false;
                    DieCubeBoxes[i, j, k] = DieCubes[i, j, k].GetComponent<BoxCollider>();

                }

            }

        }

        DieCube.SetActive(false);
    }

    public void HideDieCubes()
    {

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                for (int k = 0; k < 4; k++)
                {
                    DieCubes[i, j, k].SetActive(false);

                }

            }

        }

        DieCube.SetActive(false);
    }

    public void ClearEffect()
    {
        // Only tracked holders are ended here; effects on the untracked path still run their own
        // removal.
        foreach (KeyValuePair<int, PropEffectTweenHolder> KVPair in mDictionaryPropEffectTweenHolder)
        {
            KVPair.Value.DoEnd();
        }

        mDictionaryPropEffectTweenHolder.Clear();

    }

    public void SetEffectHolding(bool IsHolding)
    {
        foreach (KeyValuePair<int, PropEffectTweenHolder> KVPair in mDictionaryPropEffectTweenHolder)
        {
            KVPair.Value.SetHolding(IsHolding);
        }



    }

    

    /// <summary>
    /// Friend role info
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="foot"></param>
    /// <param name="IsFriend"></param>
    public void setRoleCube(GameObject obj, Sprite foot,bool IsFriend=false)
    {

        // Each foot sprite gets its own pool key. Only the player's role clears the old pool before
        // the new base effect is registered: a friend shares a pool other roles' footprints may use.
        RoleTrail = "RoleTrail_" + foot.name;

        // The footprint sprite is swapped on the Trail anchor, and Trail is hidden because it
        // becomes the template for pooled footprints.
        Trail.GetComponent<SpriteRenderer>().sprite = foot;
        Trail.SetActive(false);


        if (!IsFriend)
            EffectManager.GetCtrl().ClearPool(RoleTrail);
        EffectManager.GetCtrl().AddBaseEffect(RoleTrail, Trail);

        
        GameObject MainRole;




        // A friend's model object is reparented directly; the player's own role gets a clone.
        if (IsFriend)
        {
            MainRole = obj;

        }
        else
        {
            MainRole=GameObject.Instantiate(obj);
        }

        MainRole.transform.SetParent(RoleCube.transform);

        // Children are collected including inactive ones, so that every part of the model moves to
        // RoleCube's layer.
        Transform[] ts= MainRole.GetComponentsInChildren<Transform>(true);

        MainRole.transform.localPosition = Vector3.up * (-0.49f);
        MainRole.transform.localRotation = new Quaternion();
        MainRole.transform.localScale = Vector3.one * 1.7f;

        foreach (Transform t in ts)
        {
            t.gameObject.layer = RoleCube.layer;
        }

        // Removes the old child named "Cube" and gives the new model that name, so the next call
        // finds and replaces it.
        GameObject.Destroy(RoleCube.transform.FindChild("Cube").gameObject);

        MainRole.name = "Cube";


        Renderer[] rs = MainRole.GetComponentsInChildren<Renderer>(true);
        // Fragment colours are sampled from random pixels of the first renderer's main texture.
        // The cast needs a Texture2D, GetPixel needs a readable texture, and a model without an
        // Animation component would fail on Anim.clip.
        Texture2D texture = (Texture2D)rs[0].material.mainTexture;
        int width = texture.width;
        int height = texture.height;

      

        Anim = MainRole.GetComponentInChildren<Animation>();
        string clipName= Anim.clip.name;
        RoleAnimState = Anim[clipName];


        for (int j = 0; j < 4; j++)
        {
            for (int k = 0; k < 4; k++)
            {
                for (int l = 0; l < 4; l++)
                {
                    // The loop order (k, j, l) still covers all 64 fragments.
                    DieCubes[k, j, l].GetComponent<Renderer>().material.color = texture.GetPixel(
                        UnityEngine.Random.Range(0, width), 
                        UnityEngine.Random.Range(0, height));
                }

            }

        }



    }

    private Animation Anim;
    /// <summary>
    /// Exposes the state of the model's default clip to other code.
    /// </summary>
    public AnimationState RoleAnimState;






    public void ShowWin(Tween.CallBack ShowButtons)
    {
        Tween t = new Tween();

        Quaternion qBornLocal = Quaternion.Euler(Vector3.zero);
        // The int Random.Range gives a yaw of 150 to 209 degrees, turning the role roughly toward
        // the camera side.
        Quaternion qBornPlay = Quaternion.Euler(Vector3.up*(UnityEngine.Random.Range(-30, 30)+180));
        

        t.SetPlanTime(0.3f).SetMiniUpdate(delegate (float t1)
        {
            // Each tick lerps from the current rotation rather than a fixed start, so the turn
            // eases out over 0.3 s.
            RoleCube.transform.localRotation = Quaternion.Lerp(RoleCube.transform.localRotation, qBornLocal, t1);
            transform.rotation = Quaternion.Lerp(transform.rotation, qBornPlay, t1);

        }).SetCallBack(delegate () {

            // Only the player's own role shows the stars, then the coins, then the buttons. The
            // jump starts at the same time as the turn.
            if (IsSelf)
            {
                ShowWinStars(delegate ()
                {
                    ShowGetCoin(ShowButtons);
                });
            }
        
        }).Do();

        DoJump(null);

    }

    void Shake2(GameObject Obj,float time,float size)
    {
        // The loop stops once the win panel is hidden or closing. Otherwise it repeats every
        // 1.3–1.7 s with 3% amplitude; the 0.5 phase offset between SX and SY makes width and
        // height alternate.
        if (!GameControl.Instance.MyGameUIControl.PanelGameWin.gameObject.activeSelf)
            return;

        if (GameControl.Instance.MyGameUIControl.PanelGameWin.IsClosing)
            return;

        Vector3 Base = Obj.transform.localScale;

        Tween t = new Tween();
        t.SetPlanTime(time).SetMiniUpdate(delegate (float progress)
        {

            if (GameControl.Instance.MyGameUIControl.PanelGameWin.IsClosing)
                t.SetTimePast(time);

            float SX = Tween.GetSinValueRound(progress * 2f) * size + 1f;
            float SY = Tween.GetSinValueRound(progress * 2f + 0.5f) * size + 1f;
            Obj.transform.localScale = new Vector3(Base.x * SX, Base.y * SY, Base.z *SX);

        }).SetCallBack(delegate ()
        {
            if (GameControl.Instance.MyGameUIControl.PanelGameWin.IsClosing)
                return;

            Obj.transform.localScale = Base;

        })
        .SetCallBack(delegate ()
        {

            Shake2(Obj, UnityEngine.Random.Range(1.3f, 1.7f),0.03f);

        }).Do();
    }

    void Shake(GameObject Obj, float time, float size)
    {
        Vector3 Base= Obj.transform.localScale;

        Tween t = new Tween();
        t.SetPlanTime(time).SetMiniUpdate(delegate (float progress)
        {

            // Closing the panel pushes the tween to its end instead of waiting for it.
            if (GameControl.Instance.MyGameUIControl.PanelGameWin.IsClosing)
                t.SetTimePast(time);

            // Amplitude fades as (1 - progress) so the first wobble settles before the endless Shake2
            // begins.
            float SX = Tween.GetSinValueRound(progress * 2f)* size*(1f-progress)+1f;
            float SY = Tween.GetSinValueRound(progress * 2f + 0.5f) * size * (1f - progress) + 1f;
            // Only x and y pulse; z keeps its base value.
            Obj.transform.localScale = new Vector3(Base.x * SX, Base.y*SY,Base.z);

        }).SetCallBack(delegate()
        {
            if (GameControl.Instance.MyGameUIControl.PanelGameWin.IsClosing)
                return;

            Obj.transform.localScale = Base;

        })
        .SetCallBack(delegate ()
        {


            Shake2(Obj, 1.5f, 0.03f);

        }).Do();
    }

    void ShowWinStars(Tween.CallBack call)
    {

        // Each star leaves 0.3 s after the previous one and flies along a Bezier curve bent
        // through the camera position. The row centres on the role: three stars get x = -1.2, 0
        // and 1.2, 2.25 up and 1 back from the floor point.
        Quaternion qBorn = new Quaternion(0f, 0.01f, 0f, 0f);
        for (int i = 0; i < mStarFollowRole.Count; i++)
        {
            FollowStar fs = mStarFollowRole[i].EffectObject.GetComponent<FollowStar>();
            fs.StopFollow();

            Vector3 Floor = new Vector3(transform.position.x, GroundEffectInfo.GetPositionHeight(transform.position) * 0.5f, transform.position.z);

            Vector3 Position = new Vector3(i * 1.2f - 0.6f * (mStarFollowRole.Count - 1), 2.25f, -1f)+Floor;

            GameObject Star=fs.Star;
            Tween.Wait(0.3f*i, delegate ()
            {
                Tween t = new Tween();
                fs.Star.transform.SetParent(null);
                Star.GetComponent<Animator>().enabled = false;
                fs.MiniStar.SetActive(false);
                fs.Light.SetActive(false);
                
                Quaternion nowQ = Star.transform.rotation;
                Vector3 Start = Star.transform.position;

                Tween.MoveBezier(Star, Start, Camera.main.transform.position, Position, 0.35f, null);


                t.SetPlanTime(0.35f).SetMiniUpdate(delegate (float t3)
                {
                    Star.transform.rotation = Quaternion.Lerp(nowQ, qBorn, t3);

                }).SetCallBack(delegate ()
                {
                    Effect win = EffectManager.GetCtrl().GetEffect("Prefab/Effect/StarWin");
                    win.Position= Star.transform.position;
                    win.SetActive(true);

                    Tween.Wait(1.5f, win.Free);

                    MusicManager.GetManager().Play("star");

                    Shake(Star,0.8f,0.3f);

                }).Do();
            });
            
        }


        // The caller continues one stagger after the last star starts, and the coin panel opens
        // one stagger earlier.
        Tween.Wait((mStarFollowRole.Count+1)*0.3f, call);

        Tween.Wait(mStarFollowRole.Count * 0.3f, delegate ()
        {
            Singleton<PanelManager>.Instance.ShowCoins(null, null);

        });
    }

    void ShowGetCoin(Tween.CallBack call)
    {

        int goldCount = GameControl.Instance.ground.RoleSys.GetGold();

        // The coin icon's screen position is pushed one unit deeper than the role's screen depth
        // and converted back to world space, so the coins fly toward the icon in front of the
        // role.
        Vector3 PositionEnd = GameControl.Instance.MyGameCameraControl.GameCamera.WorldToScreenPoint(transform.position);

        Vector3 Floor = Singleton<PanelManager>.Instance.GetCoinsImagePosition();

        Floor = new Vector3(Floor.x,Floor.y, PositionEnd.z+1f);

        PositionEnd = GameControl.Instance.MyGameCameraControl.GameCamera.ScreenToWorldPoint(Floor);


        // Coins spawn 0.3 s apart; each adds one coin when its 1 s flight ends.
        for (int i = 0; i < goldCount; i++)
        {
            Tween.Wait(0.3f * i, delegate ()
            {

                Effect Coin = EffectManager.GetCtrl().GetEffect("Prefab/GetGoldCoin");

                MusicManager.GetManager().Play("prop/30005");


                Coin.SetActive(true);
                Coin.Position = transform.position;

                Tween t = new Tween();

                t.SetPlanTime(0.8f).SetMiniUpdate(delegate (float time)
                {
                    Coin.EffectObject.transform.Rotate(10f, 0f, 0f);
                }).Do();

                Tween.MoveBezier(Coin.EffectObject, transform.position, 
                    
                    GameControl.Instance.MyGameCameraControl.GameCamera.transform.position+Vector3.left*1f+ Vector3.back * 1f,

                    PositionEnd, 1f, delegate ()
                {
                    Singleton<PanelManager>.Instance.AddCoins(1, null);
                    Coin.Free();
                });
            });
        }

        // With more than two stars, one energy is added 0.6 s after the last coin spawns.
        if (GameControl.Instance.ground.RoleSys.GetStar() > 2)
        {
            Tween.Wait(goldCount * 0.3f + 0.6f, delegate ()
            {
                SaveDataManager<EnergyManager>.Instance.Add(1);
            });
        }

        // The callback follows the last coin's 1 s flight plus a margin: goldCount 5 gives 2.6 s.
        Tween.Wait(goldCount * 0.3f + 1.1f, call);
    }


    public void FreeWinInfo()
    {

        for (int i = 0; i < mStarFollowRole.Count; i++)
        {
            FollowStar fs = mStarFollowRole[i].EffectObject.GetComponent<FollowStar>();
            Tween t = new Tween();
            // The copy is needed because the callback runs later, when the loop variable i has
            // moved on.
            int j = i;
            t.SetPlanTime(0.1f+i*0.1f).SetMiniUpdate(delegate (float ti)
            {
                fs.Star.transform.localScale= Vector3.one* (1f - ti+ Tween.GetSinValue(ti)*0.3f);


            }).SetCallBack(delegate ()
            {
                fs.MiniStar.SetActive(true);
                fs.Light.SetActive(true);
                fs.StopFollow();
                mStarFollowRole[j].Free();
            }).Do();

        }


    }




    public void JumpHigh(float time, Tween.CallBack call,bool IsAtLeft)
    {

        // IsFalling is set so that CheckHeight does not start a fall during the exit jump. The
        // flight begins at 0.2 s, and the stars rise 10 units in stagger from 0.3 s.
        IsFalling = true;
        Tween t = new Tween();

        MusicManager.GetManager().Play("jump");


        t.SetPlanTime(0.3f).SetMiniUpdate(delegate (float arg) {
            float h = 0.775f + Tween.GetCosValueRound((arg)) * 0.225f;
            float w = 1f + Tween.GetSinValue((arg)) * 0.175f;
            RoleCube.transform.localScale = new Vector3(w, h, w);

        }).Do();




        Tween.Wait(0.2f, delegate ()
        {
            ShowAtWindow(call, IsAtLeft);
        });



        for (int i = 0; i < mStarFollowRole.Count; i++)
        {
            FollowStar fs = mStarFollowRole[i].EffectObject.GetComponent<FollowStar>();
            Tween.Wait( 0.1f*i+0.3f, delegate ()
                 {
                     Tween.MoveObject(fs.Star, Vector3.up*10f, 0.4f, null);
                 });


        }



    }

	void ShowAtWindow(Tween.CallBack call,bool IsAtLeft)
	{

        RoleCube.transform.localRotation = Quaternion.Euler(Vector3.up * 180f);

        Vector3 Start = transform.position;

        Vector3 End;

        // With more than one win the role goes to 17% or 83% of screen width, 24% height, depth
        // 3.2; otherwise to 20% or 80%, 26% height, depth 3. The chosen side is recorded in
        // GameControl.IsJumpAtLeft.
        if (GameControl.Instance.ground.RoleSys.WinCount > 1) 
        {
            if (IsAtLeft == true)
            {
                End = GameControl.Instance.MyGameCameraControl.GameCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.17f, Screen.height * 0.24f, 3.2f));
                transform.rotation = Quaternion.Euler(new Vector3(32f, 325f, 320f));
                GameControl.IsJumpAtLeft = true;

            }
            else
            {
                End = GameControl.Instance.MyGameCameraControl.GameCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.83f, Screen.height * 0.24f, 3.2f));
                transform.rotation = Quaternion.Euler(new Vector3(32f, 35f, 40f));
                GameControl.IsJumpAtLeft = false;
            }

        }
        else
        {
            if (IsAtLeft == true)
            {
                End = GameControl.Instance.MyGameCameraControl.GameCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.2f, Screen.height * 0.26f, 3f));

                transform.rotation = Quaternion.Euler(new Vector3(30f, 330f, 325f));
                GameControl.IsJumpAtLeft = true;
            }
            else
            {
                End = GameControl.Instance.MyGameCameraControl.GameCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.8f, Screen.height * 0.26f, 3f));
                transform.rotation = Quaternion.Euler(new Vector3(30f, 30f, 35f));
                GameControl.IsJumpAtLeft = false;
            }
        }

        transform.position = Start;

        // The arc's control point is the midpoint raised 3 units.
        Vector3 middle = (Start + End) * 0.5f + Vector3.up * 3f;




        Tween.MoveBezier(gameObject, Start, middle, End, 0.35f, call);



    }

    public int GetRoleInfoHP()
    {
        return HP;
    }


    //载入别的世界。

    bool MoveSpaceReady=true;
    /// <summary>
    /// Entering needs MoveSpaceReady. After a teleport, MoveSpaceOuting stays set until the role is
    /// more than 1.2 from the exit door; with entry at 0.9, this stops it re-entering straight
    /// away.
    /// </summary>
    bool MoveSpaceOuting;
    private void CheckSpaceDoor()
    {
        if (MoveSpaceReady)
        {
            for (int i = 0; i < GroundEffectInfo.ListOfDoors.Count; i++)
            {

                // Distance is measured in the XZ plane only, and the first door found within range
                // is used.
                DisSpace = Vector2.Distance(
                    new Vector2(transform.position.x, transform.position.z),
                    new Vector2(
                        GroundEffectInfo.ListOfDoors[i].transform.position.x,
                    GroundEffectInfo.ListOfDoors[i].transform.position.z));

                if (DisSpace < 0.9f)
                {
                    NowInDoor = GroundEffectInfo.ListOfDoors[i];
                    InDoor();
                    return;
                }
            }
        }
        else
        {
            if (MoveSpaceOuting)
            {
                

                DisSpace = Vector2.Distance(
                    new Vector2(transform.position.x, transform.position.z),
                    new Vector2(
                        NextDoor.transform.position.x,
                    NextDoor.transform.position.z));

                if (DisSpace > 1.2f)
                {
                    OutDoor();
                }
            }
        }

    }

    float DisSpace;
    SpaceDoor NowInDoor;
    SpaceDoor NextDoor;

    void InDoor()
    {

        // Hides the label, picks the destination door and stops play. Over 0.4 s the role shrinks
        // while both doors pulse; then the role is deactivated and moved. The entry door spins 180
        // degrees before both doors grow back.
        MusicManager.GetManager().Play("space_door");
        TextRoleLifeCount.gameObject.SetActive(false);
        NextDoor = NowInDoor.GetRangeNextDoor();
        MoveSpaceReady = false;
        IsPlaying = false;


        Tween t = new Tween();


        t.SetPlanTime(0.4f).SetMiniUpdate(delegate (float arg) {
            transform.localScale = Vector3.one * Tween.GetCosValue(arg * 0.499f);

            Vector3 scale = Vector3.one * ( 2f +Tween.GetSinValue(arg) * 0.5f - 2f*arg);
            NowInDoor.transform.localScale = scale;
            NextDoor.gameObject.transform.localScale = scale;
        }).SetCallBack(delegate () {
            gameObject.SetActive(false);
            
            MoveToNext();

        }).Do();

        Tween.RotateObject(NowInDoor.gameObject, new Vector3(0f, -180f, 0f), 0.4f, delegate () {

            Tween t1 = new Tween();


            t1.SetPlanTime(0.4f).SetMiniUpdate(delegate (float arg) {
                Vector3 scale = Vector3.one * (Tween.GetSinValue(arg) * 0.5f + 2f * arg);
                NowInDoor.transform.localScale = scale;
                NextDoor.gameObject.transform.localScale = scale;
            }).SetCallBack(delegate () {
            }).Do();
            
        });


    }
    
    void MoveToNext()
    {
        MoveSpaceReady = false;
        MoveSpaceOuting = true;
        // Reactivates the role and places it 1 unit above the exit door at once. It grows back
        // over 0.4 s and only then resumes play; the label returns only for the player's own role
        // outside special levels.
        gameObject.SetActive(true);

        Tween t = new Tween();

        t.SetPlanTime(0.4f).SetMiniUpdate(delegate (float arg) {
            transform.localScale = Vector3.one * Tween.GetCosValue(0.5f -(arg )*0.5f);



        }).SetCallBack(delegate () {

            IsPlaying = true;
            if (!GameControl.IsSpecialLevel() && IsSelf)
            {
                TextRoleLifeCount.gameObject.SetActive(true);

            }
        }).Do();
        
        Tween.RotateObject(NextDoor.gameObject, new Vector3(0f, 90f, 0f), 0.4f, null);
        
        transform.position = NextDoor.transform.position + Vector3.up * 1f;

    }


    void OutDoor()
    {
        // Lets the role enter doors again.
        MoveSpaceReady = true;
        MoveSpaceOuting = false;
    }

    public int GetHP()
    {
        return HP;
    }



    public void DoNotMove()
    {
        // Clears only the input move; a running LittleJump push still applies through PlusDir.
        MoveDir = Vector3.zero;
    }


}

/*
 * Manages a stack of Monster objects on this tower, fed wave by wave from JSON. SetMonsterData
 * stores the waves. ComeOut calls Active to stack the next wave, reveals the monsters one after
 * another and then sets IsWorking. DoUpdate, called from elsewhere, spawns bricks and updates
 * monsters only while IsWorking is on and no collapse is animating. RemoveDieMonster lowers the
 * monsters above a dead one, then either spins the tower bottom and brings out the next wave or
 * ends the tour. IceWork and IceFree pause and resume monster updates.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Linq;

public class Tour : MonoBehaviour
{

	private const string StrMusicKey = "brick_out";

    public GameObject CubeIce;
    public bool IsInIceState;

    public bool IsDestorying;

    public GroundEffect GroundEffectInfo;
    /// <summary>
    /// Counts collapses still animating. While it is above zero, no bricks spawn and monsters get
    /// DoUpdate(false).
    /// </summary>
    int OnDestroyCount = 0;
    /// <summary>
    /// Y offset of the next free slot above the tower. Dis is the gap between stacked monsters.
    /// </summary>
    float StackHeight = 1.2f;
    float Dis = 0.08f;

    List<Monster> ListOfMonster=new List<Monster>();

    List<int> ListOfBrickArea = new List<int>();

    /// <summary>
    /// Index of the next wave to bring out; Active advances it after stacking a wave.
    /// </summary>
    int NowMonsterList = 0;
    List<MonsterList> MonsterData = new List<MonsterList>();

    /// <summary>
    /// Stays false from Active until ComeOut's last tween fires, which keeps DoUpdate idle during
    /// the reveal.
    /// </summary>
    bool IsWorking = false;

    float timeCount = 0;

    public GameObject Effect;
    public GameObject TourBottom;
    public GameObject MonsterHolder;

    float BreathValue = 0;
    float sizeX = 1;
    float sizeZ = 1;

	public class MonsterList{
		public List<PairOfMonsterAndUI> Monsters;
	}

	public class PairOfMonsterAndUI{
		public UITarget ui;
		public Monster monster;
		public int MonsterStaticID;
		public PairOfMonsterAndUI(int MonsterStaticID){
			this.MonsterStaticID = MonsterStaticID;
			// Only ids below 10008 get a tag UI. For the others ui stays null, and that null is
			// what Active passes to SetUI.
			if(MonsterStaticID<10008){
				this.ui = GameControl.Instance.AddTagUI (MonsterStaticID);
			}
		}
	}


    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Applies the scale computed on the previous frame. BreathValue rises by 0.01 per frame
        // and wraps at 1. Z runs half a cycle apart from X, and each axis varies by 0.05 around 1.
        MonsterHolder.transform.localScale = new Vector3(sizeX, 1, sizeZ);
        BreathValue += 0.01f;
        sizeX = Tween.GetSinValueRound(BreathValue) * 0.05f + 1;
        sizeZ = Tween.GetSinValueRound(BreathValue + 0.5f) * 0.05f + 1;

        if (BreathValue > 1)
        {
            BreathValue--;
        }
    }

    public void SetMonsterData(JsonData jd)
    {
        MonsterData.Clear();
        //遍历波数
		for (int i = 0; i < jd.Count; i++)
        {
			// Waves with no ids are skipped, so MonsterData holds only non-empty waves and its
			// indices can differ from the JSON's.
			if(jd[i]["ids"].Count==0)continue;
			MonsterList wave = new MonsterList();
			wave.Monsters=new List<PairOfMonsterAndUI>();
			//一波怪
			for(int j=0;j<jd[i]["ids"].Count;j++){
				// Each id is read through ToString and int.Parse.
				int id=int.Parse(jd[i]["ids"][j].ToString());
				wave.Monsters.Add(new PairOfMonsterAndUI(id));
			}

            MonsterData.Add(wave);
        }
    }

    public void Active()
    {
        IsWorking = false;

        // NowMonsterList must be below MonsterData.Count. The wave's monsters are stacked hidden,
        // and ComeOut shows them.
        for (int i = 0; i < MonsterData[NowMonsterList].Monsters.Count; i++)
        {
			int staticId=MonsterData[NowMonsterList].Monsters[i].MonsterStaticID;
            Monster monster = MonsterManager.GetCtrl().GetMonster(staticId);
			monster.SetRole(GameControl.Instance.ground.RoleSys);
            // Index equals the monster's position in ListOfMonster; RemoveDieMonster keeps the two
            // in step.
            monster.Index = i;
            monster.MonsterInTour = this;
            AddMonster(monster);

            monster.gameObject.SetActive(false);
			monster.SetUI (MonsterData [NowMonsterList].Monsters[i].ui, monster);
        }
        // Afterwards NowMonsterList equals MonsterData.Count exactly when the last wave is out,
        // which RemoveDieMonster checks.
        NowMonsterList++;
    }

    public void SetBrickArea()
    {
        // Keeps usable areas whose column lies within 8 units of the tower's x on either side. The
        // column is the last decimal digit of the area id, so id 37 is column 7.
        int minX = GroundEffectInfo.GetBrickAreaX(transform.position.x - 8);
        int maxX = GroundEffectInfo.GetBrickAreaX(transform.position.x + 8);
        ListOfBrickArea.Clear();
        for (int i = 0; i < GroundEffectInfo.ListAbleToUse.Count; i++)
        {
            int x = GroundEffectInfo.ListAbleToUse[i] % 10;
            if (x >= minX && x <= maxX)
            {
                ListOfBrickArea.Add(GroundEffectInfo.ListAbleToUse[i]);
            }
        }
    }


    public void DoUpdate()
    {
        if (ListOfMonster.Count == 0)
        {
            return;
        }
        if (!IsWorking)
        {
            return;
        }

        if (OnDestroyCount == 0)
        {
            for (int i = 0; i < ListOfMonster.Count; i++)
            {
                // Any monster whose brick timer fires drops a brick in the tower's areas.
                if (ListOfMonster[i].BrickUpdate(i))
                {
                    ListOfMonster[i].CreateBrick(ListOfBrickArea);
                }
            }
            // When no brick is on the ground, the bottom monster adds one.
            if (Ground.BrickCountOnGround == 0)
            {
                ListOfMonster[0].CreateBrick(ListOfBrickArea);
            }
        }


        // Freezing stops monster updates but not the brick spawning above.
        if (IsInIceState)
        {
            return;
        }
        for (int i = 0; i < ListOfMonster.Count; i++)
        {
            ListOfMonster[i].DoUpdate(OnDestroyCount == 0);
        }
    }

    public void AddMonster(Monster m)
    {
        // Example: first monster of height 1.5 gives y = base+1.2+0.75+0.08-0.6 = base+1.43, and
        // StackHeight then becomes 2.78.
        m.transform.position = new Vector3(transform.position.x,
            transform.position.y + StackHeight + m.Height * 0.5f + Dis -0.6f,
            transform.position.z);

        ListOfMonster.Add(m);

        if (ListOfMonster.Count==1)
        {
            // Only the bottom monster has its brick wait reset, using its own BrickTimeWait.
            m.SetBrickTimeWait(m.BrickTimeWait);
        }

        m.transform.SetParent(MonsterHolder.transform);

        // The next monster sits on top of this one plus the gap.
        StackHeight += m.Height + Dis;
    }



    public void SetRole(RoleSystem RoleSys)
    {
        for (int i = 0; i < ListOfMonster.Count; i++)
        {
            ListOfMonster[i].SetRole(RoleSys);
        }
    }

    public void RemoveDieMonster(int Index)
    {
        // Raised before the drop animations and lowered by the Wait below once they should have
        // finished.
        OnDestroyCount++;

        float cutHeight = ListOfMonster[Index].Height + Dis;

        ListOfMonster.RemoveAt(Index);

        // Monsters above the removed one move down one index, so each Index still equals its list
        // position.
        for (int i = Index; i < ListOfMonster.Count; i++)
        {
            ListOfMonster[i].Index--;
        }

        Vector3 dis = new Vector3(0, -cutHeight, 0);

        for (int i = Index; i < ListOfMonster.Count; i++)
        {
            Tween tween = new Tween();
            GameObject objTemp = ListOfMonster[i].gameObject;
            // Each monster above drops by the removed height plus Dis over 0.5 s, starting 0.05 s
            // after the one below it.
            tween.SetPlanTime((i - Index) * 0.05f)
                .SetCallBack(() =>
                {
                    Tween.MoveObject2(objTemp, dis, 0.5f);
                })
                .Do();

        }

        // Example: with 3 monsters left after removing index 1, the drops start at 0 and 0.05 s
        // and end by 0.55 s. The count is released at 3 × 0.055 + 0.5 = 0.665 s.
        Tween.Wait(ListOfMonster.Count * 0.055f + 0.5f, () =>
        {
            --OnDestroyCount;
        });

        if (ListOfMonster.Count == 0)
        {
            // An empty stack cannot stay frozen.
            IsInIceState = false;
            if (NowMonsterList == MonsterData.Count)//没下一波
            {
                GameControl.Instance.ground.DoTourDestroy();
                Effect.SetActive(false);
            }
            else
            {
                // For the next wave, wait 0.8 s, spin the tower bottom a full turn in 0.5 s, then
                // bring the wave out.
                Tween.Wait(0.8f, () =>
                {
                    Tween.RotateObject(TourBottom, new Vector3(0, 360, 0), 0.5f, () =>
                    {
                        ComeOut();
                    });
                });
            }
        }
    }

    public void IceWork()
    {
        // The flag stops monster updates at once. The cubes appear only after 0.25 s, 0.05 s apart
        // per monster.
        IsInIceState = true;
        Tween.Wait(0.25f, () =>
        {
            for (int i = 0; i < ListOfMonster.Count; i++)
            {
                Tween tween = new Tween();
                int index = i;
                tween.SetPlanTime(0.05f * i)
                    .SetCallBack(() =>
                    {
                        // Monsters can die between scheduling and firing, which shrinks the list,
                        // so indices past the end are skipped.
                        if (index >= ListOfMonster.Count)
                        {
                            return;
                        }
                        if (null == ListOfMonster[index].transform)
                        {
                            return;
                        }
                        GameObject iceCube = Instantiate(CubeIce);
                        iceCube.SetActive(true);
                        iceCube.name = "ice";
                        iceCube.transform.SetParent(ListOfMonster[index].transform);
                        iceCube.transform.localPosition = Vector3.zero;
                        iceCube.transform.localRotation = new Quaternion();
                        // Cube height follows the monster's Height relative to 1.5: Height 3 gives
                        // y scale 3 / 1.5 × 1.05 = 2.1.
                        iceCube.transform.localScale = new Vector3(1.05f, ListOfMonster[index].Height / 1.5f * 1.05f, 1.05f);
                    }).Do();
            }

        });
    }

    public void IceFree()
    {
        if (IsInIceState)
        {
            IsInIceState = false;
        }
        else
        {
            return;
        }

        for (int i = 0; i < ListOfMonster.Count; i++)
        {
            // A monster that came out or moved down after the cubes were laid has none.
            Transform ice = ListOfMonster[i].transform.FindChild("ice");
            if (ice != null)
            {
                Destroy(ice.gameObject);
            }
        }
    }

    public void ComeOut(Tween.CallBack call = null)
    {
        // StackHeight is reset so the new wave stacks from the base.
        StackHeight = 1.2f;

        Active();

        // Monster i appears at 0.2 s × i with the brick sound. Over 0.25 s its height grows from 0
        // to full while its width bulges.
        for (int i = 0; i < ListOfMonster.Count; i++)
        {
            Tween tween = new Tween();
            int index = i;
            tween.SetPlanTime(0.2f * i)
                .SetCallBack(() =>
                {
					MusicManager.GetManager().Play(StrMusicKey);
                    ListOfMonster[index].gameObject.SetActive(true);
                    ListOfMonster[index].ComeOut();

                    Tween tween2 = new Tween();
                    // Size is read when the monster appears, and the tween scales from that stored
                    // size.
                    Vector3 Size=ListOfMonster[index].transform.localScale;
                    tween2.SetPlanTime(0.25f)
                    .SetMiniUpdate((float t) =>
                    {
                        float bulge = 1 + Tween.GetSinValue(t) * 0.5f;
                        ListOfMonster[index].transform.localScale = new Vector3(Size.x*bulge, Size.y * t, Size.z * bulge);

                    }).Do();
                }).Do();
        }

        Tween tween3 = new Tween();
        // Example with 4 monsters: the last starts at 0.6 s and finishes growing at 0.85 s.
        // IsWorking turns on at 4 × 0.25 + 0.5 = 1.5 s, and then call runs if one was given.
        tween3.SetPlanTime(ListOfMonster.Count * 0.25f + 0.5f)
            .SetCallBack(() =>
             {
                 IsWorking = true;
                 if (call != null)
                 {
                     call();
                 }
             }).Do();
    }

    public void HideTour()
    {
        // Only deactivates the monsters; IsWorking and the list stay as they are.
        for (int i = 0; i < ListOfMonster.Count; i++)
        {
            ListOfMonster[i].gameObject.SetActive(false);
        }
    }
}

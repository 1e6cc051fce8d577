/*
 * Singleton that builds the monster and brick prefabs and hands out copies. InitData instantiates
 * both holders. For each static monster entry, it pairs the child named by its StaticID with the
 * brick of the same name, scales both and stores the monster by StaticID. GetMonster clones the
 * stored template for an id, so InitData must run first. Each InitData also refills the shared
 * brick break offsets.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterManager
{
    GameObject ObjMonstersHolder;
    GameObject ObjBricksHolder;
    Dictionary<int, Monster> StaticMonsterDictionary = new Dictionary<int, Monster>();    
    private MonsterManager() { }
    private static readonly MonsterManager gMonsterManager = new MonsterManager();
    public static MonsterManager GetCtrl()
    {
        return gMonsterManager;
    }
    public static Vector3[] BrickBreakPosition = new Vector3[9];
    private void InitBrickBreakPosition()
    {
        {
            float x, z;
            for (int i = 0; i < 9; i++)
            {
                // Lays out a 3×3 grid with 0.2 spacing centred on zero. For example, i=5 gives x =
                // 2·0.2−0.2 = 0.2 and z = 1·0.2−0.2 = 0.
                x = i % 3 * 0.2f - 0.2f;
                z = i / 3 * 0.2f - 0.2f;
                BrickBreakPosition[i] = new Vector3(x, 0, z);
            }

        }
    }
    public void InitData()
    {
        InitBrickBreakPosition();
        // Cleared so that a second InitData does not hit duplicate keys in Dictionary.Add, which
        // would throw.
        StaticMonsterDictionary.Clear();
        Object resObj = Resources.Load("Prefab/Monster");
        ObjMonstersHolder = Object.Instantiate(resObj) as GameObject;
        ObjMonstersHolder.name = "MonstersHolder";

        resObj = Resources.Load("Prefab/Bricks");
        ObjBricksHolder = Object.Instantiate(resObj) as GameObject;
        ObjBricksHolder.name = "BricksHolder";

        List<Info> monsterInfos = DataManager.GetCtrl().StaticMonster;
        for (int i = 0; i < monsterInfos.Count; i++)
        {
            InfoMonster im = monsterInfos[i] as InfoMonster;
            GameObject obj = ObjMonstersHolder.transform.FindChild(im.StaticID.ToString()).gameObject;
            Monster m = obj.GetComponent<Monster>();

            m.brick = ObjBricksHolder.transform.FindChild(im.StaticID.ToString()).gameObject.GetComponent<Brick>();
            m.brick.InitBreakCubes();
            m.brick.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
            
            m.InitByInfo(im);
            StaticMonsterDictionary.Add(m.StaticID, m);
            m.transform.localScale *= 1.5f;
            // The first seven entries, in data order, get a height of 1.5 and the rest get 0.5.
            if (i < 7)
            {
                m.Height = 1.5f;
            }
            else
            {
                m.Height = 0.5f;
            }
        }
    }
    private void InitBricks()
    {
               
    }
    public Monster GetMonster(int StaticID)
    {
        // An id that InitData did not load throws KeyNotFoundException here.
        Monster m = Object.Instantiate<Monster>(StaticMonsterDictionary[StaticID]);
        m.SetTimeCount();
        return m;
    }
}

/*
 * Base for a tower's monster. Tour ticks DoUpdate, which fires Shot every TimeWait seconds at the
 * role RoleSystem picks and turns to face it, and BrickUpdate, which tells the caller when to
 * spawn a brick. Touching a spawned brick calls BeenHurt, which lowers Life and updates the linked
 * UITarget; at zero, Die bursts the monster into coloured cubes, removes it from its Tour and
 * destroys it. Subclasses override Shot, ComeOut and CreateBrick.
 */
using UnityEngine;
using System.Collections.Generic;

public class Monster : MonoBehaviour {
    const string cubePath = "Prefab/CubeBase";
    const int BreakCubeCount = 12;
    RoleSystem roles;
    List<Bullet> mListOfBullet = new List<Bullet>();
    public int StaticID;
    public int BulletID;
    public float TimeWait;
    float TimeCountForBullet;
    float TimeCountForBrick;
    public int Life;
    int LifeAll;
    protected Role RoleLookAt;
    public float Height;

    public Brick brick;
    public float BrickTimeWait;
    public Tour MonsterInTour;
    public GameObject BreakObj;
    
    public void DoUpdate(bool IsWorking) {
        // A dead monster (Life 0) neither shoots nor turns.
        if (Life == 0) {
            return;
        }
        if (IsWorking)
        {
            TimeCountForBullet += Time.deltaTime;
            if (TimeCountForBullet > TimeWait)
            {
                RoleLookAt = roles.GetShotRole(this);
                Shot(RoleLookAt);
                // Subtracting rather than zeroing keeps the overshoot, so the average interval
                // stays TimeWait.
                TimeCountForBullet = TimeCountForBullet - TimeWait;
            }
        }
        LookAtRole();
    }
    UITarget ui;
    /// <summary>
    /// Takes the current Life as the full life, so call it after InitByInfo.
    /// </summary>
    public void SetUI(UITarget ui, Monster m) {
        if (null != ui)
        {
            this.ui = ui;
            LifeAll = this.Life;
             ui.WakeUP(LifeAll);
            ui.Monster = m;
        }
    }
    public bool BrickUpdate(int index)
    {
            TimeCountForBrick += Time.deltaTime;
            // The threshold grows with index: with BrickTimeWait 2, index 0 spawns every 2 s and
            // index 1 every 6 s.
            if (TimeCountForBrick > BrickTimeWait * (index*2+1) )
            {
                TimeCountForBrick = TimeCountForBrick - BrickTimeWait * (1+index*2);
                return true;
            }
        return false;
    }
    public void SetTimeCount() {
        // Random start phase, so monsters with the same TimeWait do not all fire together.
        TimeCountForBullet = Random.Range(0, TimeWait);
    }
    public int Index { get;   set; }
    protected virtual void LookAtRole() {
        if (null == RoleLookAt) {
            return;
        }
        // Uses the monster's own height, so it turns only about the vertical axis.
        transform.LookAt(new Vector3(RoleLookAt.transform.position.x, this.transform.position.y, RoleLookAt.transform.position.z));
    }
    public void SetTimeWait(float TimeWait)
    {
        this.TimeWait = TimeWait;
    }

    protected virtual void Shot(Role role) {

    }




    /// <summary>
    /// Drains Life to zero one point at a time, updating ui at each step, then calls Die; the loop
    /// body runs at least once.
    /// </summary>
    public virtual   void BeenDestroyed()
    {
        do {
            this.Life--;
            ui.SetLife(Life, LifeAll);
        } while (Life > 0);
        Die();
    }
    public virtual void BeenHurt() {
        Life--;
        // Hits after death only push Life further below zero and return.
        if (Life < 0)
        {
            return;
        }
        if (null != ui)
        {
            // Captures the value now, so the UI shows this hit's life even if more hits land
            // before the callback runs.
            int nowLife = Life;
            ui.BeenHurt(() =>
            {
                ui.SetLife(nowLife, LifeAll);
            });
        }
        Vector3 Size = Vector3.one * 1.5f;
        if (Life == 0)
        {
            Die();
        }
        else
        {

            Tween tween = new Tween();
            // Pulses x and z on top of a 1.5 base scale for 0.5 s.
            tween.SetPlanTime(0.5f).SetMiniUpdate((x) =>
            { transform.localScale = Size + new Vector3(Tween.GetSinValue(x), 0, Tween.GetSinValue(x)); }).Do();
        }
    }
    /// <summary>
    /// Samples BreakCubeCount random pixels from the child "Cube"'s texture, so the debris takes
    /// the monster's colours; the texture must be a Texture2D that GetPixel can read.
    /// </summary>
    Color[] GetColor() {
        Texture Tex = transform.FindChild("Cube").GetComponent<MeshRenderer>().material.mainTexture;
        var Txtex2D = (Texture2D)Tex;
        int wid=  Tex.width ;
        int hei = Tex.height;
        Color[] result = new Color[BreakCubeCount];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = Txtex2D.GetPixel(Random.Range(0, wid), Random.Range(0,hei));
        }
        return result;
    }

    public virtual void Die()
    {
        // Twelve pieces at 30° steps; each moves out to radius 2 and down 1 while shrinking to
        // nothing over 0.9 s, then goes back to the EffectManager.
        float angleStep = Mathf.PI * 2 / BreakCubeCount;
        Effect[] objs = new Effect[BreakCubeCount];
        Color[] colors = GetColor();
        Vector3 size = new Vector3(1, 1, 1) * Height * 0.5f;
        Vector3 middle = transform.position;
        for (int i = 0; i < BreakCubeCount; i++)
        {
              objs[i] = EffectManager.GetCtrl().GetEffect(cubePath);
            objs[i].EffectObject.GetComponent<MeshRenderer>().material.color = colors[i];
            objs[i].Size = size;
            objs[i].SetActive(true);
            objs[i].Position = middle;
        }
        Tween t = new Tween();
        // Hidden at once while the debris animates; the object itself is destroyed in the
        // callback.
        gameObject.SetActive(false);
        t.SetPlanTime(0.9f).SetMiniUpdate((x) => {
            for (int i = 0; i < BreakCubeCount; i++)
            {
                objs[i].Size = size * (1-x); 
                objs[i].Position = middle + new Vector3(Mathf.Sin(angleStep * i)*x*2, -x, Mathf.Cos(angleStep * i)*x*2);
            }
        }).SetCallBack(()=> {
            for (int i = 0; i < BreakCubeCount; i++)
            {
                objs[i].Free();
            }
            Destroy(gameObject);
        }).Do();
        // Runs straight away, before the debris animation ends.
        MonsterInTour.RemoveDieMonster(this.Index);
    }
    public virtual void ClearBulletOnAir() {
    }
    public virtual void ComeOut() {
    }
    public void SetRole(RoleSystem RoleSys)
    {
        roles = RoleSys;
        RoleLookAt = roles.GetShotRole(this);
    }

    public virtual void CreateBrick(List<int> BricksAreas) {

        // Picks one area at random, so the list must not be empty.
        int index = BricksAreas[ Random.Range(0, BricksAreas.Count)];
        CreateOneBrick(MonsterInTour.GroundEffectInfo.GetBrickPosition(index));
    }
    void CreateOneBrick(Vector3 position) {
        Brick brick = Instantiate(this.brick);
        brick.gameObject.SetActive(true);
        brick.transform.SetParent(GameControl.Instance.ground.ObjectHolder.transform);
        brick.SetLifeTime(BrickTimeWait);

        // Touching this brick damages the monster that made it.
        brick.SetOnTouch(this.BeenHurt);
        brick.transform.position = position ;
        Vector3 Size = brick.transform.localScale;
        Tween t = new Tween();
        MusicManager.GetManager().Play("brick_out", brick.transform.position);
        t.SetPlanTime(0.5f).SetMiniUpdate((x) =>
        {
            // Grows from zero, with the prefab's scale as the base, over 0.5 s.
            brick.transform.localScale = Size * (Tween.GetSinValue(x) * 0.5f + x);
        }).SetCallBack(()=> {
            brick.gameObject.AddComponent<GroundObjectTag>();
        }).Do();

        Ground.BrickCountOnGround++;
    }
    /// <summary>
    /// The bullet removes itself from mListOfBullet through DoOnDelete, so it drops out of the list
    /// when deleted.
    /// </summary>
    public Bullet CreateBullet() {
        Bullet b = BulletManager.GetCtrl().GetBullet(BulletID);
        b.DoOnDelete = () => {
            mListOfBullet.Remove(b);
        };
        mListOfBullet.Add(b);
        return b;
    }
    public void InitByInfo(InfoMonster im) {
        StaticID  = im.StaticID;
        TimeWait = im.BulletWait;
        BrickTimeWait = im.BrickWait;
        BulletID = im.BulletType;
        Life = im.Life;
    }

    /// <summary>
    /// Multiplies every pixel of the "Cube" child's texture by factor and uploads it. This edits
    /// the texture object in memory, so other renderers sharing that texture change too.
    /// </summary>
    public void ColorChange(float factor) {

        Texture Tex = transform.FindChild("Cube").GetComponent<MeshRenderer>().material.mainTexture;
        var Txtex2D = (Texture2D)Tex;
        int wid = Tex.width;
        int hei = Tex.height;
        Color[] Colors = Txtex2D.GetPixels(0, 0, wid, hei);
        for (int i = 0; i < Colors.Length; i++) {
            Colors[i] *= factor;
        }
        Txtex2D.SetPixels(0, 0, wid, hei, Colors);
        Txtex2D.Apply(false);
    }

    /// <summary>
    /// Sets the brick timer's current count, not BrickTimeWait.
    /// </summary>
    public void SetBrickTimeWait(float p) {
        TimeCountForBrick = p;
    }
}

/*
 * Keeps a growing list of instantiated copies of one prefab, plus a separate list of the positions
 * that are currently free. GetEffect takes the first free position, instantiating a new copy under
 * a holder object when none is free. FreeBack and FreeAll deactivate copies, reparent them under
 * the holder and add their positions back. Entries are never removed one by one, so positions stay
 * equal to list indices until Clear destroys all copies and the holder.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class EffectPool
{
    private GameObject EffectStatic;
    private List<Effect> mEffects;
    /// <summary>
    /// 可用的效果下标
    /// </summary>
    private List<int> EffectCouldWorkIndexs;
    private GameObject Holder;
    #region 构造函数["字符串路径"与"GameObject"]
    public EffectPool(string Path)
    {
        mEffects = new List<Effect>();
        EffectCouldWorkIndexs = new List<int>();
        // EffectStatic 是个Resource资源，扔到Resource文件下即可成为内置资源
        EffectStatic = Resources.Load(Path) as GameObject;
        Holder = new GameObject("EffectPoolByPath");
    }
    public EffectPool(GameObject Effect)
    {
        this.EffectStatic = Effect;
        mEffects = new List<Effect>();
        EffectCouldWorkIndexs = new List<int>();
        Holder = new GameObject("EffectPoolByGameobject");
    }
    #endregion
    #region 新增一个Effect元素
    private void AddOneMore()
    {
        GameObject Element = GameObject.Instantiate(EffectStatic);
        Effect AddEffect = new Effect(Element, this);
        // The index is the count before Add, so the third copy gets 2, which matches its position
        // in mEffects.
        AddEffect.IndexInPool = this.mEffects.Count;
        AddEffect.EffectObject.transform.SetParent(Holder.transform);
        mEffects.Add(AddEffect);
        EffectCouldWorkIndexs.Add(AddEffect.IndexInPool);
    }
    #endregion
    public Effect GetEffect()
    {
        if (EffectCouldWorkIndexs.Count == 0)
        {
            AddOneMore();
        }
        // Taking from the front means freed slots are reused in the order they were returned.
        int index = EffectCouldWorkIndexs[0];
        EffectCouldWorkIndexs.RemoveAt(0);
        return this.mEffects[index];
    }
    public void FreeBack(int Index)
    {
        mEffects[Index].EffectObject.transform.SetParent(Holder.transform);
        mEffects[Index].EffectObject.SetActive(false);
        EffectCouldWorkIndexs.Add(Index);
    }
    public void Clear()
    {
        for (int i = 0; i < mEffects.Count; i++)
        {
            mEffects[i].Clear();
        }
        mEffects.Clear();
        EffectCouldWorkIndexs.Clear();
        EffectStatic = null;
        GameObject.Destroy(Holder);
    }
    public void FreeAll()
    {
        // The free list is rebuilt from scratch, so each index 0 to Count-1 appears exactly once,
        // even if some effects were already free.
        EffectCouldWorkIndexs.Clear();
        for (int i = 0; i < mEffects.Count; i++)
        {
            mEffects[i].SetActive(false);
            mEffects[i].EffectObject.transform.SetParent(Holder.transform);
            EffectCouldWorkIndexs.Add(i);
        }
    }
}

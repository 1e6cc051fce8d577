/*
 * Keeps a single shared instance that maps string keys to EffectPool objects and hands out pooled
 * effects by key. A pool is made either from a supplied prefab through AddBaseEffect or lazily on
 * the first GetEffect for an unknown key, in which case the key is used as a Resources path. Clear
 * and ClearPool destroy pooled objects and drop pools, while FreeAll only returns every effect to
 * its pool.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class EffectManager
{
    private EffectManager()
    {
    }
    private static readonly EffectManager gEffectManager = new EffectManager();
    public static EffectManager GetCtrl()
    {
        return gEffectManager;
    }
    #region 缓存池集合
    private Dictionary<string, EffectPool> mEffectPools = new Dictionary<string, EffectPool>();
    //添加一个池子
    public void AddBaseEffect(string Path, GameObject Effect)
    {
        // If the key already exists, the new prefab is ignored and the existing pool is kept.
        if (!mEffectPools.ContainsKey(Path))
        {
            mEffectPools.Add(Path, new EffectPool(Effect));
        }
    }
    #endregion
    #region 获取并设定Effect原型
    public Effect GetEffect(string Path)
    {
        if (!mEffectPools.ContainsKey(Path))
        {
            mEffectPools.Add(Path, new EffectPool(Path));
        }
        Effect Effect = mEffectPools[Path].GetEffect();
        return Effect;
    }
    public Effect GetEffect(string Path,bool IsActive)
    {
        Effect Effect = GetEffect(Path);
        // Setting the state here overrides whatever state the pooled copy was left in.
        Effect.EffectObject.SetActive(IsActive);
        return Effect;
    }
    #endregion
    #region 清理池子
    public void Clear()
    {
        foreach (KeyValuePair<String, EffectPool> item in mEffectPools)
        {
            item.Value.Clear();
        }
        mEffectPools.Clear();
    }
    public void ClearPool(string path)
    {
        if (mEffectPools.ContainsKey(path))
        {
            mEffectPools[path].Clear();
            mEffectPools.Remove(path);
        }
    }
    #endregion 
    public void FreeAll()
    {
        foreach (KeyValuePair<String, EffectPool> item in mEffectPools)
        {
            item.Value.FreeAll();
        }
    }
}

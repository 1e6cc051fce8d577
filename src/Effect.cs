/*
 * Wraps one instantiated copy of a pooled prefab and forwards its transform properties and
 * activation straight to that GameObject. Free hands the slot back to the owning EffectPool so the
 * same object can be reused. Clear destroys the object outright. IndexInPool must equal the
 * object's position in the pool's list, which the pool sets when it creates the copy.
 */
using UnityEngine;

public class Effect
{
    private EffectPool InPool;
    public GameObject EffectObject;
    public int IndexInPool;
    public Effect(GameObject EffectObject, EffectPool InPool)
    {
        this.EffectObject = EffectObject;
        this.InPool = InPool;
    }
    /// <summary>
    /// The pool reparents the object under its holder and deactivates it; this Effect instance
    /// stays valid and can be handed out again.
    /// </summary>
    public void Free()
    {
        InPool.FreeBack(IndexInPool);
    }
    public void Clear()
    {
        // EffectPool.Clear calls this for every entry before emptying its own lists.
        Object.Destroy(EffectObject);
    }
    public void SetParent(Transform p)
    {
        EffectObject.transform.SetParent(p);
    }
    #region 每次对EffectObject的赋值进行封装
    public Vector3 Position
    {
        get
        {
            return EffectObject.transform.position;
        }
        set
        {
            EffectObject.transform.position = value;
        }
    }
    public Vector3 LocalPosition
    {
        get
        {
            return EffectObject.transform.localPosition;
        }
        set
        {
            EffectObject.transform.localPosition = value;
        }
    }
    public Vector3 Size
    {
        get
        {
            return EffectObject.transform.localScale;
        }
        set
        {
            EffectObject.transform.localScale = value;
        }
    }
    public Quaternion Rotation
    {
        get
        {
            return EffectObject.transform.rotation;
        }
        set
        {
            EffectObject.transform.rotation = value;
        }
    }
    public Quaternion LocalRotation
    {
        get
        {
            return EffectObject.transform.localRotation;
        }
        set
        {
            EffectObject.transform.localRotation = value;
        }
    }
    public void SetActive(bool p)
    {
        EffectObject.SetActive(p);
    }
    #endregion
}

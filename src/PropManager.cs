/*
 * Singleton that keeps one template Prop for each static prop entry. InitData instantiates the
 * prop prefab, finds each template as a child named by its StaticID, initialises it and indexes
 * it. GetProp then clones a template on request, so InitData must run before GetProp.
 */
using UnityEngine;

/// <summary>
/// 道具管理器
/// </summary>
public class PropManager
{
    #region 变量

    /// <summary>
    /// 所有道具对象的父物体
    /// </summary>
    private GameObject ObjPropsHolder;

    System.Collections.Generic.Dictionary<int, Prop> StaticPropDictionary = new System.Collections.Generic.Dictionary<int, Prop>();//静态数据字典,Key为道具的StaticID.

    #endregion

    #region 构造

    private PropManager() { }
    private static readonly PropManager gPropManager = new PropManager();
    /// <summary>
    /// 获取道具管理器
    /// </summary>
    /// <returns></returns>
    public static PropManager GetCtrl()
    {
        return gPropManager;
    }

    //初始化数据
    public void InitData()
    {
        StaticPropDictionary.Clear();
        Object propTemplate = Resources.Load("Prefab/Prop");
        ObjPropsHolder = GameObject.Instantiate(propTemplate) as GameObject;
        ObjPropsHolder.name = "PropsHolder";
        System.Collections.Generic.List<Info> propInfos;
        propInfos = DataManager.GetCtrl().StaticProp;
        
        for (int i = 0; i < propInfos.Count; i++)
        {
            InfoProp ip = (InfoProp)propInfos[i];
            // A missing child makes FindChild return null and this line throw; a record that is
            // not an InfoProp fails the cast above.
            GameObject propObject = ObjPropsHolder.transform.FindChild(ip.StaticID.ToString()).gameObject;
            Prop p = propObject.GetComponent<Prop>();
            p.InitByInfo(ip);
            // Dictionary.Add throws if two entries share a StaticID.
            StaticPropDictionary.Add(p.StaticID, p);
        }
        
    }

    /// <summary>
    /// 获取一个道具
    /// </summary>
    /// <param name="StaticID"></param>
    /// <returns></returns>
    public Prop GetProp(int StaticID)
    {
        // An unknown StaticID throws KeyNotFoundException; each call returns a new copy and leaves
        // the template as it is.
        return GameObject.Instantiate(StaticPropDictionary[StaticID]);
        
    }
    #endregion
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 道具效果类，为所有道具效果类型的基类
/// </summary>
public abstract class PropEffect : MonoBehaviour
{
    /// <summary>
    /// Animation clip names each effect's PropObj must carry: the begin, looping and end clips
    /// looked up by Open, Work and Close.
    /// </summary>
    protected const string StrBegin = "start";
    protected const string StrIng = "ing";
    protected const string StrEnd = "end";

    /// <summary>
    /// 道具效果的样子
    /// </summary>
    public GameObject PropObj;

    protected Role roleAbout;//道具所影响的角色
    /// <summary>
    /// Set by the spawner so Free hands the pooled effect object back; left null, Free does
    /// nothing.
    /// </summary>
    private Tween.CallBack DoFreeCall;//自己结束时进行的回掉函数

    /// <summary>
    /// 打开道具状态
    /// </summary>
    public abstract void Open();

    /// <summary>
    /// 关闭
    /// </summary>
    public abstract void Close();

    /// <summary>
    /// 进入工作
    /// </summary>
    public abstract void Work();

    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// 设置道具所影响的角色
    /// </summary>
    /// <param name="role">Role.</param>
    public void SetRoleAbout(Role role)
    {
        roleAbout=role;
    }
    /// <summary>
    /// 显示道具状态
    /// </summary>
    protected void Ready()
    {
        gameObject.SetActive(true);
        PropObj.SetActive(true);
        // roleAbout must be set through SetRoleAbout before Ready runs, or this line throws.
        roleAbout.AddToRoleObject(gameObject);
    }
    /// <summary>
    /// 结束道具状态
    /// </summary>
    protected void Free()
    {
        // Free runs only the callback; hiding objects stays with each subclass before it calls
        // Free.
        if(DoFreeCall!=null)
        {
            DoFreeCall();
        }
    }
    /// <summary>
    /// 设置回掉函数
    /// </summary>
    /// <param name="call">Call.</param>
    public void SetFreeCall(Tween.CallBack call)
    {
        DoFreeCall = call;
    }
}

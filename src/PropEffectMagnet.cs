/*
 * Pulls nearby ground items toward the role while the effect is active. Each frame, Update spins
 * the two visuals and scans every GroundObjectTag under the ground's ObjectHolder, giving close
 * items a pulling tween. Open attaches and shows the effect and starts a looping sound at half
 * volume. Close stops that sound, destroys its object and then calls Free.
 */
using UnityEngine;

/// <summary>
/// 磁铁效果类
/// </summary>
public class PropEffectMagnet : PropEffect
{
    public GameObject EffectA,EffectB;

    private AudioSource music;

    #region 系统方法

    /// <summary>
    /// 进行轨迹改变的方法
    /// </summary>
    private void DoEffectUpdate()
    {
        GroundObjectTag[] ObjectList = GameControl.Instance.ground.ObjectHolder.GetComponentsInChildren<GroundObjectTag>();
        for (int i = 0; i < ObjectList.Length; i++ )
        {
            float distance = Vector3.Distance(ObjectList[i].transform.position, roleAbout.transform.position);
            // Only items closer than 10 units to the role are pulled.
            if (distance < 10f)
            {
                DoObjMove(ObjectList[i].gameObject, distance);
            }
        }
    }

    void DoObjMove(GameObject obj, float distance)
    {
        // Removing the tag keeps the item out of later scans, so each item gets a single pulling
        // tween.
        Destroy(obj.GetComponent<GroundObjectTag>());
        Tween tween = new Tween();
        // The duration grows slowly with distance; an item 5 units away gets 5 / 10 + 10 = 10.5
        // seconds.
        tween.SetPlanTime(distance / 10 + 10f);
        tween.SetMiniUpdate(delegate(float value)
        {
            // Each step closes the fraction value of the remaining gap, so the item follows the role as
            // it moves.
            obj.transform.position += (roleAbout.transform.position - obj.transform.position) * value;

        })
        .Do();
    }

    public void Update()
    {
        EffectA.transform.Rotate(Vector3.up, 2f);
        EffectB.transform.Rotate(Vector3.up, 4f);
        DoEffectUpdate();
    }
    #endregion


    #region 方法


    /// <summary>
    /// 载入道具
    /// </summary>
    public override void Open()
    {
        Ready();
        Tween.ShowPanel(PropObj, .5f, null);
        
        music = MusicManager.GetManager().PlayLoop("prop/manget");
        music.volume = .5f;
    }

    //进入工作状态
    public override void Work()
    {

    }

    //关闭效果
    public override void Close()
    {
        music.Stop();
        Destroy(music.gameObject);
        Free();
    }
    #endregion
}

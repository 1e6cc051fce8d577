/*
 * When a trigger is entered, disables the Bullet's object unless its name is "mini" or its
 * StaticID is 0. Before disabling it, the code renames the Bullet "mini" and calls
 * CollisionAccident.
 */
using UnityEngine;


public class GroundCollider : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 当武器碰撞地面时触发此函数
    /// </summary>
    /// <param name="other"></param>
    public void OnTriggerEnter(Collider other)
    {
        var bullet = other.gameObject.GetComponent<Bullet>();
        if(other.name=="mini")
        {
            return;
        }
        if (null != bullet)
        {
             if(bullet.StaticID==0)
            {
                return;
            }
                
            // The new name makes any later trigger on this object return early at the name check.
            bullet.name = "mini";
            bullet.CollisionAccident();
            bullet.gameObject.SetActive(false);
        }
    }
}

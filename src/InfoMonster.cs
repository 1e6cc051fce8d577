/*
 * Monster record filled from JSON; Monster.InitByInfo copies its values onto a Monster.
 */
using UnityEngine;
using LitJson;

public class InfoMonster : Info {
    public int StaticID,BulletType,Life;

     
    public float BulletWait;
    public float BrickWait;

    public override void InitByJson(JsonData jd)
    {
        StaticID = GetInt(jd, "static_id");
        BulletType = GetInt(jd, "bullet_type");
        Life = GetInt(jd, "life");
        // "time_wait" becomes BulletWait, the interval between shots, while "brick_wait" sets the
        // brick interval.
        BulletWait = GetFloat(jd, "time_wait");
        BrickWait = GetFloat(jd, "brick_wait");
    }


}

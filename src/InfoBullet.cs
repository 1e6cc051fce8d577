/*
 * Bullet record filled from the "static_id" and "speed" keys.
 */
using UnityEngine;
using LitJson;

public class InfoBullet : Info {
    public int StaticID;
    public float Speed;

    public override void InitByJson(JsonData jd)
    {
        StaticID = GetInt( jd,  "static_id");
        Speed= GetFloat(jd, "speed" );
    }
}

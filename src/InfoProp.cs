/*
 * Prop record filled from the "static_id" and "time" keys.
 */
using UnityEngine;
using LitJson;

public class InfoProp : Info {
    public int StaticID;
    public float Time;

    public override void InitByJson(JsonData jd)
    {
        StaticID = GetInt(jd, "static_id");
        Time = GetFloat(jd, "time");
    }

}

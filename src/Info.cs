/*
 * Base for data records filled from JSON or XML. GetInt and GetFloat read a key's value as text
 * and parse it, so a missing key or a non-numeric value throws.
 */
using UnityEngine;
using LitJson;
using System.Xml;

public class Info  {
    public virtual void InitByXml(XmlNode InfoXml) { }
    public virtual void InitByJson(JsonData jd) { }
    public int GetInt(JsonData jd, string key) {
        return int.Parse(jd.Dictionary[key].ToString());
    }
    public float GetFloat(JsonData jd, string key)
    {
        return float.Parse(jd.Dictionary[key].ToString());
    }
}

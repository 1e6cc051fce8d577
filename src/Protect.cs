/*
 * Flashes the shield when a bullet enters its trigger. The bullet is passed to Bomb with the
 * stored role and then hidden. Update then fades the shield material's tint from ColorBegin to
 * transparent over about a second before hiding the shield object.
 */
using UnityEngine;

/// <summary>
/// 保护罩效果
/// </summary>
public class Protect : MonoBehaviour
{
    private const string OtherName = "mini";
    private const string strColor = "_TintColor";

    private Role role;
    Color ColorBegin = new Color(32f / 255, 37f / 255, 13f / 255, 85f / 255);
    Color ColorEnd = new Color(32f / 255, 37f / 255, 13f / 255, 0 / 255);
    float TimeCount = -1;

    private GameObject Obj;
    private Material material;
    bool IsWorking;

    public void OnTriggerEnter(Collider other)
    {
        Bullet bullet = other.gameObject.GetComponent<Bullet>();
        // Handled bullets are renamed to this value, so a later trigger event with them is
        // ignored.
        if(other.name==OtherName)
        {
            return;
        }
        if (null != bullet)
        {
            MusicManager.GetManager().Play("defense");
            Open();
            other.name = OtherName;
            bullet.Bomb(role, false);
            other.gameObject.SetActive(false);
        }
    }

    public void SetMaterial(GameObject obj)
    {
        Obj = obj;
        material = obj.GetComponent<MeshRenderer>().material;
    }

    void Open()
    {
        // Each hit restarts the fade from the full tint.
        TimeCount = 1f;
        Obj.SetActive(true);
        IsWorking=true;
    }

    void Update()
    {
        if(!IsWorking)
        {
            return ;
        }
        // TimeCount starts at 1, which gives the full ColorBegin; Color.Lerp clamps it, and 0.5
        // gives an alpha of 42.5/255.
        material.SetColor (strColor,Color.Lerp(ColorEnd, ColorBegin, TimeCount));
        TimeCount -= Time.deltaTime;
        
        if (TimeCount < 0)
        {
            Obj.SetActive(false);
            IsWorking = false;
        }
    }

    public void SetRole(Role roleAbout)
    {
        role = roleAbout;
    }
}

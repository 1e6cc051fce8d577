/*
 * Drives a square ground zone. DoAreaComeOut slides the object onto a ground cell while growing it
 * from SizeBase to Size, then fixes a square border around where it stopped. A self-rescheduling
 * pulse spawns a pooled copy of EffectImg every 0.5 s until HideArea stops it and fades the image.
 * IsIn reports whether a role on the same Height stands inside the square. Subclasses choose the
 * pooled effect by key through SetImg and GetImg, and SetImg must register it before the first
 * pulse asks for it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Area : MonoBehaviour
{

    /// <summary>
    /// Copied from the cell in DoAreaComeOut, and IsIn rejects any role whose Height differs.
    /// </summary>
    public int Height;
    /// <summary>
    /// Square edges are fixed when the come-out tween ends, CheckBorder on each side of the final
    /// position: a centre x of 10 gives BorderLeft 7.9 and BorderRight 12.1.
    /// </summary>
    float BorderLeft ;
    float BorderRight;
    float BorderBottom;
    float BorderTop;

    bool IsComeOutFinish;

    public Image EffectImg;

    protected Color ImgEffectColor;

    public void DoAreaComeOut(GroundEffect.Info cell)
    {


        IsComeOutFinish = false;
        SetImg();
        Alfa = 1.0F;
        ImgEffectColor = new Color(EffectImg.color.r, EffectImg.color.g, EffectImg.color.b, 1.0f);
        EffectImg.color = ImgEffectColor;

        Height = cell.Height;

        // Both ends sit at half the cell height plus an offset, so the area drops by 0.1 while
        // sliding: Height 2 goes from y 1.6 to 1.5.
        Vector3 From = new Vector3(transform.position.x, (Height * 0.5F + 0.6f), transform.position.z);

        Vector3 To = new Vector3(cell.Cube.transform.position.x, (Height * 0.5F + 0.5f), cell.Cube.transform.position.z);

        Tween MyTween = new Tween();

        float tempTime = 0.7F;

        float SinValue;
        MyTween.SetPlanTime(tempTime).SetMiniUpdate((t) =>
        {
            SinValue = Tween.GetSinValue(t * 0.5f);
            transform.position = Vector3.Lerp(From, To, SinValue);
            transform.localScale = Vector3.Lerp(SizeBase, Size, SinValue);
        }).SetCallBack(() =>
        {
            // The border comes from the final position and is never recomputed, so moving the
            // object later does not move the square.
            BorderLeft = transform.position.x - CheckBorder;
            BorderRight = transform.position.x + CheckBorder;
            BorderBottom = transform.position.z - CheckBorder;
            BorderTop = transform.position.z + CheckBorder;

            IsComeOutFinish = true;
        }).Do();

        OpenEffect();
    }

    protected virtual void SetImg()
    {
    }

    protected virtual Effect GetImg()
    {
        return null;
    }

    float SizeChangeAt;
    public static Vector3 Size = new Vector3(3.2f, 0.1f, 3.2f);
    public static Vector3 SizeBase = new Vector3(0.5F, 0.1f, 0.5f);
    private static float CheckBorder = 2.1f;

    /// <summary>
    /// Shared fade factor: HideArea drives it from 1 to 0, and each running pulse multiplies its
    /// own alpha by it, so pulses already on screen fade out as well.
    /// </summary>
    public float Alfa = 1;

    bool IsEffectPlaying;

    public void HideArea(Tween.CallBack call)
    {
        // Stops the next scheduled PlayEffect from spawning, while pulses already running finish
        // on their own.
        IsEffectPlaying = false;

        Tween mytween = new Tween();
        mytween.SetPlanTime(0.5f).SetMiniUpdate((t) =>
        {
            Alfa = 1-t;
            EffectImg.color = new Color(ImgEffectColor.r,ImgEffectColor.g, ImgEffectColor.b, Alfa);
        }).SetCallBack(call).Do();
    }

    public void OpenEffect()
    {
        IsEffectPlaying = true;
        PlayEffect();
    }

    void PlayEffect()
    {
        if (!IsEffectPlaying)
        {
            return;
        }
        Tween MyTween = new Tween();

        Effect effect =GetImg();
        effect.EffectObject.SetActive(true);
        Image img = effect.EffectObject.GetComponent<Image>();
        img.transform.SetParent(EffectImg.transform.parent);
        img.transform.localPosition = EffectImg.transform.localPosition;
        img.transform.localRotation = EffectImg.transform.localRotation;
        img.transform.localScale = EffectImg.transform.localScale;

        Color BaseColor = ImgEffectColor;
        SizeChangeAt=0;
        // Each pulse lives 2.5 s and a new one starts every 0.5 s, so several overlap, each fading
        // by (1 - t) times Alfa.
        MyTween.SetPlanTime(2.5f).SetMiniUpdate((t) =>
        {
            float SinValue = Tween.GetSinValue(t * 0.5F);
            SizeChangeAt = SinValue;
            img.rectTransform.sizeDelta = Vector2.one * SinValue;
            img.color = new Color(BaseColor.r, BaseColor.g, BaseColor.b, Alfa*(1 - t)) ;
        }).SetCallBack(() => { effect.Free(); }).Do();

        Tween.Wait(0.5F, PlayEffect);
    }
    public bool IsIn(Role role)
    {
        if (role.Height != Height)
        {
            return false;
        }

        // While the area is coming out, the half-width is CheckBorder times the pulse progress: at
        // progress 0.5 a role must be within 1.05 of the centre on both x and z.
        if (!IsComeOutFinish)
        {
            float size = CheckBorder * SizeChangeAt;
            if (transform.position.x - size < role.transform.position.x)
            {
                if (transform.position.x + size > role.transform.position.x)
                {
                    if (transform.position.z - size < role.transform.position.z)
                    {
                        if (transform.position.z + size > role.transform.position.z)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        else
        {
            if (BorderLeft < role.transform.position.x)
            {
                if (BorderRight > role.transform.position.x)
                {
                    if (BorderBottom < role.transform.position.z)
                    {
                        if (BorderTop > role.transform.position.z)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }
}

public class AreaFlame : Area
{

    /// <summary>
    /// Registers this area's EffectImg object as the pooled base under the key that GetImg later
    /// requests.
    /// </summary>
    protected override void SetImg()
    {
        EffectManager.GetCtrl().AddBaseEffect("AreaFlame", EffectImg.gameObject);

    }

    protected override Effect GetImg()
    {
        return EffectManager.GetCtrl().GetEffect("AreaFlame");
    }
}

public class AreaIce : Area
{

    protected override void SetImg()
    {
        EffectManager.GetCtrl().AddBaseEffect("AreaIce", EffectImg.gameObject);
    }

    protected override Effect GetImg()
    {
        return EffectManager.GetCtrl().GetEffect("AreaIce");
    }
}

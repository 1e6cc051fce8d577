/*
 * Cross-fades full-screen background images between levels and tints a building image.
 * BackgroundImages is indexed by level minus one, so level 1 uses the first entry and level 0 is
 * out of range. MoveToLevel fades BackNext in and BackNow out over the same time while
 * BuildingChangeColor shifts the building to a new random tint. Show and Hide fade the building's
 * alpha in from zero or out to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameBackGround : MonoBehaviour
{
    public Image BackNow;

    public Image BackNext;

    public Image Buliding;

    public Image[] BackgroundImages;

    private Color colorFull = new Color(1, 1, 1, 1);
    private Color colorEmpty = new Color(1, 1, 1, 0);
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitNowLevel(int level)
    {
        this.BackNow.sprite = BackgroundImages[level - 1].sprite;
        this.BackNow.color = colorFull;
    }

    public void MoveToLevel(int bigLevel, float time)
    {
        this.BackNext.sprite = BackgroundImages[bigLevel - 1].sprite;
        this.BackNext.color = colorEmpty;
        // Both layers are activated and reset to start values, so a fade works even if one was
        // left hidden.
        this.BackNext.gameObject.SetActive(true);
        this.BackNow.color = colorFull;
        this.BackNow.gameObject.SetActive(true);

        BuildingChangeColor(time);

        Tween tween = new Tween();
        tween
            .SetPlanTime(time)
            .SetMiniUpdate((float t) =>
            {
                this.BackNext.color = Color.Lerp(colorEmpty, colorFull, t);
                this.BackNow.color = Color.Lerp(colorFull, colorEmpty, t);
            })
            .SetCallBack(()=>
            {
                // BackNow takes the new sprite but is deactivated, leaving BackNext as the visible
                // layer. InitNowLevel or the next MoveToLevel reactivates BackNow.
                this.BackNow.sprite = BackgroundImages[bigLevel - 1].sprite;
                this.BackNow.gameObject.SetActive(false);
            })
            .Do();
    }

    public void BuildingChangeColor(float time)
    {
        // The target is a random color at alpha 0.6.
        Color next = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), .6f);
        Color now = Buliding.color;
        Tween tween = new Tween();
        tween
        .SetPlanTime(time)
        .SetMiniUpdate((float t) =>
        {
            Buliding.color = Color.Lerp(now, next, t);
        })
        .SetCallBack(()=>
        {
            // Assigning the exact target makes the end color independent of the last t value.
            Buliding.color = next;
        })
        .Do();
    }

    public void ShowBackgroundBuilding(float time)
    {
        Color next = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), .6f);
        // The start color is an unrelated random tint at alpha 0, so the building appears from
        // transparent while its hue shifts.
        Color now = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 0f);
        Buliding.color = now;
        Buliding.gameObject.SetActive(true);
        Tween tween = new Tween();
        tween
        .SetPlanTime(time)
        .SetMiniUpdate((float t) =>
        {
            Buliding.color = Color.Lerp(now, next, t);
        })
        .SetCallBack(() =>
        {
            Buliding.color = next;
        })
        .Do();
    }

    public void HideBackGroundBuilding(float time)
    {
        // Only alpha goes to zero and the RGB is kept; the object is activated first so the fade
        // is visible before the callback hides it.
        Color next = new Color(Buliding.color.r, Buliding.color.g, Buliding.color.b, 0f);
        Color now = Buliding.color;
        Buliding.gameObject.SetActive(true);
        Tween tween = new Tween();
        tween
        .SetPlanTime(time)
        .SetMiniUpdate((float t) =>
        {
            Buliding.color = Color.Lerp(now, next, t);
        })
        .SetCallBack(() =>
        {
            Buliding.gameObject.SetActive(false);
            Buliding.color = next;
        })
        .Do();
    }

    public void  MoveUp(float Time, Tween.CallBack call)
    {
    }

    public void MoveDown(float Time, Tween.CallBack call)
    {
    }


}

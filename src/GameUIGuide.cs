/*
 * Shows a tutorial hint panel that is built from a GuidePoint. Show fills in the text and image,
 * fades in the dark background and the border graphics, pauses the ground and the role system, and
 * saves the highest guide level reached. Hide fades the same graphics out, then runs the callback
 * stored by Show and deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIGuide : MonoBehaviour {

    public Text TextNoticeInfo;
    public Image ImgNotice;
    public Button ButtonEnd;
    private Tween.CallBack call;
    bool IsHiding;

    Color ColorBackGroundBegin = new Color(0,0,0,0.5f);
    Color ColorBackGroundEnd = new Color(0, 0, 0, 0);
    Color BtnColorBegin = new Color(1, 1, 1, 1);
    Color BtnColorEnd = new Color(1, 1, 1, 0);
    public GameObject ImgBorder;

    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    static Tween.CallBack lo;

    public void Show(GuidePoint gp, Tween.CallBack call)
    {
        TextNoticeInfo.text = Singleton<TextManager>.Instance.Get(gp.GuideKey);
        ImgNotice.sprite = gp.ImgGuide;
        ImgNotice.SetNativeSize();
        Image img = GetComponent<Image>();

        img.color = ColorBackGroundEnd;

        // Set to true while the panel fades in, so a Hide during the 0.35s fade-in is ignored
        // until the tween callback clears it.
        IsHiding = true;
        // Passing true also gathers inactive children, which are then activated so that every
        // border graphic takes part in the fade.
        MaskableGraphic[] imgs = ImgBorder.GetComponentsInChildren<MaskableGraphic>(true);
        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].color = BtnColorEnd;
            imgs[i].gameObject.SetActive(true);
        }
        Tween t = new Tween();
        t.SetPlanTime(0.35f).SetMiniUpdate((p) => {
            img.color = Color.Lerp(ColorBackGroundEnd, ColorBackGroundBegin, p);
            for (int i = 0; i < imgs.Length; i++)
            {
                imgs[i].color = Color.Lerp(BtnColorEnd, BtnColorBegin, p);
            }
        }).SetCallBack(() => {
            IsHiding = false;
            
        }).Do();

        // Pauses the ground a short moment after the guide opens, not at once.
        Tween.Wait(0.05f, () => {
            GameControl.Instance.ground.IsPlaying = false;
        });
        gameObject.SetActive(true);
        this.call = call;
        // Releases any drag that is in progress before stopping role input, so no mouse-down is
        // left stuck while the guide is open.
        GameControl.Instance.ground.RoleSys.DoMouseUp();
        GameControl.Instance.ground.RoleSys.IsPlaying = false;

        int level = PlayerPrefs.GetInt("GuideLevel");
        // Stores the maximum, so opening an earlier guide never lowers the saved GuideLevel.
        PlayerPrefs.SetInt("GuideLevel", level < gp.Level ? gp.Level : level);
    }

    public void Hide()
    {
        if(IsHiding)
        {
            return;
        }
        IsHiding = true;
        Image img = GetComponent<Image>();
        // Without the true flag only active children are collected; Show has already activated all
        // of them.
        MaskableGraphic[] imgs = ImgBorder.GetComponentsInChildren<MaskableGraphic>();
        Tween t = new Tween();
        t.SetPlanTime(0.35f).SetMiniUpdate((p) => {
            img.color = Color.Lerp(ColorBackGroundBegin, ColorBackGroundEnd, p);
            for (int i = 0; i < imgs.Length; i++)
            {
                imgs[i].color = Color.Lerp(BtnColorBegin, BtnColorEnd, p);
            }
        }).SetCallBack(() => {
            // The stored callback runs before deactivation; IsHiding stays true until the next
            // Show resets its cycle.
            call();
            gameObject.SetActive(false);
        }).Do();
    }

}

/*
 * Shows a reward panel when a new role is unlocked, either the star role or the share role. The
 * two public entry points pick a sprite set and a position for the number image, save the unlock,
 * and run the shared Show animation. After the background has appeared, Update makes the role and
 * number images breathe and spins the backdrop. Close hides everything and then runs the callback
 * stored at show time.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIGetRole : MonoBehaviour {

    Tween.CallBack CallAtClose;

    public Image ImgRole;
    public Image ImgNum;
    public Image ImgBackground;
    public Sprite[] spriteForRoleStar;
    public Sprite[] spriteForRoleShare;
    public Image BackGround;
    public Button BtnClose;
    /// <summary>
    /// Index 1 is used for the star role and index 0 for the share role.
    /// </summary>
    Vector2[] NumPosition = { new Vector3(-10, 174), new Vector3(0, 150)};

    bool IsBreathing;
    /// <summary>
    /// Phase for the breathing effect; it advances 0.01 every frame and wraps to stay within 0 to
    /// 2.
    /// </summary>
    float t;
    float sx;
    float sy;

    void Start () {
	}

	// Update is called once per frame
	void Update () {
	    sx = Tween.GetCosValueRound(t) * 0.02f + 1;
        // The y axis runs half a period behind x, so the image squashes and stretches instead of
        // scaling evenly.
        sy = Tween.GetCosValueRound(t+0.5f) * 0.02f + 1;
        Vector3 scale = new Vector3(sx, sy, 0);
        if(IsBreathing)
        {
            ImgNum.transform.localScale = scale;
            ImgRole.transform.localScale = scale;
            // Spins the backdrop 1 degree per frame, so the speed depends on frame rate.
            BackGround.transform.Rotate(0, 0, 1);
        }
        
        t += 0.01f;
        // Wraps by subtracting, so for example 2.005 becomes 0.005 and the phase stays continuous.
        t = (t > 2) ? (t - 2) : t;

    }


    public void ShowGetRoleStar(Tween.CallBack call)
    {
        CallAtClose = call;
        // Each sprite array is read as background, number and role at indices 0, 1 and 2, so it
        // needs at least three entries.
        ImgBackground.sprite = spriteForRoleStar[0];
        ImgNum.sprite = spriteForRoleStar[1];
        ImgRole.sprite = spriteForRoleStar[2];
        ImgNum.rectTransform.anchoredPosition = NumPosition[1];
        Show();
        SaveDataManager<PlayerDataManager>.Instance.UnlockStarRole();
    }
    public void ShowGetRoleShare(Tween.CallBack call)
    {
        CallAtClose = call;
        ImgBackground.sprite = spriteForRoleShare[0];
        ImgNum.sprite = spriteForRoleShare[1];
        ImgRole.sprite = spriteForRoleShare[2];
        ImgNum.rectTransform.anchoredPosition = NumPosition[0];
        Show();
        SaveDataManager<PlayerDataManager>.Instance.UnlockShareRole();
    }

    void Show()
    {
        Singleton<PanelManager>.Instance.HideCoins();
        // Breathing stays off until the backdrop has finished appearing, so it does not fight the
        // show animation.
        IsBreathing = false;
        MusicManager.GetManager().Play("tool/friend_come");
        // Sizes each image to its new sprite, since the two roles use different artwork.
        ImgBackground.SetNativeSize();
        ImgNum.SetNativeSize();
        ImgRole.SetNativeSize();
        ImgBackground.gameObject.SetActive(false);
        BtnClose.gameObject.SetActive(false);
        BackGround.gameObject.SetActive(false);
        Tween.ShowPanel(ImgBackground.gameObject, 0.35f, () => {
            Tween.ShowPanel(BtnClose.gameObject, 0.35f);
        });
        Tween.ShowUI(BackGround, 0.4f, () => {
            IsBreathing = true;
        });
        gameObject.SetActive(true);
    }
    public void Close()
    {
        MusicManager.GetManager().Play("btn_click");
        Tween.HidePanel(BtnClose.gameObject, 0.35f);
        Tween.HideUI(BackGround, 0.35f);
        Tween.HidePanel(ImgBackground.gameObject, 0.5f, () => {
            // CallAtClose must have been set by one of the ShowGetRole methods before Close runs;
            // it is called before the panel is deactivated.
            CallAtClose();
            gameObject.SetActive(false);
        });
    }
}

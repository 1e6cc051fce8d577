/*
 * Shows and hides the level-failed panel. Show plays the fail sound, fades in the dark background
 * and the level label, then fades and scales in the info text and reveals the buttons one at a
 * time. Hide reverses this in the opposite order and calls the caller's callback once the panel is
 * inactive. IsHiding blocks a second Hide while one is still running.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIFail : MonoBehaviour {

    public Text TextLevel;
    public Text TextInfo;
    public Button[] Btns;

    /// <summary>
    /// Set for the whole length of Hide and cleared in its final callback, so repeated clicks start
    /// only one hide sequence.
    /// </summary>
    bool IsHiding;
    /// <summary>
    /// Background alpha goes from 0 (End) to 0.5 (Begin) on show, and back on hide.
    /// </summary>
    Color ColorBackGroundBegin = new Color(0, 0, 0, 0.5f);
    Color ColorBackGroundEnd = new Color(0, 0, 0, 0);
    /// <summary>
    /// The Btn colours are reused for every fading text and button: white at full alpha versus
    /// white at zero alpha.
    /// </summary>
    Color BtnColorBegin = new Color(1f, 1f, 1f, 1f);
    Color BtnColorEnd = new Color(1, 1, 1, 0);

    void Start () {
	
	}	

	void Update () {

    }	

    public void Show()
    {
        MusicManager.GetManager().Play("fail");
        TextLevel.text = "LEVEL " + GameControl.Instance.NowWinLevel;
        gameObject.SetActive(true);
        
        Tween BackGroundTween = new Tween();
        Image bg = GetComponent<Image>();
        // Starts fully transparent and only becomes visible in the second tween, after the
        // background has faded in.
        TextInfo.color = new Color(0.8f, 0.8f, 0.8f,0);
        bg.color = ColorBackGroundEnd;

        // Buttons stay inactive until their staggered reveal, so none can be clicked during the
        // fade-in.
        for (int i = 0; i < Btns.Length; i++)
        {
            Btns[i].gameObject.SetActive(false);
        }
        BackGroundTween.SetPlanTime(0.2f).SetMiniUpdate((t) => {
            bg.color = Color.Lerp(ColorBackGroundEnd, ColorBackGroundBegin, t);
            TextLevel.color = Color.Lerp(BtnColorEnd, BtnColorBegin, t);
 
        }).SetCallBack(() => {
            Tween BtnTween = new Tween();
            BtnTween.SetPlanTime(0.8f).SetMiniUpdate((t) => {
                TextInfo.color = Color.Lerp(BtnColorEnd, BtnColorBegin, t);
                // The scale overshoot comes from the sine term added to the linear t.
                TextInfo.transform.localScale = Vector3.one * (Tween.GetSinValue(t) * 0.5f + t);
            }).Do();
            for (int i = 0; i < Btns.Length; i++)
            {
                // Copies the loop variable so that each delayed closure acts on its own button and
                // not on the final value of i.
                int index = i;
                Btns[index].image.color = BtnColorEnd;
                // Staggers the buttons by 0.1s each; with three buttons they appear at 0, 0.1 and
                // 0.2s after the background tween.
                Tween.Wait(i * 0.1f, () => {
                    Btns[index].gameObject.SetActive(true);
                    Tween tween = new Tween();
                    tween.SetPlanTime(0.5f).SetMiniUpdate((t) => {
                        Btns[index].image.color = Color.Lerp(BtnColorEnd, BtnColorBegin, t);
                        Btns[index].transform.localScale = Vector3.one * (Tween.GetSinValue(t) * 0.5f + t);
                    }).Do();

                });
            }

        }).Do();
        gameObject.SetActive(true);
    }

    public void Hide(Tween.CallBack call)
    {
        if(IsHiding)
        {
            return;
        }
        MusicManager.GetManager().Play("btn_click");
        IsHiding = true;
        for (int i = 0; i < Btns.Length; i++)
        {
            int index = i;
            // Buttons fade out staggered by 0.1s, in the same order they appeared.
            Tween.Wait(i * 0.1f, () => {
                Tween tween = new Tween();
                tween.SetPlanTime(0.5f).SetMiniUpdate((t) => {
                    Btns[index].image.color = Color.Lerp(BtnColorBegin, BtnColorEnd, t);
                    Btns[index].transform.localScale = Vector3.one * (1 - Tween.GetSinValue(t) * 0.5f + t);
                }).Do();

            });
        }

        // The background starts fading at 0.4s, which overlaps the 0.5s button fades; the whole
        // panel finishes about 0.6s after Hide.
        Tween.Wait(0.4f, () => {
            Tween BackGroundTween = new Tween();
            Image bg = GetComponent<Image>();
            BackGroundTween.SetPlanTime(0.2f).SetMiniUpdate((t) => {
                bg.color = Color.Lerp(ColorBackGroundBegin, ColorBackGroundEnd, t);
                TextLevel.color = Color.Lerp(BtnColorBegin, BtnColorEnd, t);
                TextInfo.color = Color.Lerp(BtnColorBegin, BtnColorEnd, t);

            }).SetCallBack(() => {
                IsHiding = false;
                gameObject.SetActive(false);
                // Invoked only after the panel is deactivated, so the caller can reopen or replace
                // it safely.
                call();

            }).Do();
        });
    }

}

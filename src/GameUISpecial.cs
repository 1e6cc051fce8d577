/*
 * Shows the results screen at the end of a timed special level. Show stores the gold earned and
 * plays the time-up text, which is shown, held and hidden. After that the background darkens and
 * ShowGold counts the gold up one coin at a time, with a pulsing backlight driven by Update. Hide
 * fades everything out, may ask the player for a good rating, and then calls the caller's
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUISpecial : MonoBehaviour {

    /// <summary>
    /// Set in Show; Hide and the time-up sequence use it, so Show must run first.
    /// </summary>
    Image BackGroundImage;
    public Image ImgBackLight;
    public Image ImgGold;
    public Button BtnNext;
    public Text TextGoldCount;
    public Text TextTimeUp;
    int Gold;

    Color ColorBackGroundBegin = new Color(0, 0, 0, 0.5f);
    Color ColorBackGroundEnd = new Color(0, 0, 0, 0);
    Color BtnColorBegin = new Color(1, 1, 1, 1);
    Color BtnColorEnd = new Color(1, 1, 1, 0);

    bool IsHiding;
    /// <summary>
    /// Backlight phase; it advances at half of real time and wraps in the range 0 to 2. It is reset
    /// to 0.5 whenever the backlight is turned on.
    /// </summary>
    float t = 0.5f;
    public GameUIConfirm ConfirmGiveUsGood;

    public void Show(int Gold)
    {
        BackGroundImage = gameObject.GetComponent<Image>();
        BackGroundImage.color = ColorBackGroundEnd;
        this.Gold = Gold;
        ShowTimeUp();
    }

    float a;
    void Update()
    {
        a = Tween.GetCosValueRound(t);
        // Maps the cosine output to alpha as a * 0.5 + 0.5, so the backlight pulses around half
        // opacity.
        SimpleApi.SetAlpha(ImgBackLight, a * 0.5f + 0.5f);
        t += Time.deltaTime * 0.5f;
        if(t > 2)
        {
            t -= 2;
        }
    }

    void ShowTimeUp()
    {
        ImgBackLight.gameObject.SetActive(false);
        gameObject.SetActive(true);
        // Time-up text sequence: it appears over 0.8s, is held for 1.5s and is hidden over 0.2s,
        // and only then does the gold appear.
        Tween.ShowUI(TextTimeUp, 0.8f, () =>
        {
            Tween.Wait(1.5f, () =>
            {
                Tween.HideUI(TextTimeUp, 0.2f, () =>
                {
                    Tween tween = new Tween();
                    tween.SetPlanTime(0.4f).SetMiniUpdate((p)=> {
                        BackGroundImage.color = Color.Lerp(ColorBackGroundEnd, ColorBackGroundBegin, p);
 
                    }).SetCallBack(null).Do();

                    ShowGold(Gold);
                });
            });
        }, 1f);
    }

    void ShowGold(int num)
    {
        // When no gold was earned, the count and backlight are skipped and only the Next button is
        // shown.
        if(num == 0)
        {
            Tween.ShowButton(BtnNext, 0.35f);
            return;
        }
        Tween.ShowUI(ImgGold, 0.5f, () =>
        {
            Tween.Wait(0.2f, () => {
                ImgBackLight.gameObject.SetActive(true);
                t = 0.5f;
            }); 

            Tween.ShowUI(TextGoldCount, 0.05f, null);
            for(int i = 0; i < num; i++)
            {
                // Captures i + 1 so that the shown count runs from 1 to num, not from 0, and each
                // closure keeps its own value.
                int j = i+1;
                // Ticks are 0.08s apart; for num = 5 they fall at 0, 0.08, 0.16, 0.24 and 0.32s
                // after the gold image has appeared.
                Tween.Wait(i * 0.08f, () => {
                    MusicManager.GetManager().Play("target");
                    TextGoldCount.text = j.ToString();
                    Tween tween = new Tween();
                    tween.SetPlanTime(0.08f).SetMiniUpdate((p) => {
                        TextGoldCount.transform.localScale = Vector3.one * (Tween.GetSinValue(p) * 0.4f + 1);
                    }).Do();
                });
            }

        });
        // This timer starts when ShowGold is called, not after the gold image appears. For num = 5
        // the button shows at 5 * 0.08 + 0.8 = 1.2s.
        Tween.Wait(num * 0.08f + 0.8f, () =>
        {
            Tween.ShowButton(BtnNext, 0.5f);
        });
    }

    public void Hide(Tween.CallBack call)
    {
        if(IsHiding)
        {
            return;
        }
        MusicManager.GetManager().Play("btn_click");
        IsHiding = true;
        // The button hides first and the gold, count, background and backlight then fade together
        // over 0.5s.
        Tween.HideButton(BtnNext, 0.5f, () => {
            Tween tween = new Tween();
            tween.SetPlanTime(0.5f).SetMiniUpdate((p) => {
                Color c = Color.Lerp(BtnColorBegin, BtnColorEnd, p);
                ImgGold.color = c;
                TextGoldCount.color = c;
                BackGroundImage.color = Color.Lerp(ColorBackGroundBegin , ColorBackGroundEnd , p);
                ImgBackLight.color = c;
            }).SetCallBack(() =>
            {
                ImgBackLight.gameObject.SetActive(false);
                // IsHiding is cleared after GiveUsGood is called, while the rating dialog may
                // still be open.
                GiveUsGood(call);
                IsHiding = false;
            }).Do();
        });
    }


    void GiveUsGood(Tween.CallBack call)
    {
        // A saved GoodComment value of 1 skips the prompt and continues at once.
        if(PlayerPrefs.GetInt("GoodComment") == 1)
        {
            call();
            return;
        }
        // Confirming opens the URL and then continues; declining passes call straight through, so
        // both answers reach the callback.
        ConfirmGiveUsGood.CheckConfirm(()=> {
            User.OpenUrl();
            call();
        },call, Singleton<TextManager>.Instance.Get("GiveUsGood"), Singleton<TextManager>.Instance.Get("Haode"));
    }
}

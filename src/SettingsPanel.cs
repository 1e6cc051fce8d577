/*
 * Drives a settings screen whose buttons toggle music and sound, cycle anti-aliasing, start
 * purchase restore, and open feedback, achievements, an about panel and a language picker. OnClick
 * routes each press by which sub-panel is open: while the about or language panel is showing, only
 * that panel's close button is handled, otherwise the main buttons are. Toggle states and the
 * anti-aliasing level are written to the player save data as they change. Labels are filled from
 * the text manager in SetText, which Show runs before the base show and ChangeLanguage reruns
 * after a language switch. Opening or closing a sub-panel disables clicks until its hide-then-show
 * tween chain finishes.
 */
using UnityEngine;
using System;
using System.Timers;
using UnityEngine.UI;

public class SettingsPanel : Panel 
{
	public GameObject musicOn;
	public GameObject musicOff;
    public GameObject soundOn;
    public GameObject soundOff;
	public GameObject restore;
	public Text txtRestore;
	public GameObject feedback;
	public Text txtFeedback;
	public GameObject gameCenter;
	public GameObject aboutUs;
	public Text txtAboutUs;
	public GameObject quality;
	public Text txtQuality;
	public GameObject language;
	public Text txtLanguage;
	public GameObject[] Btns;
	public GameObject abPanel;
	public GameObject abClose;
	public Text abTitle;
	public Text abDetails;
	public GameObject lanPanel;
	public GameObject lanClose;
	public Text lanTitle;
	public Toggle[] togLanguage;

	/// <summary>
	/// Set while the about or language panel is open; OnClick checks these first, so main buttons
	/// are ignored until the panel is closed.
	/// </summary>
	private bool showingAboutUs;
	private bool showingLanguage;

	/// <summary>
	/// Language index read when the picker opens; CloseLanguage compares the chosen toggle with it
	/// to decide whether a switch is needed.
	/// </summary>
	private int languageIndex;
    private int qualityLevel = 1;

	protected override void Start()
	{
		base.Start();

        // The about panel starts hidden and at zero scale until OpenAboutUs tweens it in.
        abPanel.SetActive(false);
        abPanel.transform.localScale = Vector3.zero;

        showingAboutUs = false;

		// Applies the saved music and sound flags so the matching on/off icon is visible; SetMusic
		// and SetSound also write the same value back.
		SetMusic(SaveDataManager<PlayerDataManager>.Instance.GetMusicOn());
		SetSound(SaveDataManager<PlayerDataManager>.Instance.GetSoundOn());       
    }

	private void SetBtns()
	{
		if (Application.platform == RuntimePlatform.Android) {			
			restore.SetActive(false);
			gameCenter.SetActive(false);
		}
	}

	protected override void OnClick(GameObject go)
	{
		base.OnClick(go);
		// Presses are dropped while clicks are disabled, as RequestRestore and the panel
		// transitions arrange.
		if (!clickEnable)
			return;

		if (showingAboutUs) {
			if (go == abClose) {
				CloseAboutUs ();
			}
		} else if (showingLanguage) {
			if (go == lanClose) {
				CloseLanguage ();
			}
		} else {
			// musicOn is the icon shown while music plays, so pressing it turns music off and
			// stops the track; musicOff does the reverse and restarts it.
			if (go == musicOn) {
				SetMusic (false);
				Audio.Instance.StopBgm ();
			} else if (go == musicOff) {
				SetMusic (true);
				Audio.Instance.PlayBgm ("welcome");
			} else if (go == soundOn) {
				SetSound (false);
				MusicManager.GetManager ().SetState (false);
			} else if (go == soundOff) {
				SetSound (true);
				MusicManager.GetManager ().SetState (true);
			} else if (go == restore) {
				RequestRestore ();
			} else if (go == feedback) {
				OpenFeedback ();
			} else if (go == gameCenter) {
				OpenGameCenter ();
			} else if (go == aboutUs) {
				OpenAboutUs ();
			} else if (go == quality) {
				SetQuality ();
			} else if (go == language) {
				OpenLanguage ();
			}
		}
    }

	public void Show(Action cb)
	{
		SetText ();
		base.Show(cb);
	}

	private void SetText()
	{
		// The restore label is the only one checked for null, so a layout without it still gets
		// its other labels set.
		if (null != txtRestore) {
			txtRestore.text = Singleton<TextManager>.Instance.Get ("Restore");
		}

		txtFeedback.text = Singleton<TextManager>.Instance.Get ("HaoPing");

		txtAboutUs.text = Singleton<TextManager>.Instance.Get ("AboutUs");
		abTitle.text = Singleton<TextManager>.Instance.Get ("AboutUs");
		string details = Singleton<TextManager>.Instance.Get ("AboutUsInfo");
		// Stored text carries literal backslash-n sequences; they are turned into real line
		// breaks.
		if (!string.IsNullOrEmpty (details)) {
			details = details.Replace ("\\n", "\n");
		}
		abDetails.text = details;

		txtLanguage.text = Singleton<TextManager>.Instance.Get ("Language");
		lanTitle.text = Singleton<TextManager>.Instance.Get ("Language");

		var aa = SaveDataManager<PlayerDataManager>.Instance.GetAntiAliasing();
		// A saved level of 0 shows the Off label; a saved 4, for example, shows the anti-aliasing
		// label followed by 4X.
		if (aa > 0) {
			txtQuality.text = string.Format ("{0} {1}X", Singleton<TextManager>.Instance.Get ("kangJuChi"), SaveDataManager<PlayerDataManager>.Instance.GetAntiAliasing ());
		} else {
			txtQuality.text = string.Format ("{0} {1}", Singleton<TextManager>.Instance.Get ("kangJuChi"), Singleton<TextManager>.Instance.Get ("Off"));
		}
    }

	/// <summary>
	/// Shows exactly one of the two music icons and persists the flag; called both from Start and
	/// on every toggle.
	/// </summary>
	private void SetMusic(bool on)
	{
		musicOn.SetActive (on);
		musicOff.SetActive (!on);

        SaveDataManager<PlayerDataManager>.Instance.SetMusicOn(on);
    }


    private void SetSound(bool on)
	{
        soundOn.SetActive(on);
        soundOff.SetActive(!on);
        SaveDataManager<PlayerDataManager>.Instance.SetSoundOn(on);
    }

	#region restore

	private void RequestRestore()
	{
		// Clicks stay off for one second after the restore request is sent; the notice appears
		// when that wait ends, independent of RestoreCallback.
		clickEnable = false;
        InAppPurchase.Instance.RequestRestore(RestoreCallback);
		Tween.Wait (1, delegate {
			clickEnable = true;
			Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("RestoreSuccess"));
		});
	}

	/// <summary>
	/// Handles each restored product: role products grant the role whose id is the text after the
	/// last dot, so a suffix of 3 adds role 3; any other product raises the energy cap by 2 unless
	/// it is already at its limit.
	/// </summary>
	private void RestoreCallback(string productIdentifier)
	{
        if (productIdentifier.StartsWith("com.velralia.cubetraveler.role."))
        { 
            var idx = productIdentifier.LastIndexOf('.') + 1;
            var roleId = SimpleApi.ToInt(productIdentifier.Substring(idx));
            SaveDataManager<PlayerDataManager>.Instance.AddRole(roleId);
        }
        else if (!SaveDataManager<EnergyManager>.Instance.IsUpperLimited())
        {
            SaveDataManager<EnergyManager>.Instance.AddUpperLimit(2);
        }
    }

	#endregion

	#region feedback

	private void OpenFeedback()
	{
		User.OpenUrl ();
	}

	#endregion

	#region gamecenter

	private void OpenGameCenter()
	{
		GameCenterManager.GetInstance ().ShowAchievements ();
	}

	#endregion

	#region about us
	
	private void OpenAboutUs()
    {
        SetClickEnable(false);
        showingAboutUs = true;

        // Hides the main canvas first, then shows the about panel, and re-enables clicks only when
        // both tweens finish.
        Tween.HidePanel(canvas, 0.4f, delegate {
            Tween.ShowPanel(abPanel, 0.4f, delegate {
                SetClickEnable(true);
            });
        });
    }

	private void CloseAboutUs()
    {
        SetClickEnable(false);
        showingAboutUs = false;

        Tween.HidePanel(abPanel, 0.4f, delegate {
            Tween.ShowPanel(canvas, 0.4f, delegate {
                SetClickEnable(true);
            });
        });
    }
	#endregion

    #region quality

    /// <summary>
    /// Cycles anti-aliasing 0 → 2 → 4 → 8 → 0, reading the live QualitySettings value rather than
    /// the saved one; from 2 the else branch doubles to 4.
    /// </summary>
    private void SetQuality()
    {
        int aa = QualitySettings.antiAliasing;
        int next = 0;
        string label = Singleton<TextManager>.Instance.Get("kangJuChi");
        string qualityText = string.Empty;
        if (aa == 0)
        {
            next = 2;
            qualityText = string.Format("{0} 2X", label);
        }else if (aa == 8)
        {
            next = 0;
            qualityText = string.Format("{0} {1}", label, Singleton<TextManager>.Instance.Get("Off"));
        }else
        {
            next = aa * 2;
            qualityText = string.Format("{0} {1}X", label, next);
        }

        QualitySettings.antiAliasing = next;
        txtQuality.text = qualityText;

        // Saving the property read back, not next, stores whatever value Unity accepted.
        SaveDataManager<PlayerDataManager>.Instance.SetAntiAliasing(QualitySettings.antiAliasing);
    }

    #endregion

    #region language

    private void OpenLanguage()
	{
		// The current language is converted to an int index that must match the order of the
		// toggles.
		languageIndex = SimpleApi.ToInt (Singleton<TextManager>.Instance.GetLanguage ());
		for (int i = 0; i < togLanguage.Length; ++i) {
			if (i == languageIndex) {
				togLanguage [i].isOn = true;
			} else {
				togLanguage [i].isOn = false;
			}
		}
        
        SetClickEnable(false);
        showingLanguage = true;

        Tween.HidePanel(canvas, 0.4f, delegate {
            Tween.ShowPanel(lanPanel, 0.4f, delegate {
                SetClickEnable(true);
            });
        });
    }

	private void CloseLanguage()
    {
        SetClickEnable(false);
        showingLanguage = false;

		int currentIndex = 0;
		// If several toggles are on, the last one wins; if none is on, index 0 is used.
		for (int i = 0; i < togLanguage.Length; ++i) {
			if (togLanguage [i].isOn) {
				currentIndex = i;
			}
		}

        Tween.HidePanel(lanPanel, 0.4f, delegate {
			// An unchanged choice just restores the main canvas; otherwise ChangeLanguage applies
			// the language, refreshes the labels, then shows the canvas.
			if (currentIndex == languageIndex) {
				Tween.ShowPanel (canvas, 0.4f, delegate {
					SetClickEnable (true);
				});
			}else{
				ChangeLanguage (currentIndex);
			}
        });
	}

	private void ChangeLanguage(int lan)
	{
		// Casts the toggle index back to the Language enum, so the toggle order must follow the
		// enum's values.
		Singleton<TextManager>.Instance.SetLanguage ((Language)lan);
		SetText ();

		Tween.ShowPanel (canvas, 0.4f, delegate {
			SetClickEnable (true);
		});
	}
	#endregion
}

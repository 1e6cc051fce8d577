/*
 * Energy status panel that every frame rewrites the current-energy and next-recovery texts from
 * the energy manager, switches between the play and buy-more buttons, and animates the energy icon
 * while energy is not full. Show loads the localized labels, stores the play and back callbacks,
 * and asks the panel manager to show the coin bar with two callbacks: one that hides this panel
 * when the coin panel opens, and one that reshows it with the stored back callback and turns
 * clicks back on. OnEnable registers the same pair again, so it is in place whenever the panel
 * becomes active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EnergyRecoverPanel : Panel
{
	public Color32 col1;

	public Color32 col2;

	public Color32 col3;

	public Text txtCurrent;

	public Text txtNextTime;

	public Button btnMore;

	public Button btnPlay;

	public Image imgEnergy;

	private Action playCallback;

	private string currentStr;

	private string nextStr;

	private string fullStr;

	private float updateTime;

	private bool up = true;

	protected override void Start()
	{
		base.Start();
	}

	private void OnEnable()
	{
		Singleton<PanelManager>.Instance.SetCoinsPanelCallback(new NestedAction(OpenCoinsPanelCallback), delegate
		{
			base.Show(rm);
			base.clickEnable = true;
		});
	}

	private void OpenCoinsPanelCallback(Action callback)
	{
		base.clickEnable = false;
		Hide(callback);
	}

	private void Update()
	{
		// Any energy above zero draws the number in col2; zero energy goes to the else branch and
		// draws it in col3.
		if (SaveDataManager<EnergyManager>.Instance.GetCurrentEnergy() > 0)
		{
			txtCurrent.text = $"{SimpleApi.ToColorString(currentStr, col1)}: {SimpleApi.ToColorString(SaveDataManager<EnergyManager>.Instance.GetCurrentEnergy(), col2)}";
		}
		else
		{
			txtCurrent.text = $"{SimpleApi.ToColorString(currentStr, col1)}: {SimpleApi.ToColorString(SaveDataManager<EnergyManager>.Instance.GetCurrentEnergy(), col3)}";
		}
		UpdateNext();
		UpdateBtn();
		UpdateImageEnergy();
	}

	private void UpdateNext()
	{
		if (SaveDataManager<EnergyManager>.Instance.IsFull())
		{
			txtNextTime.text = SimpleApi.ToColorString(fullStr, col1);
		}
		else
		{
			txtNextTime.text = $"{SimpleApi.ToColorString(nextStr, col1)}: {SimpleApi.ToColorString(SaveDataManager<EnergyManager>.Instance.GetTimeString(SaveDataManager<EnergyManager>.Instance.GetNextEnergyTime()), col2)}";
		}
	}

	private void UpdateBtn()
	{
		// Exactly one of the two buttons is active: play while any energy remains, buy-more at
		// zero.
		if (SaveDataManager<EnergyManager>.Instance.GetCurrentEnergy() > 0)
		{
			btnPlay.gameObject.SetActive(value: true);
			btnMore.gameObject.SetActive(value: false);
		}
		else
		{
			btnPlay.gameObject.SetActive(value: false);
			btnMore.gameObject.SetActive(value: true);
		}
	}

	private void UpdateImageEnergy()
	{
		// While energy is full, updateTime is held at 1 and the image is not touched.
		if (SaveDataManager<EnergyManager>.Instance.IsFull())
		{
			updateTime = 1f;
			return;
		}
		// The rising phase fills at 0.5 per second, about 2 seconds from 0 to 1. The falling phase
		// fades alpha at 2 per second, about 0.5 seconds, then resets fill to 0 and alpha to 1 and
		// starts rising again.
		if (up)
		{
			updateTime += Time.deltaTime * 0.5f;
			if (updateTime >= 1f)
			{
				up = false;
			}
			imgEnergy.fillAmount = updateTime;
			return;
		}
		updateTime -= Time.deltaTime * 2f;
		if (updateTime <= 0f)
		{
			up = true;
			updateTime = 0f;
			imgEnergy.fillAmount = 0f;
			SimpleApi.SetAlpha(imgEnergy, 1f);
		}
		else
		{
			SimpleApi.SetAlpha(imgEnergy, updateTime);
		}
	}

	protected override void OnClick(GameObject go)
	{
		base.OnClick(go);
		// Clicks are ignored while clickEnable is false. OpenCoinsPanelCallback sets it false, and
		// it stays false until the coin panel's return callback reshows this panel.
		if (!base.clickEnable)
		{
			return;
		}
		if (go == btnPlay.gameObject)
		{
			Hide(playCallback);
		}
		else if (go == btnMore.gameObject)
		{
			More();
		}
	}

	public void Show(Action play = null, Action back = null)
	{
		// A second call while the panel is showing does nothing, so the stored callbacks are kept.
		if (!IsShowing())
		{
			currentStr = Singleton<TextManager>.Instance.Get("DangQianShengYuNengLiang");
			nextStr = Singleton<TextManager>.Instance.Get("JuLiXiaYiGeNengLiang");
			fullStr = Singleton<TextManager>.Instance.Get("NengLiangYiMan");
			playCallback = play;
			rm = back;
			base.Show(back);
			Singleton<PanelManager>.Instance.ShowCoins(new NestedAction(OpenCoinsPanelCallback), delegate
			{
				base.Show(rm);
				base.clickEnable = true;
			});
		}
	}

	private void More()
	{
		// Hides this panel and then opens the energy purchase panel. Its first callback reshows
		// this panel with the stored back callback. Its last callback runs the play callback and
		// hides the coin bar.
		Hide(delegate
		{
			Singleton<PanelManager>.Instance.ShowEnergyBuy(delegate
			{
				base.Show(rm);
			}, backWhenBuy: true, delegate
			{
				if (playCallback != null)
				{
					playCallback();
				}
				Singleton<PanelManager>.Instance.HideCoins();
			});
		});
	}
}

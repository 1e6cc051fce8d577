/*
 * Spends one energy before a level and animates it. When energy is above zero, DoCost goes
 * straight to BatteryEnough; otherwise it opens the energy-recover panel, which either continues
 * the cost or returns to the level list. BatteryEnough shows the pre-cost value, calls Cost, shows
 * the panel, plays the cost animation, hides the panel and then runs the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIEnergy : MonoBehaviour {
    public Text TextGo;
    public GameObject EnergyPanel;
	public Image EnergyCost;
    public Text EnergyInfo;

    private int NowIndex;
    
    Color colorShow = new Color(1, 1, 1, 1);
    Color colorHide = new Color(1, 1, 1, 0);
    
	/// <summary>
	/// Resets the icon to 0.55 scale and transparent and the panel to zero scale, and labels it
	/// with the energy value from before the cost.
	/// </summary>
	private void InitNowEnergy(int all, int now){
		EnergyInfo.text = now.ToString();
		EnergyCost.transform.localScale = Vector3.one * 0.55f;
		EnergyPanel.transform.localScale = Vector3.zero;
		EnergyCost.gameObject.SetActive(false);
		EnergyPanel.gameObject.SetActive(false);
		EnergyCost.color = colorHide;
	}
	
	private void CostEnergy(Tween.CallBack call){
		Tween tween = new Tween();
		Vector3 s = EnergyCost.transform.localScale;
		// Read after Cost has run, so the label changes from the pre-cost value to the post-cost
		// value when the animation starts.
		EnergyInfo.text = SaveDataManager<EnergyManager>.Instance.GetCurrentEnergy().ToString();
		MusicManager.GetManager().Play("success");
		tween.SetPlanTime(0.7f).SetMiniUpdate(delegate(float t) {
			// Scale grows with 3t plus half a sine bump while the icon fades in along the same
			// sine curve.
			EnergyCost.transform.localScale = s * (t*3 + Tween.GetSinValue(t)*0.5f);
			EnergyCost.color = Color.Lerp(colorHide, colorShow, Tween.GetSinValue(t));
		}).SetCallBack(delegate() {
			EnergyCost.gameObject.SetActive(false);
			
			call();
		}).Do();
		EnergyCost.gameObject.SetActive(true);
		
	}
    
    void Start()
    {
      
    }
    
 public void DoCost(Tween.CallBack call){
 	if (SaveDataManager<EnergyManager>.Instance.GetCurrentEnergy() > 0)
	{
		BatteryEnough(call);
	}
	else
	{
		 Singleton<PanelManager>.Instance.ShowEnergyRecover(delegate() {
			BatteryEnough(call);
		}, GameControl.Instance.BackToLevels);
	}
 }
	
	private void BatteryEnough(Tween.CallBack call)
	{
	
		InitNowEnergy(
			SaveDataManager<EnergyManager>.Instance.GetUpperLimit(),
			SaveDataManager<EnergyManager>.Instance.GetCurrentEnergy()
		);
		SaveDataManager<EnergyManager>.Instance.Cost();
		EnergyPanel.gameObject.SetActive(false);
		Tween.ShowPanel(EnergyPanel.gameObject, 0.5f, delegate() {
			CostEnergy(delegate() {
				Tween.HidePanel(EnergyPanel.gameObject, 0.5f, delegate() {
					gameObject.SetActive(false);
					call();
				});
			});
		});
		
		// This object is activated after the show tween is scheduled; the final hide callback
		// deactivates it again before call runs.
		gameObject.SetActive(true);
		
	}
    
    #region clickBtn
    #endregion
}

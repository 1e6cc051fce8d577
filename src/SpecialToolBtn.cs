/*
 * Animates a tool button and handles clicks on it. Init reads the stored count: at zero it shows
 * the add image, and a click opens the buy panel. Otherwise it shows the count, and a click
 * toggles between the check and the number while the two circle images cross-fade over 0.35 s. A
 * purchase runs Init again and leaves the button selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialToolBtn : MonoBehaviour {
	public GameUIBuyTool PanelGameUIBuyTool;
	public Sprite[] SpriteForNum;
	public  Button Btn;
	public SpecialTool.Type Type;
	public Image ImgCheck;
	public Image ImgAdd;
	public Image ImgNum;
	public Sprite ShopImg;
	/// <summary>
	/// True when the count was above zero at the last Init; it decides whether a click toggles
	/// selection or opens the buy panel.
	/// </summary>
	bool IsNumAble;

	public bool IsSelected = false;

	public string ToolNameKey;
	public string ToolInfoKey;

	public Image ImgCircleA;
	public Image ImgCircleB;

	float phase;
	float sx;
	float sy;

	void Start () {
	}

	void Update () {
		// The two axes are half a period apart so the button breathes with at most 1% stretch each
		// way; phase wraps to stay within 0..2.
		sx = Tween.GetSinValueRound(phase) * 0.01f + 1;
		sy = Tween.GetSinValueRound(phase + 0.5f) * 0.01f + 1;
		transform.localScale = new Vector3(sx,sy,0);
		phase += 0.01f;
		phase=phase>2?phase-2:phase;
	}
	public void Init(){
		int count = SpecialTool.GetNum(Type);
		IsSelected = false;
		ImgAdd.transform.localScale = Vector3.one;
		ImgCheck.transform.localScale = Vector3.one;
		ImgNum.transform.localScale = Vector3.one;
		ImgNum.color = Color.white;
		ImgCircleB.gameObject.SetActive (false);
		ImgCircleA.gameObject.SetActive (true);
		if(count == 0){
			ImgAdd.gameObject.SetActive(true);
			ImgNum.gameObject.SetActive(false);
			IsNumAble = false;
		}
		else{
			// Counts above 3 show the sprite for 3, so SpriteForNum needs at least three entries;
			// a count of 5 uses SpriteForNum[2].
			count = count > 3 ? 3 : count;
			ImgNum.sprite = SpriteForNum[count - 1];
			ImgAdd.gameObject.SetActive(false);
			ImgNum.gameObject.SetActive(true);
			IsNumAble = true;
		}

		ImgCheck.gameObject.SetActive (false);
		SetBtnAction ();
	}

	void SetBtnAction(){
		// Cleared first because Init runs again from UpdateNum and after a purchase, and each run
		// would otherwise add one more listener.
		Btn.onClick.RemoveAllListeners ();
		Btn.onClick.AddListener (()=>{
			MusicManager.GetManager().Play("btn_click");

			if(IsNumAble){
				IsSelected = !IsSelected;
				if(IsSelected){
					SelectIt();
				}
				else{
					UnSelectIt();
				}
			}
			else{
				// After a purchase, Init refreshes the count; the number is then hidden, the check
				// fades in and the circles swap.
				PanelGameUIBuyTool.Show(this,new SafeInt(3).Num,new SafeInt(100).Num, ()=>{
					Init();
					ImgNum.gameObject.SetActive(false);
					IsSelected = true;
					Tween.ShowUI(ImgCheck, 0.35f);

					Tween c = new Tween();
					SimpleApi.SetAlpha(ImgCircleB, 0);
					ImgCircleB.gameObject.SetActive(true);
					c.SetPlanTime(0.35f).SetMiniUpdate(new Tween.DoTweenUpdate((float t)=>{
						SimpleApi.SetAlpha(ImgCircleB, t);
						SimpleApi.SetAlpha(ImgCircleA, 1 - t);
					})).SetCallBack(new Tween.CallBack(()=>{ImgCircleA.gameObject.SetActive(false);})).Do();
				});
			}
		});
	}

	public void SelectIt(){
		IsSelected = true;
		Tween.HideUI(ImgNum, 0.1f, new Tween.CallBack(()=>{
			Tween.ShowUI(ImgCheck, 0.25f);
		}));
		Tween c = new Tween();
		SimpleApi.SetAlpha(ImgCircleB, 0);
		ImgCircleB.gameObject.SetActive(true);
		c.SetPlanTime(0.35f).SetMiniUpdate(new Tween.DoTweenUpdate((float t)=>{
			SimpleApi.SetAlpha(ImgCircleB, t);
			SimpleApi.SetAlpha(ImgCircleA, 1 - t);
		})).SetCallBack(new Tween.CallBack(()=>{ImgCircleA.gameObject.SetActive(false);})).Do();
	}

	void UnSelectIt(){

		Tween.HideUI(ImgCheck, 0.1f, new Tween.CallBack(()=>{
			Tween.ShowUI(ImgNum, 0.25f);
		}));
		Tween c = new Tween();
		SimpleApi.SetAlpha(ImgCircleA, 0);
		ImgCircleA.gameObject.SetActive(true);
		c.SetPlanTime(0.35f).SetMiniUpdate(new Tween.DoTweenUpdate((float t)=>{
			SimpleApi.SetAlpha(ImgCircleA, t);
			SimpleApi.SetAlpha(ImgCircleB, 1 - t);
		})).SetCallBack(new Tween.CallBack(()=>{ImgCircleB.gameObject.SetActive(false);})).Do();
	}

	/// <summary>
	/// Hides the number, runs Init while it is hidden so the count is read again, then shows it.
	/// </summary>
	public void UpdateNum(){
		Tween.HideUI(ImgNum, 0.25f,new Tween.CallBack(()=>{
			Init();
			Tween.ShowUI(ImgNum, 0.35f);
		}));
	}


}

/*
 * Shows a monster's target icon that sleeps until woken and then tracks hit points as a row of
 * pips. Start begins a loop that spawns a fading sleep icon every second while IsSleep is true.
 * WakeUP builds the pips, fades out the Wait image and ends that loop. SetLife fades one pip. At
 * index 0 it marks the target over, hides the HP area and shows Finish, which ShowWin then moves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UITarget : MonoBehaviour
{

	/// <summary>
	/// Both colours are white, so lerping between them fades only the alpha, from opaque to clear.
	/// </summary>
	static Color colorEnd = new Color (1, 1, 1, 0);
	static Color colorBegin = new Color (1, 1, 1, 1);


	public Image Finish;


	public Monster Monster{
		get;
		set;
	}

	/// <summary>
	/// Destroying is allowed only after WakeUP and before SetLife reaches index 0.
	/// </summary>
	public bool IsAbleToDestroy(){
		return !IsSleep && !IsOver;
	}

	public GameObject HpArea;
	public Image HpBase;

	public void Init(Sprite sprite){
		Finish.transform.localScale = Vector3.one * 0.8f;
		Finish.gameObject.SetActive (false);
		HpArea.SetActive (false);

		ImageBase.sprite = sprite;
		BtnSelectToDestory.image.sprite = sprite;
	}

	List<Image> ListOfHpLines;

	bool IsSleep = true;
	bool IsOver = false;
    // Use this for initialization
    void Start()
    {
		Sleep ();
	}

	void OnDestroy(){
		// Clearing IsSleep ends the Sleep loop, so a pending Wait spawns no icon for a destroyed
		// target.
		IsSleep = false;
	}

	void Sleep(){
		if (!IsSleep) {
			return;
		}
		Effect e=EffectManager.GetCtrl ().GetEffect ("Prefab/SleepIcon");
		e.EffectObject.SetActive (true);
		Image sleep=e.EffectObject.GetComponent<Image>();

		sleep.transform.SetParent(transform.parent.parent);
		sleep.transform.localScale = new Vector3 (0, 0, 0);
		sleep.transform.position = transform.position;

		Tween tweenHide = new Tween ();
		// Over 1.8 s the icon grows from 0 to full size and fades out, drifting by (0.15, 0.2) on
		// each update, then it is freed.
		tweenHide.SetPlanTime (1.8f)
			.SetMiniUpdate ((t) => {
				sleep.transform.localScale = Vector3.one * t;
				sleep.color = Color.Lerp (colorBegin, colorEnd, t);
				sleep.rectTransform.anchoredPosition += new Vector2(0.15f,0.2f);
			})
			.SetCallBack (() => {
				e.Free();
			}).Do ();

		// Sleep reschedules itself every second, so about two icons are alive at once while
		// asleep.
		Tween.Wait (1f, Sleep);

	}
	public void WakeUP(int all){
		ListOfHpLines = new List<Image> ();
		// Creates all copies of HpBase next to it, then hides the template itself.
		for (int i = 0; i < all; i++) {
			Image img=Instantiate(HpBase) as Image;
			img.transform.SetParent(HpBase.transform.parent);
			img.transform.localScale = Vector3.one;
			ListOfHpLines.Add(img);
		}
		HpBase.gameObject.SetActive (false);
		HpArea.SetActive (true);
		IsSleep = false;

		Tween tweenHide = new Tween ();
		tweenHide.SetPlanTime (0.5f)
			.SetMiniUpdate ((t) => {
				Wait.color = Color.Lerp (colorBegin, colorEnd, t);
			})
			.SetCallBack (() => {
				Wait.gameObject.SetActive(false);
			}).Do ();

	}

	public void SetLife(int now,int all){

		// now indexes the pips made by WakeUP, so WakeUP must run first and now must be below the
		// count it was given.
		Image img=ListOfHpLines[now].transform.FindChild("hp").GetComponent<Image>();
		Tween tweenHide = new Tween ();
		tweenHide.SetPlanTime (0.2f)
			.SetMiniUpdate ((t) => {
				img.color = Color.Lerp (colorBegin, colorEnd, t);
			})
			.SetCallBack (() => {
				img.gameObject.SetActive(false);
			}).Do ();

		// Index 0 is the last pip. After 0.3 s the HP area hides over 0.3 s, and Finish then
		// appears over 0.4 s.
		if (now == 0)
		{
			IsOver = true;
			Tween.Wait(0.3f, () =>
			{
				Tween.HidePanel(HpArea, 0.3f, () =>
				{
					Tween.ShowUI(Finish, 0.4f);
				});
			});
		}

	}

	public void ShowFinish(){

	}

	public void BeenHurt(Tween.CallBack call){
		Tween tween=new Tween ();
		tween.SetPlanTime (0.25f)
			.SetMiniUpdate((t)=>{
				// Pulses the icon's scale around 0.8 by up to 0.2 for 0.25 s, then runs call.
				transform.localScale=Vector3.one*(0.8f+Tween.GetCosValueRound(t)*0.2f);
			}).SetCallBack (call).Do ();
	}

	public void ShowWin(float duration){
		Tween tween=new Tween ();

		//UI UP
		Vector3 PosBase=transform.position;
		Vector3 PosNow=Finish.transform.position;

		// Finish moves halfway toward the icon's position over duration seconds.
		Vector3 offset=(PosBase-PosNow)*0.5f;
		tween.SetPlanTime (duration)
			.SetMiniUpdate((t)=>{
				// The -0.2 t term lowers the scale by 0.2 by the end of the tween.
				Finish.transform.localScale=Vector3.one*(1.0f+Tween.GetSinValue(t)*0.2f-0.2f*t);
				Finish.transform.position=PosNow+offset*t;


			}).SetCallBack (() => {
			}).Do ();
		// The sound plays 0.2 s after the move begins.
		Tween.Wait (0.2f, () => {
			MusicManager.GetManager().Play("target");
		});
	}
	public Tween.CallBack DoForButton;

	/// <summary>
	/// DoForButton must be assigned before the button fires.
	/// </summary>
	public void ButtonAction(){
		DoForButton ();
	}

	public Image Wait;
	public Image ImageBase;
	public Button BtnSelectToDestory;
}

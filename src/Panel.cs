using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the pop-up panels. The panel's object is active only while it shows (its prefab is
/// saved inactive), and canvas, which holds its content, scales in and out. Show keeps the
/// callback in rm, which the close button hides with. Clicks count only while clickEnable is set:
/// off during the show and hide animations.
/// </summary>
public class Panel : MonoBehaviour
{
	public GameObject canvas;
	public Button btnClose;

	protected Action rm;
	protected bool clickEnable;

	protected virtual void Start()
	{
		ButtonEvent.AddListener(gameObject, OnClick, ButtonType.Button);
	}

	protected virtual void OnClick(GameObject go)
	{
		if (!clickEnable)
		{
			return;
		}
		// Hide turns clickEnable off, so the subclass's own handling stops here too.
		if (go == btnClose.gameObject)
		{
			Hide(rm);
		}
	}

	public void Show(Action back)
	{
		rm = back;
		clickEnable = false;
		gameObject.SetActive(true);
		Tween.ShowPanel(canvas, 0.4f, () =>
		{
			clickEnable = true;
		});
	}

	public void Hide(Action callback)
	{
		clickEnable = false;
		Tween.HidePanel(canvas, 0.4f, () =>
		{
			gameObject.SetActive(false);
			if (callback != null)
			{
				callback();
			}
		});
	}

	public bool IsShowing()
	{
		return gameObject.activeSelf;
	}

	public void SetClickEnable(bool b)
	{
		clickEnable = b;
	}
}

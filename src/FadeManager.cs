using System;
using UnityEngine;

public class FadeManager : Singleton<FadeManager>
{
	private FadeEffect fade;

	protected override void Init()
	{
		base.Init();
		GameObject gameObject = GameObject.Find("Fade");
		if (!gameObject)
		{
			gameObject = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Fade")) as GameObject);
			gameObject.name = "Fade";
		}
		fade = gameObject.GetComponent<FadeEffect>();
	}

	public void SetSpeed(float speed)
	{
		if ((bool)fade)
		{
			fade.speed = speed;
		}
	}

	public void FadeIn(Action cb)
	{
		if ((bool)fade)
		{
			fade.FadeIn(cb);
		}
	}

	public void FadeOut(Action cb)
	{
		if ((bool)fade)
		{
			fade.FadeOut(cb);
		}
	}
}

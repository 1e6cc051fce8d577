/*
 * During singleton Init it finds the scene object named Fade, or instantiates one from the Fade
 * prefab in Resources and names it Fade, and keeps its FadeEffect. Speed changes and fade requests
 * with completion callbacks are passed to that effect, and every call is skipped when no
 * FadeEffect was found.
 */
using System;
using UnityEngine;

public class FadeManager : Singleton<FadeManager>
{
	private FadeEffect fade;

	protected override void Init()
	{
		base.Init();
		GameObject fadeObject = GameObject.Find("Fade");
		if (!fadeObject)
		{
			fadeObject = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Fade")) as GameObject);
			fadeObject.name = "Fade";
		}
		fade = fadeObject.GetComponent<FadeEffect>();
	}

	public void SetSpeed(float speed)
	{
		if (fade)
		{
			fade.speed = speed;
		}
	}

	public void FadeIn(Action cb)
	{
		if (fade)
		{
			fade.FadeIn(cb);
		}
	}

	public void FadeOut(Action cb)
	{
		if (fade)
		{
			fade.FadeOut(cb);
		}
	}
}

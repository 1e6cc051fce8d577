using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen black cover that fades by speed alpha units per second. It survives scene loads,
/// so a fade out can end in the next scene's fade in.
/// </summary>
public class FadeEffect : MonoBehaviour
{
	public Image image;
	public float speed = 1f;

	private float alpha;
	private float target;
	private bool fading;
	private Action callback;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// From black to clear; the cover is then switched off so it does not catch taps.
	/// </summary>
	public void FadeIn(Action cb)
	{
		Fade(1f, 0f, cb);
	}

	/// <summary>
	/// From clear to black; the cover stays black until the next FadeIn.
	/// </summary>
	public void FadeOut(Action cb)
	{
		Fade(0f, 1f, cb);
	}

	void Fade(float from, float to, Action cb)
	{
		alpha = from;
		target = to;
		callback = cb;
		fading = true;
		image.enabled = true;
		SimpleApi.SetAlpha(image, alpha);
	}

	void Update()
	{
		if (!fading)
		{
			return;
		}
		float step = speed * Time.deltaTime;
		if (alpha < target)
		{
			alpha = Math.Min(alpha + step, target);
		}
		else
		{
			alpha = Math.Max(alpha - step, target);
		}
		SimpleApi.SetAlpha(image, alpha);
		if (alpha == target)
		{
			fading = false;
			image.enabled = target > 0;
			Action cb = callback;
			callback = null;
			if (cb != null)
			{
				cb();
			}
		}
	}
}

/*
 * Map tile for one level. Build sets its collider and grey shader amount from the unlock and pass
 * state. For normal levels, Build also attaches the number object once and lays out the earned
 * stars. Unlock fades the bricks from grey over 0.6 seconds and then enables the collider. Pass
 * records a better star count and either pops the stars in directly or first slides the number
 * forward to make room. Every path ends by invoking the given callback, and each star plays a
 * sound when it appears.
 */
using System;
using UnityEngine;

public class Level : MonoBehaviour
{
	public int id;

	public int star;

	public bool unlock;

	public bool pass;

	public bool normal;

	public GameObject[] starArray;

	public Transform numParent;

	public BoxCollider box;

	public MeshRenderer[] brickMesh;

	public GameObject starEffect;

	private bool buildFlag;

	public void Build()
	{
		// A locked tile cannot be clicked and is fully grey; an unlocked tile has no grey.
		if (!unlock)
		{
			box.enabled = false;
			SetMaterialGrey(1f);
		}
		else
		{
			// In the editor an unlocked tile stays clickable even after it is passed. On devices a
			// passed non-normal tile is disabled.
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				box.enabled = true;
			}
			else if (!normal && pass)
			{
				box.enabled = false;
			}
			else
			{
				box.enabled = true;
			}
			SetMaterialGrey(0f);
		}
		if (normal)
		{
			// buildFlag stops later Build calls from fetching and parenting the number object
			// again.
			if (!buildFlag)
			{
				GameObject numObject = LevelNumManager.GetInstance().Get(id);
				numObject.transform.SetParent(numParent);
				numObject.transform.localScale = Vector3.one;
				numObject.transform.localPosition = Vector3.zero;
				numObject.layer = base.gameObject.layer;
			}
			if (star == 0)
			{
				numParent.localPosition = new Vector3(0f, numParent.localPosition.y, 0f);
			}
			else
			{
				numParent.localPosition = new Vector3(0f, numParent.localPosition.y, 0.14f);
				for (int i = 0; i < star; i++)
				{
					// Stars are centred on x = 0 with 0.3 spacing. For star = 3 the positions are
					// -0.3, 0 and 0.3; for star = 1 the position is 0.
					float x = i * 0.3f + 0.15f - star * 0.15f;
					starArray[i].transform.localPosition = new Vector3(x, starArray[i].transform.localPosition.y, starArray[i].transform.localPosition.z);
					starArray[i].transform.localScale = Vector3.one;
				}
			}
		}
		if (starEffect)
		{
			starEffect.SetActive(value: false);
		}
		buildFlag = true;
	}

	public void Unlock(Action callback)
	{
		// A tile that is already unlocked or passed skips the animation and calls back at once.
		if (unlock || pass)
		{
			DoCallback(callback);
			return;
		}
		unlock = true;
		new Tween().SetPlanTime(0.6f).SetMiniUpdate(delegate(float t)
		{
			SetMaterialGrey(1f - t);
		}).SetCallBack(delegate
		{
			if (starEffect)
			{
				starEffect.SetActive(value: true);
			}
			DoCallback(callback);
			box.enabled = true;
		})
			.Do();
	}

	public void Pass(int starNum, Action callback)
	{
		if (!normal)
		{
			pass = true;
			box.enabled = false;
			DoCallback(callback);
		}
		else if (starNum == 0 || (pass && star >= starNum))
		{
			DoCallback(callback);
		}
		else
		{
			pass = true;
			// If stars were already shown, the number is already offset and the stars appear
			// directly. Otherwise the number first slides to z = 0.14, the same offset Build uses.
			if (star > 0)
			{
				star = starNum;
				ShowStar(callback);
			}
			else
			{
				star = starNum;
				MoveNum(callback);
			}
		}
	}

	public void HideStar()
	{
		foreach (GameObject starObject in starArray)
		{
			starObject.transform.localScale = Vector3.zero;
		}
	}

	private void ShowStar(Action callback)
	{
		float delay = 0.2f;
		for (int i = 0; i < star; i++)
		{
			float x = i * 0.3f + 0.15f - star * 0.15f;
			starArray[i].transform.localPosition = new Vector3(x, starArray[i].transform.localPosition.y, starArray[i].transform.localPosition.z);
			int index = i;
			Tween.Wait(i * delay, delegate
			{
				Tween.ShowPanel(starArray[index], 0.3f, null);
				MusicManager.GetManager().Play("target");
			});
		}
		// Star i pops in at i × 0.2 s, and the callback runs 0.2 s after the last slot, e.g. at
		// 0.8 s for three stars.
		Tween.Wait(delay * star + 0.2f, delegate
		{
			DoCallback(callback);
		});
	}

	private void MoveNum(Action callback)
	{
		float dis = 0.14f;
		new Tween().SetPlanTime(0.3f).SetMiniUpdate(delegate(float t)
		{
			numParent.localPosition = new Vector3(numParent.localPosition.x, numParent.localPosition.y, dis * t);
		})
			.SetCallBack(delegate
			{
				ShowStar(callback);
			})
			.Do();
	}

	private void Start()
	{
		Build();
	}

	private void SetMaterialGrey(float alpha)
	{
		foreach (MeshRenderer meshRenderer in brickMesh)
		{
			// Values are clamped to 0..1. Build uses 1 for locked and 0 for unlocked, and the
			// Unlock tween moves it from 1 to 0.
			meshRenderer.material.SetFloat("_LuminosityAmount", Mathf.Clamp(alpha, 0f, 1f));
		}
	}

	private void DoCallback(Action callback)
	{
		if (callback != null)
		{
			callback();
		}
	}
}

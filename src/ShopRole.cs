/*
 * A shop item that hosts one role model, a lazily created "new unlock" flag, and tween-driven
 * effects. Setting ID fetches the model from RoleModelManager and parents it scaled by four and
 * turned 180 degrees. Trigger enter and exit tween local z toward 0 or 4. Jump and Turn chain Up
 * and Down, which share the initialPos and height fields.
 */
using UnityEngine;
using System;

public class ShopRole : MonoBehaviour {
	int id;
	public bool trigger;

	public delegate void TriggerDel(GameObject go);
	public TriggerDel del;

	public Animation anim;

	public GameObject role {
		get; private set;
	}

	public bool unlock;
	private bool newUnlock = false;

	// new unlock obj
	private GameObject newUnlockObj;
	public bool NewUnlock {
		get {
			return newUnlock;
		}
		set {
			// Creates the flag first, so the setter works even before Start.
			LoadNewUnlockObj();

			newUnlockObj.SetActive(value);
			newUnlock = value;
		}
	}

	void Start() {
		// used for animation
		GetAnimation ();

		LoadNewUnlockObj();
	}

	private void LoadNewUnlockObj() {
		// Idempotent: the flag is created at most once.
		if (newUnlockObj) {
			return;
		}
		newUnlockObj = GameObject.Instantiate(Resources.Load("Prefabs/NewRoleUnlockFlag")) as GameObject;
		newUnlockObj.transform.SetParent(this.transform);
		newUnlockObj.transform.localPosition = Vector3.zero;
		newUnlockObj.transform.localScale = Vector3.one;
		newUnlockObj.SetActive(false);
	}

	public int ID {
		get {
			return id;
		}
		set {
			// The model loads only when the id changes; since the default is 0, assigning 0 loads
			// nothing.
			if (id != value) {
				id = value;
				role = Singleton<RoleModelManager>.Instance.GetRoleModel (value);
				if (role) {
					role.transform.SetParent (this.transform);
					role.transform.localPosition = Vector3.zero;
					// Multiplies the model's existing scale rather than setting an absolute one.
					role.transform.localScale *= 4f;
					role.transform.localEulerAngles = new Vector3(0, 180f, 0);
				}
			}
		}
	}

	void GetAnimation ()
	{
		anim = this.gameObject.GetComponentInChildren<Animation>();
	}

	/// <summary>
	/// Set during the exit tween so a concurrent enter tween stops writing z.
	/// </summary>
	bool exit = false;

	void OnTriggerEnter(Collider c) {
		if (!trigger) {
			return;
		}
		if (del != null) {
			del (this.gameObject);
		}
		Tween move = new Tween();
		float initZ = this.transform.localPosition.z;
		move.SetPlanTime (0.3f).SetMiniUpdate ((float t) => {
			if (!exit) {
				float z = Mathf.Lerp(initZ, 0f, t);
				this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, z);
			}
		}).SetCallBack(null).Do ();
	}

	void OnTriggerExit(Collider c) {
		if (!trigger) {
			return;
		}
		exit = true;
		Tween move = new Tween();
		float scale = this.transform.localScale.x;
		float initZ = this.transform.localPosition.z;
		move.SetPlanTime (0.3f).SetMiniUpdate ((float t) => {
			float z = Mathf.Lerp(initZ, 4f, t);
			this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, z);
		}).SetCallBack(() => {
			exit = false;
		}).Do ();
	}

	private bool jumping = false;
	private bool turning = false;
	private Vector3 initialPos;
	private float height;

	/// <summary>
	/// Two hops made of four 0.2 s tweens, 0.8 s in all; calls made while a jump is running are
	/// ignored.
	/// </summary>
	public void Jump(float height, Action callback) {
		if (jumping) {
			return;
		}
		initialPos = this.transform.localPosition;
		this.height = height;
		jumping = true;
		Up(delegate {
			Down(delegate {
				Up (delegate {
					Down(delegate {
						jumping = false;
						if (callback != null) {
							callback();
						}
					}, 0.2f);
				}, 0.2f);
			}, 0.2f);
		}, 0.2f);
	}

	public void Turn(float time, float height, Action callback) {
		if (turning) {
			return;
		}
		initialPos = this.transform.localPosition;
		this.height = height;
		Vector3 initialRot = this.transform.localEulerAngles;
		turning = true;
		Tween t = new Tween();
		t.SetPlanTime(time).SetMiniUpdate((float u) => {
			// One full spin over time, with a single Up and Down hop of time / 2 each; the end
			// callback restores the exact starting rotation.
			float z = Mathf.Lerp(0f, 359.99f, u);
			this.transform.localEulerAngles = new Vector3(initialRot.x, z , initialRot.z);
		}).SetCallBack(() => {
			this.transform.localEulerAngles = initialRot;
			if (callback != null) {
				callback();
			}
			turning = false;
		}).Do();

		Up(delegate {
			Down (null, time / 2);
		}, time / 2);
	}

	/// <summary>
	/// Looks up the Animation lazily in case Start has not run.
	/// </summary>
	public void Play() {
		if (!anim) {
			GetAnimation ();
		}
		if (anim) {
			anim.Play();
		}
	}

	public void Stop() {
		if (!anim) {
			GetAnimation ();
		}
		if (anim) {
			anim.Stop();
		}
	}

	private void Up(Action callback, float time = 0.2f) {
		Tween move = new Tween();
		Vector3 scale = this.transform.localScale;
		move.SetPlanTime(time).SetMiniUpdate((float t) => {
			float b = t * Mathf.PI;
			// Squash: at t 0.5, cos(pi) = -1 gives height scale 0.8 times scale.x, while width and
			// depth peak at 1.1 times scale.y.
			float scaleY = scale.x * (0.9f + Mathf.Cos (b * 2) * 0.1f);
			float scaleZ = scale.y * (1f + Mathf.Sin(b) * 0.1f);
			this.transform.localScale = new Vector3(scaleZ, scaleY, scaleZ);

			// Rising with easing out: t 0 gives 0, t 0.5 gives 0.75h, t 1 gives h.
			float y = initialPos.y + height * (2f * t - t * t);
			this.transform.localPosition = new Vector3(initialPos.x, y, initialPos.z);
		}).SetCallBack(() => {
			if (callback != null) {
				callback();
			}
		}).Do();
	}

	private void Down(Action callback, float time = 0.2f) {
		Tween move = new Tween();
		move.SetPlanTime(time).SetMiniUpdate((float t) => {
			// Falling with easing in: y goes from h through 0.75h at t 0.5 to the start height at
			// t 1.
			float y = initialPos.y + height * (1 - t * t);
			this.transform.localPosition = new Vector3(initialPos.x, y, initialPos.z);
		}).SetCallBack(() => {
			if (callback != null) {
				callback();
			}
		}).Do();
	}
}

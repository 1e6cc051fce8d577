/*
 * Base class for collectible ground props. Start begins a repeating wobble of the Obj child, and
 * Update turns the prop one degree per frame. When a Role enters the trigger, the prop is marked
 * used, hides Bottom, plays its sound and calls the overridable Work. SetHolderTime runs the
 * lifetime: if it ends without a pickup, the prop closes and calls the finish callback. A
 * countdown image covers the last 10 s. IsTimeOver is the shared flag that stops pickup, expiry
 * and countdown from each acting after the prop is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class Prop : MonoBehaviour
{
    public int StaticID;
    public GameObject Obj;
    public GameObject Bottom;
    public GameObject TimeCount;
    public Image TimeCountImg;
    Tween tweenTimeWait;
    protected Tween.CallBack DoAtFinish;
    public bool IsTimeOver = false;
    protected Effect effect;
    protected PropEffect propEffect;    
    void Start()
    {
        Shake();
    }
    void Shake()
    {
        if (IsTimeOver)
        {
            return;
        }
        float sx, sy;
        Vector3 baseScale = Obj.transform.localScale;
        Tween twShake = new Tween();
        twShake.SetPlanTime(1.2f).SetMiniUpdate((t) =>
        {
            // The wobble amplitude fades with (1−t). x and z share one input while y's input is
            // shifted by 0.5, so the two axes swing out of step.
            sx = Tween.GetSinValueRound(t * 2) * 0.5f * (1f - t) + 1;
            sy = Tween.GetSinValueRound(t * 2 + 0.5f) * 0.35f * (1f - t) + 1;
            Obj.transform.localScale = new Vector3(baseScale.x * sx, baseScale.y * sy, baseScale.z * sx);
        }).SetCallBack(() =>
        {
            Obj.transform.localScale = baseScale;
            // The integer Random.Range excludes its maximum, so the next wobble waits 3, 4 or 5 s.
            Tween.Wait(UnityEngine.Random.Range(3, 6), Shake);
        }).Do();
    }
    void Update()
    {
        transform.Rotate(0, 1, 0);
    }
    public void OnTriggerEnter(Collider other)
    {
        if (IsTimeOver)
        {
            return;
        }
        Role role = other.gameObject.GetComponent<Role>();
        if (null != role)
        {
            IsTimeOver = true;
            Bottom.SetActive(false);
            //效果
            MusicManager.GetManager().Play("prop/" + StaticID, transform.position);
            Work(role);

            GetComponent<Collider>().enabled = false;
            if (tweenTimeWait != null)
            {
                // Cancels the pending start of the countdown display. The lifetime tween keeps
                // running, but its callback returns early because IsTimeOver is set.
                tweenTimeWait.Remove();
            }
        }
    }

    public void SetUI()
    {
    }
    public virtual void Work(Role role)
    {

    }
    public void InitByInfo(InfoProp ip)
    {
        StaticID = ip.StaticID;
    }
    public void SetFinish(Tween.CallBack call)
    {
        DoAtFinish = call;
    }

    public void SetHolderTime(float time)
    {
        Tween twWait = new Tween();
        twWait.SetPlanTime(time).SetMiniUpdate((t) =>
        {
            // The lifetime pauses while the ground is not playing.
            twWait.IsHolding = !GameControl.Instance.ground.IsPlaying;
        }).SetCallBack(() =>
        {
            if (IsTimeOver)
            {
                return;
            }
            IsTimeOver = true;
            Close();
            DoAtFinish();
        }).Do();

        // With a 25 s hold, the countdown appears after 15 s and runs for the last 10 s. Holds of
        // 10 s or less show it from the start.
        if (time > 10f)
        {
            tweenTimeWait = new Tween();
            tweenTimeWait.SetPlanTime(time - 10f).SetMiniUpdate((t) =>
            {
                tweenTimeWait.IsHolding = !GameControl.Instance.ground.IsPlaying;
            }).SetCallBack(() =>
            {
                ShowTimeCount(10f);
            }).Do();
        }
        else
        {
            ShowTimeCount(time);
        }

    }
    void ShowTimeCount(float time)
    {
        if (IsTimeOver)
        {
            return;
        }
        TimeCount.SetActive(true);
        Tween twTime = new Tween();
        twTime.SetPlanTime(time).SetMiniUpdate((t) =>
        {
            twTime.IsHolding = !GameControl.Instance.ground.IsPlaying;
            if (null == TimeCountImg)
            {
                return;
            }
            // The fill drains from full to empty over the countdown.
            TimeCountImg.fillAmount = 1f - t;
        }).SetCallBack(() =>
        {

        }).Do();
    }

    public void Close()
    {
        if (null == gameObject)
        {
            return;
        }
        Tween twSizeChange = new Tween();
        gameObject.GetComponent<Collider>().enabled = false;
        twSizeChange.SetPlanTime(0.3f).SetMiniUpdate((t) =>
        {
            // The current scale is multiplied every frame, so the shrink compounds until Destroy
            // runs at 0.3 s.
            transform.localScale *= (1 - t);
        }).SetCallBack(() =>
        {
            GameObject.Destroy(gameObject);
        }).Do();

    }
    protected void AddEffect(Role role, float time, string effectPath)
    {
        // role.AddEffect gets an open action and a close action. Open fetches the effect and binds
        // its PropEffect to the role with effect.Free as its free call, then opens it. Close
        // closes that PropEffect.
        role.AddEffect(this, time, () =>
        {
            //显示效果
            effect = EffectManager.GetCtrl().GetEffect(effectPath);
            //效果图标
            propEffect = effect.EffectObject.GetComponent<PropEffect>();
            propEffect.SetRoleAbout(role);
            propEffect.SetFreeCall(effect.Free);
            propEffect.Open();
        }, () =>
        {
            propEffect.Close();
        });
    }

}

/*
 * A spinning, timed brick that ends in one of two ways. It shatters into nine physics cubes when a
 * BrickWork object enters its trigger with a touch callback set, or when the game reaches WIN.
 * Otherwise it pops and shrinks away once its lifetime runs out. IsWorkingEnd lets only the first
 * ending run and keeps Ground.BrickCountOnGround from dropping twice. InitBreakCubes must run
 * before any shatter.
 */
using UnityEngine;

public class Brick : MonoBehaviour {
    void Start() { }

    private Tween.CallBack OnTouch;
    private Tween.CallBack OnClear;

    public Color CubesColor;
    public GameObject[] BreakCubes = new GameObject[9];

    /// <summary>
    /// Clones the child named Cube nine times, giving each a light Rigidbody and hiding it, then
    /// destroys the template.
    /// </summary>
    public virtual void InitBreakCubes() {
        GameObject b = transform.FindChild("Cube").gameObject;
        for(int i = 0; i < 9; i++) {
            BreakCubes[i] = Instantiate(b);
            BreakCubes[i].transform.SetParent(transform);
            Rigidbody rigidbody = BreakCubes[i].AddComponent<Rigidbody>();
            rigidbody.mass=0.1F;
            BreakCubes[i].SetActive(false);
        }
        Destroy(b);
    }
    
    float TimeCount = 0f;
    float TimeLength;

    bool IsWorkingEnd = false;

    void Update() {
        if (IsWorkingEnd) return;
        if (GameControl.GameState == GameControl.STATE.WIN)
        {
            BreakOff();
        }
        this.transform.Rotate(0, 0, 2);
        TimeCount += Time.deltaTime;
        if (TimeCount > TimeLength) {
            Clear();
        }
    }


    /// <summary>
    /// TimeLength stays 0 until this is called, so a brick without a lifetime clears as soon as any
    /// time passes.
    /// </summary>
    public void SetLifeTime(float p) {
        TimeLength = p;
    }
    public void SetOnTouch(Tween.CallBack tcb) {
        OnTouch = tcb;
    }


    /// <summary>
    /// Shatters only when a touch callback has been set and the brick is not already ending;
    /// otherwise a trigger hit disables the collider and nothing else happens.
    /// </summary>
    public void Work() {
        if(OnTouch != null && !IsWorkingEnd) {
            OnTouch.Invoke();
            BreakOff();
        }
    }

    public void OnTriggerEnter(Collider other) {
        BrickWork brickWork = other.gameObject.GetComponent<BrickWork>();
        if(null != brickWork) {
            gameObject.GetComponent<Collider>().enabled = false;
            Work();
        }
    }

    void BreakOff() {
        IsWorkingEnd = true;
        for (int i = 0; i < 9; i++) {
            // The piece is parented first so localPosition places it relative to the brick, then
            // unparented so it survives Destroy(gameObject) below.
            BreakCubes[i].transform.SetParent(transform);
            BreakCubes[i].transform.localScale = Vector3.one * 0.25f;
            BreakCubes[i].transform.localPosition = MonsterManager.BrickBreakPosition[i];
            BreakCubes[i].SetActive(true);
            BreakCubes[i].transform.SetParent(null);
            GameObject gb = BreakCubes[i];
            Tween.Wait(0.5f, () =>
            {
                Tween bTween = new Tween();
                bTween.SetPlanTime(1.5F).SetMiniUpdate((t) =>
                {
                    // Using 1.001 - t keeps the scale just above zero at the end (0.00025 at t =
                    // 1) before the piece is destroyed.
                    gb.transform.localScale = Vector3.one * 0.25F * (1.001f - t);
                }).SetCallBack(() =>
                {
                    Destroy(gb);
                }).AllowStop(false).Do();
                }
            );
        }
        MusicManager.GetManager().Play("brick_break");
        Destroy(gameObject);
        Ground.BrickCountOnGround--;
    }
    public void Clear() {
        if (IsWorkingEnd) return;
        IsWorkingEnd = true;
        Tween MyTween = new Tween();
        Vector3 size = transform.localScale;
        Ground.BrickCountOnGround--;
        // The factor sin(πt) + 1 - t is 1 at t 0, 1.5 at t 0.5 and 0 at t 1, so the brick swells
        // once and then vanishes.
        MyTween.SetPlanTime(0.5F).SetMiniUpdate((t) => {
            transform.localScale = size * (Mathf.Sin(Mathf.PI * t) + 1 - t);
        }).SetCallBack(() => { Destroy(this.gameObject); }).Do();
    }
}

public class BrickLandmine : Brick {
    Color DarkColor = new Color(0.15f, 0.15f, 0.15f, 1.0f);
    Color LightColor = new Color(1.0f, 0.95f, 0.8f, 1.0f);
    public override void InitBreakCubes() {
        base.InitBreakCubes();
        for(int i = 0; i < 9; i++) {
            // Even indices get the dark colour and odd ones the light, giving five dark pieces and
            // four light ones.
            BreakCubes[i].GetComponent<Renderer>().material.color = i % 2 ==0? DarkColor:LightColor;
        }
    }
}

/*
 * Makes an object trail a target with a fixed delay and manages a Star that switches between
 * following and loose physics. While Enable is set, FixedUpdate faces the target and moves to the
 * oldest of STEP recorded target positions. SetFollow places the object behind the target and
 * starts following. DoAtDie drops the Star into physics, and DoAtRelife flies it back and
 * reattaches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FollowStar : MonoBehaviour
{
    public GameObject ObjFollow;
    public GameObject Star;
    public GameObject Light;
    public GameObject MiniStar;
    private bool Enable = false;

    private const int STEP = 7;
    /// <summary>
    /// Must hold STEP entries before FixedUpdate runs, since RemoveAt(0) on an empty list throws;
    /// StartToFollow fills it.
    /// </summary>
    private List<Vector3> ListOfPositions = new List<Vector3>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        if (!Enable)
            return;

        transform.LookAt(ObjFollow.transform);
        PositionChange();
    }

    void StartToFollow()
    {
        ListOfPositions.Clear();
        for (int i = 0; i < STEP; i++)
        {
            // Seeding with the object's own position keeps it still for the first six steps; after
            // that it always sits six physics steps behind the target.
            ListOfPositions.Add(transform.position);
        }
    }

    private void PositionChange()
    {
        ListOfPositions.RemoveAt(0);
        ListOfPositions.Add(ObjFollow.transform.position);
        this.transform.position = ListOfPositions[0];
    }

    public void SetFollow(GameObject obj, float Dis)
    {
        ObjFollow = obj;
        this.transform.SetParent(obj.transform);
        this.transform.localPosition = Vector3.zero;
        this.transform.localRotation = new Quaternion();
        // After the local rotation is reset, this moves the object Dis units behind the target
        // along the target's facing. Unparenting then keeps that world position.
        transform.Translate(Vector3.back * Dis);
        Star.transform.localRotation = new Quaternion();
        this.transform.SetParent(null);
        DoFollow();
    }

    public void SetFollow(GameObject obj)
    {
        ObjFollow = obj;
        for (int i = 0; i < ListOfPositions.Count; i++)
        {
            // Retargets without changing Enable, filling the history with points spaced from the
            // current position to the target at (i+1)/Count. With 7 entries the first is 1/7 of
            // the way and the last is the target itself.
            ListOfPositions[i] = Vector3.Lerp(transform.position, obj.transform.position, (i + 1f) / ListOfPositions.Count);
        }
    }

    public void DoFollow()
    {
        Enable = true;
        Light.SetActive(true);
        MiniStar.SetActive(true);
        Star.GetComponent<Animator>().enabled = true;
        // While following, the Star is kinematic, with gravity and collider off, so physics cannot
        // pull it away.
        Star.GetComponent<Collider>().enabled = false;
        Star.GetComponent<Rigidbody>().useGravity = false;
        Star.GetComponent<Rigidbody>().isKinematic = true;
        StartToFollow();
    }

    public void StopFollow()
    {
        Enable = false;
        Star.transform.SetParent(transform);
        Star.transform.localPosition = Vector3.zero;
        Star.transform.localScale = Vector3.one;
    }

    public void DoAtDie()
    {
        Enable = false;
        Light.SetActive(false);
        MiniStar.SetActive(false);
        // Detaches the Star and restores gravity, collider and dynamic physics so it falls on its
        // own.
        Star.transform.SetParent(null);
        Star.GetComponent<Animator>().enabled = false;
        Star.GetComponent<Rigidbody>().useGravity = true;
        Star.GetComponent<Rigidbody>().isKinematic = false;
        Star.GetComponent<Collider>().enabled = true;
    }

    public void DoAtRelife()
    {
        Star.GetComponent<Rigidbody>().useGravity = false;
        Star.GetComponent<Rigidbody>().isKinematic = true;
        Star.GetComponent<Collider>().enabled = false;
        // Physics is turned off first so the flight is not disturbed. The curve bends through a
        // point at height 10 above the Star's x and z, then the arrival callback reattaches it and
        // resumes following.
        Tween.MoveBezier(Star, Star.transform.position, new Vector3(Star.transform.position.x,10f,Star.transform.position.z), transform.position, 2f,
        () =>
        {
            Light.SetActive(true);
            MiniStar.SetActive(true);
            Star.transform.SetParent(transform);
            Star.transform.localPosition = Vector3.zero;
            Star.GetComponent<Animator>().enabled = true;
            Star.transform.localRotation = new Quaternion();
            Enable = true;
        });
    }
}

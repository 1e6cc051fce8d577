/*
 * Launches any playing Role that enters this trigger, then bobs the brick up 0.3 units and back
 * down, 0.15 s each way.
 */
using UnityEngine;

public class GroundJumpBrick : MonoBehaviour {

    Vector3 PushDis = new Vector3(0, 0.3f, 0);
    void Start () {
	
	}
	
	void Update () {
	
	}
    public void OnTriggerEnter(Collider other)
    {
        Role role = other.gameObject.GetComponent<Role>();
        if (null == role)
        {
            return;
        }
        // A role that is not playing passes through with no jump and no bob.
        if (role.IsPlaying) {
            role.DoJump(null);
            DoPush();
        }
    }
    void DoPush() {

        // The collider stays off for the whole 0.3 s up-and-down, so one touch cannot start
        // several jumps; Back turns it on again at the end.
        gameObject.GetComponent<Collider>().enabled = false;
        Tween t = new Tween();
        Vector3 From = transform.position;
        t.SetPlanTime(0.15f).SetMiniUpdate((x) => {
            transform.position = From + PushDis * x;
        }).SetCallBack(Back).DoFixed();
    }

    void Back() {
         
        Tween t = new Tween();
        // Starts from the raised position, so moving down by PushDis returns the brick to where
        // DoPush began.
        Vector3 From = transform.position;
        t.SetPlanTime(0.15f).SetMiniUpdate((x) => {
            transform.position = From - PushDis * x;
        }).SetCallBack(()=> {
            gameObject.GetComponent<Collider>().enabled = true;
        }).DoFixed();
    }

}

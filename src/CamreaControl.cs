/*
 * Moves a camera rig between staged views and, while following is on, tracks a role. This
 * component's transform is the rig, and GameCamera has its local position, rotation and field of
 * view tweened. SetRoleLookAt and SetOffsetX must run before following, because Update reads
 * myRole and the anchors that SetOffsetX captures. BackToRelife and CameraBackToReady close
 * following first, CameraMoveToWin closes it after starting its tween, and ForwardToPlay reopens
 * it when done. DoShake's offset is applied only inside the following branch of Update.
 */
using UnityEngine;

//All Camera Moves
public class CamreaControl : MonoBehaviour
{
    //Combine camera object
    public Camera GameCamera;

    public Role myRole;

    private Vector3 Position = new Vector3(0, 15, -55);      //其他场景中使用的镜头位置
    private Vector3 WinPosition = new Vector3(0f, -7.55f, 16.7f); //竖屏 
    private Vector3 PlayLocalPosition = new Vector3(0f, 8f, -20.9f);  //Local Position to Role
    private float DirForView = 28f; //Angle

    /// <summary>
    /// Only the z component is used; x and y come from the offsets below.
    /// </summary>
    private Vector3 FollowDis; //The distance between Camera and Role while Following

    public bool IsFollowing;//Is FollowSwitch

    /// <summary>
    /// Update keeps the camera x at the anchor plus 0.85 of the role's drift from it: with an
    /// anchor of 0 and a role at x 10, the camera sits at 8.5.
    /// </summary>
    private float MoveOffsetX;//Loca the postion as x of the role
    private float MoveOffsetY;

    private Vector3 ShakePosition = Vector3.zero;

    /// <summary>
    /// Shifts the play and win targets in opposite directions; the change affects only later
    /// transitions and DoAtBegin.
    /// </summary>
    public void DisFix(Vector3 v)
    {
        PlayLocalPosition += v;
        WinPosition -= v;
    }

    public void SetRoleLookAt(Role role)
    {
        myRole = role;
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (IsFollowing)
        {
            Vector3 FollowPos = myRole.transform.position + FollowDis;
            transform.position = new Vector3(MoveOffsetX + (myRole.transform.position.x - MoveOffsetX) * 0.85f,
                MoveOffsetY, FollowPos.z) + ShakePosition;
        }
    }

    /// <summary>
    /// Snapshots the current rig: it sets the follow anchors and overwrites Position, which
    /// CameraBackToReady and CameraMoveToShare later return to.
    /// </summary>
    public void SetOffsetX()
    {
        MoveOffsetX = myRole.transform.position.x;
        MoveOffsetY = transform.position.y;
        Position = transform.position;
        FollowDis = transform.position - myRole.transform.position;
    }

    public void FollowOpen()
    {
        IsFollowing = true;
    }

    public void FollowClose()
    {
        IsFollowing = false;
    }

    public void BackToRelife(Tween.CallBack call)
    {
        FollowClose();
        Tween tween = new Tween();
        tween
            .SetPlanTime(1.5f)
            .SetMiniUpdate((float t) =>
            {
                // Translate works in the camera's own space by default, so each step moves it
                // along its local back axis by the difference between t and tween.OverPart, times
                // 6.
                GameCamera.transform.Translate((t - tween.OverPart) * Vector3.back * 6);
            })
            .SetCallBack(call)
            .Do();
    }

    public void ForwardToPlay()
    {
        Tween tween = new Tween();
        tween
            .SetPlanTime(2f)
            .SetMiniUpdate((float t) =>
            {
                GameCamera.transform.Translate((t - tween.OverPart) * Vector3.forward * 6);
            })
            .SetCallBack(FollowOpen)
            .Do();
    }

    public void CameraBackToReady(Tween.CallBack call = null)
    {
        FollowClose();

        Tween tween = new Tween();
        Vector3 Now = transform.position;
        // Every property is interpolated linearly from its value at call time. For example, a
        // field of view of 45 gives Size 15 and reaches 52.5 at t 0.5.
        Vector3 Dis = Position - Now;
        Quaternion qEnd = new Quaternion();
        qEnd = Quaternion.AngleAxis(DirForView, Vector3.right);
        Quaternion qBegin = GameCamera.transform.rotation;
        Vector3 NowLocal = GameCamera.transform.localPosition;
        Vector3 LocalDis = PlayLocalPosition - NowLocal;
        float FieldNow = GameCamera.fieldOfView;
        float Size = 60 - FieldNow;
        tween
            .SetPlanTime(0.8f)
            .SetMiniUpdate((float t) =>
            {
                GameCamera.transform.localPosition = NowLocal + LocalDis * t;
                GameCamera.transform.rotation = Quaternion.Lerp(qBegin, qEnd, t);
                transform.position = Now + Dis * t;
                GameCamera.fieldOfView = FieldNow + Size * t;
            })
            .SetCallBack(call)
            .Do();
    }

    public void DoAtBegin()
    {
        GameCamera.transform.localPosition = PlayLocalPosition;
        GameCamera.transform.rotation = Quaternion.AngleAxis(DirForView, Vector3.right);
        GameCamera.fieldOfView = 60f;
    }

    public void CameraMoveToWin(Tween.CallBack call)
    {
        Tween tween = new Tween();
        Vector3 Now = transform.position;
        // The win target is relative to the role's current position, and the rotation goes to
        // identity.
        Vector3 Dis = myRole.transform.position + WinPosition - Now;
        Quaternion qEnd = new Quaternion(0, 0, 0, 1);
        Quaternion qBegin = GameCamera.transform.rotation;
        tween
            .SetPlanTime(1f)
            .SetMiniUpdate((float t) =>
            {
                transform.position = Now + Dis * t;
                GameCamera.transform.rotation = Quaternion.Lerp(qBegin, qEnd, t);
        })
            .Do();
        FollowClose();
        // call goes to a separate 0.75-second Tween.Wait rather than to the one-second move tween.
        Tween.Wait(.75f, call);
    }

    public void CameraMoveToShare(Tween.CallBack call)
    {
        Vector3 Now = transform.position;
        Vector3 Dis = Position - Now;
        Quaternion qEnd = new Quaternion();
        qEnd = Quaternion.AngleAxis(27, Vector3.right);
        Quaternion qBegin = GameCamera.transform.rotation;
        Vector3 NowLocal = GameCamera.transform.localPosition;
        Vector3 LocalDis = new Vector3(0f, 13f, -26f) - NowLocal;
        Tween tween = new Tween();
        float Size = 45 - GameCamera.fieldOfView;
        float FieldNow = GameCamera.fieldOfView;

        tween
            .SetPlanTime(0.6f)
            .SetMiniUpdate((float t) =>
            {
                GameCamera.transform.localPosition = NowLocal + LocalDis * t;
                GameCamera.transform.rotation = Quaternion.Lerp(qBegin, qEnd, t);
                transform.position = Now + Dis * t;
                GameCamera.fieldOfView = FieldNow + Size * t;
            })
            .SetCallBack(call)
            .Do();
    }

    public void DoShake(float time, int v = 1)
    {
        Tween tween = new Tween();
        float min = -.1f * v;
        float max = .1f * v;
        // The duration is stretched by 1 + v/2, so v 1 gives 1.5 times and v 2 gives 2 times; the
        // amplitude is ±0.1·v.
        time = time * (1 + v * .5f);
        float x = Random.Range(min, max);
        float y = Random.Range(min, max);
        float z = Random.Range(min, max);

        float Dir = -1;
        tween
            .SetPlanTime(time)
            .SetMiniUpdate((float t) =>
            {
                // Each step multiplies the offsets by -(1-t), flipping their sign and shrinking
                // them: x 0.1 at t 0.5 becomes -0.05. The factor is 0 at t 1.
                Dir = -1 * (1 - t); 
                x *= Dir;
                y *= Dir;
                z *= Dir;

                ShakePosition = new Vector3(x, y, z);

            })
            .SetCallBack(()=>
            {
                // Clears the offset so no residue remains after the shake.
                ShakePosition = Vector3.zero;
            })
            .Do();
    }


}

/*
 * Slides at its own height to a point above the role over 1 s, then drops to the role's height
 * over 0.3 s. On arrival it plants a copy of LandmineBase unless the shot has already been marked
 * over.
 */
using UnityEngine;

public class BulletLandmine : Bullet
{
    public Landmine LandmineBase;

    Role role;
    public delegate void SetLandmine(Landmine s);
    public SetLandmine DoSetLandmine;

    static Vector3 dir = new Vector3(0, 0, 30);
    public override void Fire(Role role)
    {
        this.role = role;
        Vector3 From = this.transform.position;
        Vector3 End = new Vector3(role.transform.position.x, From.y, role.transform.position.z);
        Vector3 Dis = End - From;
        Tween MyTween = new Tween();
        MyTween.SetPlanTime(1).SetMiniUpdate((t) =>
        {
            transform.position = From + (Dis * t);
            transform.Rotate(dir);
            transform.LookAt(End);
        }).SetCallBack(() =>
        {
            From = transform.position;
            End = new Vector3(From.x, role.transform.position.y, From.z);
            Dis = End - From;
            Tween MyTween2 = new Tween();
			MyTween2.SetPlanTime(0.3F).SetMiniUpdate((t) =>
			{
				// Using t squared makes the drop speed up as it falls.
				transform.position = From + (Dis * t*t);
			}).SetCallBack(AfterMove).Do();
        }).Do();
    }

    public override void DoAfterMove()
    {
        if(!IsOver)
        CreateLandmine();
    }

    public void CreateLandmine()
    {
        Landmine landmine = Instantiate(LandmineBase);

        // DoSetLandmine is called without a null check, so the owner must assign it first.
        DoSetLandmine(landmine);

        landmine.transform.position = this.transform.position;
        landmine.gameObject.SetActive(true);
        landmine.transform.SetParent(GameControl.Instance.ground.ObjectHolder.transform);

        Vector3 TempNow = this.transform.position;
        Vector3 TempSize = landmine.transform.localScale;
        Tween MyTween = new Tween();
        // The height snaps to 0.5 plus half the ground height at that spot, so a ground height of
        // 2 puts the mine at y 1.5, the same level that areas use.
        landmine.transform.position = new Vector3(TempNow.x, 0.5F, TempNow.z) + 
            Vector3.up * (0.5F * GameControl.Instance.ground.RoleSys.GroundEffectInfo.GetPositionHeight(TempNow));
		MyTween.SetPlanTime(0.5F).SetMiniUpdate((t) =>
		{
			landmine.transform.localScale = TempSize * (Tween.GetSinValue(t) + t);
		}).Do();
    }
}

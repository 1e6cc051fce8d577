/*
 * Lobs a flame shot on a fixed arc with its control point 5 units above the midpoint, landing just
 * below the role. The flight ends through AfterMove, which calls DoAfterMove.
 */
using UnityEngine;

public class BulletFlame : Bullet
{
    Role role;
    public override void Fire(Role role)
    {
        this.role = role;
        IsShooting = true;

        Vector3 From = this.transform.position;
        Vector3 End = role.transform.position + new Vector3(0F, -0.25f, 0);
        Vector3 Middle = (this.transform.position + role.transform.position) * 0.5f + new Vector3(0, 5, 0);

        Tween MyTween = new Tween();
        float tempTime = Vector3.Distance(From, End) / Speed;

        LookAtPoint = End;
        MyTween.SetPlanTime(tempTime).SetMiniUpdate((t) =>
        {
            Vector3 A = From * (1 - t) * (1 - t);
            Vector3 B = 2 * Middle * t * (1 - t);
            Vector3 C = End * t * t;
            transform.position = A + B + C;
        }).SetCallBack(AfterMove).Do();

        Trail();
    }

    public override void DoAfterMove()
    {
        // The ground cell under the landing point decides the result: only NORMAL or LANDMINE
        // cells get a flame area, which is registered with RoleSys, hidden after 3 s, and returned
        // to the pool only after its fade ends.
        GroundEffect.Info cell = GameControl.Instance.ground.RoleSys.GroundEffectInfo.GetInfo(transform.position);

		if (cell.Effect != GroundEffect.EFFECT.NORMAL && cell.Effect != GroundEffect.EFFECT.LANDMINE) {
			return;
		}

        Effect effect = EffectManager.GetCtrl().GetEffect("Prefab/FlameArea");
        AreaFlame newArea = effect.EffectObject.GetComponent<AreaFlame>();
        // Starts at SizeBase so that DoAreaComeOut can grow it to Size.
        newArea.transform.localScale = Area.SizeBase;
        newArea.transform.position = this.transform.position;
        newArea.gameObject.SetActive(true);

        newArea.DoAreaComeOut(cell);
        GameControl.Instance.ground.RoleSys.AddAreaFlame(newArea);
        
        Tween.Wait(3, () =>
        {
            newArea.HideArea(() =>
            {
                GameControl.Instance.ground.RoleSys.RemoveAreaFlame();
                effect.Free();
            });
        });
    }
}

/*
 * A bullet that destroys itself once it falls below y -100. Its Bomb spawns a ring of ten cubes
 * midway between mine and role, which spread outward and rise while growing and then shrinking
 * over 0.5 s.
 */
using UnityEngine;

public class Landmine : Bullet {

    
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (transform.position.y<-100) {
            Destroy(gameObject);
        }
	}
    /// <summary>
    /// 炸人
    /// </summary>
    /// <param name="role"></param>
    public override void Bomb(Role role,bool hitRole)
    {
        
        GameObject Middle = new GameObject("bomb");

        float angleStep = Mathf.PI * 2 / 10;
        GameObject[] objs = new GameObject[10];
        // Points from the mine to the role; used as the knockback direction only when hitRole is
        // true.
        Vector3 DirBomb = role.transform.position - transform.position;
        if (hitRole) {
            role.LittleJump(DirBomb, 1);
        }
        for (int i = 0; i < 10; i++)
        {
            objs[i] = Instantiate(Cube);
            objs[i].transform.SetParent(Middle.transform);
            // Cubes start on a unit circle at 36° steps; the tween then scales the radius and the
            // height by m.
            objs[i].transform.localPosition = new Vector3(Mathf.Sin(angleStep * i), 0, Mathf.Cos(angleStep *i));
        }
        Middle.transform.position = (transform.position + role.transform.position) * 0.5f;
        
        Tween t = new Tween();
        t.SetPlanTime(0.5f).SetMiniUpdate((m)=> {
            for (int i = 0;i<10; i++)
            {
                // Scale follows sin(πm): zero at the start, 0.25 at m 0.5, and zero again at the
                // end.
                objs[i].transform.localScale = new Vector3(0.25f, 0.25f, 0.25f) * Mathf.Sin(Mathf.PI*m);
                objs[i].transform.localPosition = new Vector3(Mathf.Sin(angleStep * i)*m,m, Mathf.Cos(angleStep * i) * m);
            }
        }).SetCallBack(()=> {
            Destroy(Middle);
        }).Do();

    }
}

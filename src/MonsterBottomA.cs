/*
 * Monster whose brick spawning depends on how many towers the ground holds: fewer towers, more
 * bricks per spawn.
 */
using UnityEngine;
 

public class MonsterBottomA : Monster {

    void Start () {
	
	}

    void Update() {
     

    }
    public override void CreateBrick(System.Collections.Generic.List<int> BricksAreas)
    {
        // One tower gives 3 bricks, two give 2, and four or more give 1; they are spaced 0.3 s
        // apart, and each is skipped if play has stopped by then.
        int brickCount = 4 - GameControl.Instance.ground.ListTour.Count;
        brickCount = brickCount <=0? 1 :brickCount;
        for (int i = 0; i < brickCount; i++)
        {
            Tween.Wait(0.3f * i, () =>
            {
                if (GameControl.GameState != GameControl.STATE.PLAYING)
                {
                    return;
                }
                base.CreateBrick(BricksAreas);
            });
        }
    }

    public override void BeenHurt()
    {
        base.BeenHurt();
    }
}

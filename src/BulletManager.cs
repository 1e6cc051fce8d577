/*
 * Singleton that keeps one template Bullet per StaticID and clones it on demand. InitData loads
 * the Prefab/Bullet holder, finds the child named by each record's StaticID and maps it.
 * InitBulletHolder then makes a fresh in-game parent under the given transform, which also becomes
 * the trail parent for every new bullet. Both must run before GetBullet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BulletManager {
    private BulletManager() {
    }

    private static readonly BulletManager gBulletManager = new BulletManager();

    public static BulletManager GetCtrl() {
        return gBulletManager;
    }

    private GameObject ObjBulletsHolder = null;

    private Dictionary<int, Bullet> StaticBulletDictionary = new Dictionary<int, Bullet>();

    public void InitData() {
        StaticBulletDictionary.Clear();

        var objPrefab = Resources.Load("Prefab/Bullet");
        ObjBulletsHolder = UnityEngine.Object.Instantiate(objPrefab) as GameObject;
        ObjBulletsHolder.name = "BulletsHolder";

        var listBulletInfo = DataManager.GetCtrl().StaticBullet;
        for (var i = 0; i < listBulletInfo.Count; ++i) {
            var bulletInfo = (InfoBullet)listBulletInfo[i];
            // A record with no matching child throws here, and a repeated StaticID makes
            // Dictionary.Add throw.
            var bulletObj = ObjBulletsHolder.transform.FindChild(bulletInfo.StaticID.ToString()).gameObject;
            var bullet = bulletObj.GetComponent<Bullet>();
            bullet.InitByInfo(bulletInfo);
            StaticBulletDictionary.Add(bullet.StaticID, bullet);
        }
    }

    private GameObject BulletHolderInGame = null;

    private Transform BulletTrailTransform = null;

    public void InitBulletHolder(Transform transform) {
        // Removes the previous round's holder together with any bullets still in it.
        UnityEngine.Object.Destroy(BulletHolderInGame);
        BulletHolderInGame = new GameObject("BulletHolderInGame");

        BulletTrailTransform = transform;
        BulletHolderInGame.transform.SetParent(transform);
    }

    public Transform HolderTransform {
        get {
            return BulletHolderInGame.transform;
        }
    }

    public Bullet GetBullet(int StaticID) {
        // An unknown StaticID throws KeyNotFoundException.
        var bulletObj = UnityEngine.Object.Instantiate(StaticBulletDictionary[StaticID]);
        bulletObj.transform.SetParent(BulletHolderInGame.transform);
        bulletObj.TrailTransformHolder = BulletTrailTransform;
        return bulletObj;
    }
}

/*
 * Each frame copies RoleCube's position and rotation, so this object follows it exactly.
 */
using UnityEngine;

public class OnlyCrashBrick : MonoBehaviour
{
    public GameObject RoleCube;
    void Start()
    {

    }

    void Update()
    {
        transform.position = RoleCube.transform.position;
        transform.rotation = RoleCube.transform.rotation;
    }
}

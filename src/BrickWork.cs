using UnityEngine;

/// <summary>
/// Marker component: Brick reacts only to colliders that carry it.
/// </summary>
public class BrickWork : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

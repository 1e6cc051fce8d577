using UnityEngine;

public class UFOFloat : MonoBehaviour {
    public float s = 0.2f;
    private float f = 0;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // f wraps at 2, so the curve input stays within 0..2.
        transform.localPosition = Vector3.up * s * Tween.GetSinValueRound(f);
        f += Time.deltaTime;
        f = f > 2 ? f - 2 : f;
	}
}

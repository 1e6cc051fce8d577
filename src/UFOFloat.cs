using UnityEngine;

public class UFOFloat : MonoBehaviour {
    public float s = 0.2f;
    private float phase = 0;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // phase wraps at 2, so the curve input stays within 0..2.
        transform.localPosition = Vector3.up * s * Tween.GetSinValueRound(phase);
        phase += Time.deltaTime;
        phase = phase > 2 ? phase - 2 : phase;
	}
}

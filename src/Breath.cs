using UnityEngine;

public class Breath : MonoBehaviour {

    float updateTime = 0;
    public float min;
    public float max;
    public bool on;
    public float speed = 0.5f;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (on)
        {
            updateTime += Time.deltaTime * speed;
            // Scale swings from max down to min and back every 1/speed seconds, which is 2 s at
            // the default 0.5.
            float s = max - (max - min) * Mathf.Abs(Mathf.Sin(Mathf.PI * updateTime));
            transform.localScale = s * Vector3.one;
        }
    }
}

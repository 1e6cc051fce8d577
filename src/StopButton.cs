using UnityEngine;

public class StopButton : MonoBehaviour
{

    void Start() {
			
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Regaining focus calls GameStop, so the player always returns to a paused game.
	/// </summary>
	void OnApplicationFocus(bool flag){
		if(flag){
			GameControl.Instance.MyGameUIControl.GameStop ();
		}
	}
}

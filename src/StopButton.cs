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
	void OnApplicationFocus(bool hasFocus){
		if(hasFocus){
			GameControl.Instance.MyGameUIControl.GameStop ();
		}
	}
}

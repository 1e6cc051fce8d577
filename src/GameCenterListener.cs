using UnityEngine;

/// <summary>
/// Sits on the "GameCenterListener" object; the native Game Center side answers here.
/// </summary>
public class GameCenterListener : MonoBehaviour
{
	public GameCenterListenerCallback reportProgress;
}

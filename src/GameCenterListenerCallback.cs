/// <summary>
/// Delegate for callbacks that receive a single boolean result.
/// </summary>
public delegate void GameCenterListenerCallback(bool result);

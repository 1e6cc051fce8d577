using UnityEngine;

/// <summary>
/// Base of the managers whose data lives in PlayerPrefs. Every value is stored encrypted with
/// ConstSaveData.KEY, and a key with nothing stored reads as string.Empty.
/// </summary>
public abstract class SaveDataManager<T> : Singleton<T> where T : class, new()
{
	protected string Get(string key)
	{
		return DataManager.Decrypt(PlayerPrefs.GetString(key, string.Empty), ConstSaveData.KEY);
	}

	protected void Save(string key, string value)
	{
		PlayerPrefs.SetString(key, DataManager.Encrypt(value, ConstSaveData.KEY));
	}
}

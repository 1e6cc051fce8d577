/*
 * Keeps tool counts in PlayerPrefs under the prefix plus the enum name, such as "SpecialTool_UFO";
 * a count that was never set reads as 0.
 */
using UnityEngine;

public class SpecialTool {
	public enum Type{
		Cannon = 0,
		UFO = 1,
		Friend = 2,
	}

	const string KeyPrefix = "SpecialTool_";

	public static int GetNum(Type type){
		return PlayerPrefs.GetInt (KeyPrefix + type);
	}

	public static void AddTool(Type type, int value = 1){
		int count = PlayerPrefs.GetInt (KeyPrefix + type) + value;
		PlayerPrefs.SetInt (KeyPrefix + type,count);

	}

	public static void CostTool(Type type){
		int count = PlayerPrefs.GetInt (KeyPrefix + type) - 1;
		PlayerPrefs.SetInt (KeyPrefix + type,count);
	}
}

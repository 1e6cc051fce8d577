/*
 * Holds one role record as it is stored in the Shop/RoleInfo JSON list.
 */
using UnityEngine;

[System.Serializable]
public class RoleInfo
{
	public int id;
	public string name;
	public string en;
	public int price;
	public bool isOwned;
	public bool isUsing;
	public int unlock;
	public int foot;
}

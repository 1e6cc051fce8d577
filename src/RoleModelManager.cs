/*
 * Reads the role list from the Shop/RoleInfo text asset once in Init. For each role id it caches
 * the model prefab and the footprint sprite, and it keeps the ids in file order. GetRoleModel
 * returns a new instance on every call. Both lookups return null for an id that is not in the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

class RoleModelManager : Singleton<RoleModelManager>
{
	Dictionary<int, GameObject> roleList = new Dictionary<int, GameObject> ();
	Dictionary<int, Sprite> footList = new Dictionary<int, Sprite>();
	List<int> rolesIdList = new List<int>();

	Sprite sampleFoot;
	protected override void Init ()
	{
		TextAsset infoTxt = Resources.Load<TextAsset> ("Shop/RoleInfo");

		roleList.Clear();
		footList.Clear();
		rolesIdList.Clear();

		sampleFoot = Resources.Load<Sprite>("FootSprites/1000");

		if (infoTxt)
		{
			List<RoleInfo> infoList = JsonMapper.ToObject<List<RoleInfo>> (infoTxt.text);

			foreach (RoleInfo info in infoList)
			{
				GameObject prefab = Resources.Load("Prefabs/Roles/" + info.id.ToString()) as GameObject;
				// Dictionary.Add throws on an id that appears twice in the file, which ends the
				// loading loop at that entry.
				roleList.Add(info.id, prefab);
				rolesIdList.Add(info.id);
				Sprite spr = Resources.Load<Sprite>("FootSprites/" + info.foot.ToString());
				// A missing footprint sprite is logged as an error and replaced by role 1000's
				// footprint.
				if(!spr)
				{
					Debug.LogError("这个角色没脚印：" + info.id);
					spr = sampleFoot;
				}
				footList.Add(info.id, spr);
			}
		}
	}

	public List<int> GetRolesIdList()
	{
		return rolesIdList;
	}

	public GameObject GetRoleModel(int id)
	{
		if(roleList.ContainsKey(id))
		{
			return GameObject.Instantiate<GameObject>(roleList[id]);
		}
		return null;
	}
	public Sprite GetFootSprite(int id)
	{
		if(footList.ContainsKey(id))
		{
			return footList[id];
		}
		return null;
	}

}

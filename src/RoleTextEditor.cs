/*
 * Gives an in-scene table editor for the role list. Start loads Shop/RoleInfo into one cloned row
 * per role. The add button appends an empty row and each row's del button removes that row. Save
 * writes the rows back as JSON to Resources/Shop/RoleInfo.txt under Application.dataPath, which in
 * the editor is the project's Assets folder. The row template stays inactive; clones sit beside it
 * under content, whose height grows or shrinks by one height per row.
 */
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class RoleTextEditor : MonoBehaviour
{
	public GameObject save;
	public GameObject add;
	public RectTransform content;
	public GameObject row;
	public float height = 45;

	System.Collections.Generic.List<RoleInfo> roles = new System.Collections.Generic.List<RoleInfo>();

	/// <summary>
	/// Child names in each row, in the same order as the id, name, en, price, unlock and foot
	/// fields they map to.
	/// </summary>
	string[] rowChildren = new string[6]{"id", "ch", "en", "price", "unlock", "foot"};

	void Start()
	{
		ButtonEvent.AddListener(gameObject, OnClick, ButtonType.Button);
		// Content height starts at 0 because every row added by Load adds one height.
		content.sizeDelta = new Vector2(content.sizeDelta.x, 0);
		Load();
	}

	void Update()
	{
		
	}

	void OnClick(GameObject go)
	{
		if (go == add)
		{
			AddOne(null);
		}
		else if (go == save)
		{
			Save();
		}
		else if (go.name == "del")
		{
			// The del button is a direct child of its row, so its parent is the whole row to
			// remove.
			Destroy(go.transform.parent.gameObject); 
			content.sizeDelta -= height * Vector2.up;
		}
	}

	void Load()
	{
		TextAsset roleFile = Resources.Load<TextAsset>("Shop/RoleInfo");
		if (roleFile)
		{
			roles = JsonMapper.ToObject<System.Collections.Generic.List<RoleInfo>>(roleFile.text);
		}

		// Centres the list on its row count. For example, 10 roles at height 45 start at y = 240 -
		// 225 = 15.
		content.localPosition = new Vector3(0, 240 - roles.Count * height / 2);
		foreach(RoleInfo role in roles)
		{
			AddOne(role);
		}
	}

	void AddOne(RoleInfo info)
	{
		content.sizeDelta += height * Vector2.up;
		GameObject obj = Instantiate(row);
		// Clones share the template's parent, and Save reads rows only from children of content.
		obj.transform.SetParent(row.transform.parent);
		if (info != null)
		{
			SetRow(obj, info);
		}
		obj.SetActive(true);
		ButtonEvent.AddListener(obj.transform.Find("del").gameObject, OnClick, ButtonType.Button);
	}

	void Save()
	{
		// GetComponentsInChildren without includeInactive skips the inactive template row, so only
		// the visible rows are saved.
		Transform[] trans = content.gameObject.GetComponentsInChildren<Transform>();
		
		System.Collections.Generic.List<RoleInfo> infos = new System.Collections.Generic.List<RoleInfo>();

		foreach (Transform t in trans)
		{
			if (t.parent == content)
			{
				string idL = GetInputField (t.gameObject, rowChildren[0]).text;
				string nameL = GetInputField (t.gameObject, rowChildren[1]).text;
				string enL = GetInputField (t.gameObject, rowChildren[2]).text;
				string priceL= GetInputField (t.gameObject, rowChildren[3]).text;
				string unlockL= GetInputField (t.gameObject, rowChildren[4]).text;
				string footL = GetInputField (t.gameObject, rowChildren[5]).text;
				
				// Rows with an empty id are dropped; any other empty numeric field is saved as 0.
				if(idL != string.Empty)
				{
					RoleInfo info = new RoleInfo();
					info.id = idL.ToInt();
					info.name = nameL;
					info.en = enL;
					info.price = string.IsNullOrEmpty(priceL) ? 0 : priceL.ToInt();
					info.unlock = string.IsNullOrEmpty(unlockL) ? 0 : unlockL.ToInt();
					info.foot = string.IsNullOrEmpty(footL) ? 0 : footL.ToInt();
					infos.Add(info);
				}
				
			}
		}
		
		// With no valid rows the file is left untouched, so an empty list is never written.
		if(infos.Count > 0)
		{
			string roleJson = JsonMapper.ToJson(infos);
			
			string path = Application.dataPath + "/Resources/Shop/RoleInfo.txt";
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			FileInfo file = new FileInfo(path); 
			StreamWriter sw = file.CreateText();
			
			sw.WriteLine(roleJson);
			sw.Close();
			sw.Dispose();
		}
	}

	void SetRow(GameObject obj, RoleInfo info)
	{
		if(obj)
		{
			GetInputField(obj, rowChildren[0]).text = info.id.ToString();
			GetInputField(obj, rowChildren[1]).text = info.name;
			GetInputField(obj, rowChildren[2]).text = info.en;
			GetInputField(obj, rowChildren[3]).text = info.price.ToString();
			GetInputField(obj, rowChildren[4]).text = info.unlock.ToString();
			GetInputField(obj, rowChildren[5]).text = info.foot.ToString();
		}
	}

	InputField GetInputField(GameObject obj, string name)
	{
		// Throws if a row has no child with this name, because Find then returns null.
		return obj.transform.Find(name).GetComponent<InputField>();
	}
}

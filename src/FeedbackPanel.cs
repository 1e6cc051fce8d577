/*
 * Country-preference feedback dialog. On Start it clones a sample row into one toggle row for each
 * record in the Xml/Contries resource, then hides itself. Show and Hide tween the panel in and out
 * and block clicks while the tween runs. Pressing OK sends the ids of the toggled rows through
 * User.SetLoveCountries and marks feedback as given. After hiding, the object is destroyed once
 * feedback has been recorded; otherwise it is only deactivated, so it can be shown again.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class FeedbackPanel : MonoBehaviour
{
	/// <summary>
	/// One record per row, holding the country id and the cn and en names read from the XML
	/// attributes.
	/// </summary>
	private class ContryInfo
	{
		public int id;

		public string cn;

		public string en;

		public ContryInfo()
		{
		}

		public ContryInfo(int id, string cn, string en)
		{
			this.id = id;
			this.cn = cn;
			this.en = en;
		}
	}

	public GameObject panel;

	public GameObject btnClose;

	public GameObject btnOK;

	public Text txtTitle;

	public RectTransform content;

	public GameObject sample;

	private bool clickEnable;

	private Action closeCallback;

	/// <summary>
	/// Maps each cloned row to its record. Send reads only the keys and gets each id back from the
	/// row's name.
	/// </summary>
	private Dictionary<GameObject, ContryInfo> countriesDic = new Dictionary<GameObject, ContryInfo>();

	public void Show(Action callback)
	{
		txtTitle.text = Singleton<TextManager>.Instance.Get("FeedbackTitle");
		closeCallback = callback;
		clickEnable = false;
		base.gameObject.SetActive(value: true);
		Tween.ShowPanel(panel, 0.5f, delegate
		{
			clickEnable = true;
		});
	}

	public void Hide()
	{
		clickEnable = false;
		Tween.HidePanel(panel, 0.5f, delegate
		{
			if (SaveDataManager<PlayerDataManager>.Instance.GetFeedbackState())
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			else
			{
				base.gameObject.SetActive(value: false);
			}
			if (closeCallback != null)
			{
				closeCallback();
			}
		});
	}

	private void Send()
	{
		// Nothing is sent if no rows were loaded or no toggle is on. The feedback state then stays
		// unset, so Hide only deactivates the panel.
		if (countriesDic.Count == 0)
		{
			return;
		}
		List<int> idList = new List<int>();
		foreach (GameObject key in countriesDic.Keys)
		{
			if (GetIsOn(key))
			{
				idList.Add(SimpleApi.ToInt(key.name));
			}
		}
		if (idList.Count <= 0)
		{
			return;
		}
		int[] ids = new int[idList.Count];
		for (int i = 0; i < idList.Count; i++)
		{
			ids[i] = idList[i];
		}
		User.SetLoveCountries(ids);
		SaveDataManager<PlayerDataManager>.Instance.SetFeedbackState(b: true);
		Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("GanXieNinDeFanKui"));
	}

	private void OnClick(GameObject go)
	{
		if (clickEnable)
		{
			if (go == btnClose)
			{
				Hide();
			}
			else if (go == btnOK)
			{
				// Send runs before Hide so the feedback flag is already set when Hide's tween
				// callback chooses between destroying and deactivating.
				Send();
				Hide();
			}
		}
	}

	private void Start()
	{
		LoadCountries();
		ButtonEvent.AddListener(base.gameObject, OnClick, ButtonType.Button);
		// Scale starts at zero so the first ShowPanel tween grows the panel from collapsed.
		panel.transform.localScale = Vector3.zero;
		base.gameObject.SetActive(value: false);
	}

	private void LoadCountries()
	{
		string data = Resources.Load("Xml/Contries").ToString();
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(data);
		XmlNodeList childNodes = xmlDocument.SelectSingleNode("RECORDS").ChildNodes;
		foreach (XmlElement item in childNodes)
		{
			int id = SimpleApi.ToInt(item.GetAttribute("id"));
			string cn = item.GetAttribute("cn");
			string en = item.GetAttribute("en");
			ContryInfo info = new ContryInfo(id, cn, en);
			Sprite sprite = Resources.Load<Sprite>("Contries/" + id);
			GameObject countryObj = UnityEngine.Object.Instantiate(sample);
			// Naming the clone after its id lets Send parse the id back from the object name.
			countryObj.name = id.ToString();
			countryObj.transform.SetParent(sample.transform.parent);
			countryObj.transform.localScale = Vector3.one;
			// Chinese shows the cn attribute; every other language shows en.
			if (Singleton<TextManager>.Instance.GetLanguage() == Language.Chinese)
			{
				GetCountryNameText(countryObj).text = cn;
			}
			else
			{
				GetCountryNameText(countryObj).text = en;
			}
			Image countryImage = GetCountryImage(countryObj);
			countryImage.sprite = sprite;
			countryImage.SetNativeSize();
			countryObj.SetActive(value: true);
			countriesDic.Add(countryObj, info);
		}
	}

	private Text GetCountryNameText(GameObject go)
	{
		return go.transform.Find("Label").GetComponent<Text>();
	}

	private Image GetCountryImage(GameObject go)
	{
		return go.transform.Find("Image").GetComponent<Image>();
	}

	private bool GetIsOn(GameObject go)
	{
		return go.GetComponent<Toggle>().isOn;
	}
}

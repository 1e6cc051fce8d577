using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class FeedbackPanel : MonoBehaviour
{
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

	private Dictionary<GameObject, ContryInfo> contriesDic = new Dictionary<GameObject, ContryInfo>();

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
		if (contriesDic.Count == 0)
		{
			return;
		}
		List<int> list = new List<int>();
		foreach (GameObject key in contriesDic.Keys)
		{
			if (GetIsOn(key))
			{
				list.Add(SimpleApi.ToInt(key.name));
			}
		}
		if (list.Count <= 0)
		{
			return;
		}
		int[] array = new int[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			array[i] = list[i];
		}
		User.SetLoveCountries(array);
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
				Send();
				Hide();
			}
		}
	}

	private void Start()
	{
		LoadContries();
		ButtonEvent.AddListener(base.gameObject, OnClick, ButtonType.Button);
		panel.transform.localScale = Vector3.zero;
		base.gameObject.SetActive(value: false);
	}

	private void LoadContries()
	{
		string data = Resources.Load("Xml/Contries").ToString();
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(data);
		XmlNodeList childNodes = xmlDocument.SelectSingleNode("RECORDS").ChildNodes;
		foreach (XmlElement item in childNodes)
		{
			int num = SimpleApi.ToInt(item.GetAttribute("id"));
			string cn = item.GetAttribute("cn");
			string en = item.GetAttribute("en");
			ContryInfo value = new ContryInfo(num, cn, en);
			Sprite sprite = Resources.Load<Sprite>("Contries/" + num);
			GameObject gameObject = UnityEngine.Object.Instantiate(sample);
			gameObject.name = num.ToString();
			gameObject.transform.SetParent(sample.transform.parent);
			gameObject.transform.localScale = Vector3.one;
			if (Singleton<TextManager>.Instance.GetLanguage() == Language.Chinese)
			{
				GetContryNameText(gameObject).text = cn;
			}
			else
			{
				GetContryNameText(gameObject).text = en;
			}
			Image contryImage = GetContryImage(gameObject);
			contryImage.sprite = sprite;
			contryImage.SetNativeSize();
			gameObject.SetActive(value: true);
			contriesDic.Add(gameObject, value);
		}
	}

	private Text GetContryNameText(GameObject go)
	{
		return go.transform.Find("Label").GetComponent<Text>();
	}

	private Image GetContryImage(GameObject go)
	{
		return go.transform.Find("Image").GetComponent<Image>();
	}

	private bool GetIsOn(GameObject go)
	{
		return go.GetComponent<Toggle>().isOn;
	}
}

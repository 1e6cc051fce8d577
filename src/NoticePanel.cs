/*
 * Shows a short floating notice, either a text message or a coin gain, and then removes itself.
 * PanelManager instantiates the prefab and sets content, isCoins and coins right away, before
 * Start runs and reads them. Start sizes the panel for its content. After stayTime the panel rises
 * and fades over one second, then destroys its own object.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticePanel : MonoBehaviour
{
	public RectTransform panel;
	public Image imgPanel;

	public Text text;

	public Image imgCoin;
	public Text txtCoins;
	
	public float stayTime = 1.5f;
	public float widthMax = 400;
	public float widthSpace;
	public float heightSpace;

	[HideInInspector]
	public string content;
	[HideInInspector]
	public bool isCoins;
	[HideInInspector]
	public int coins;

	void Start()
	{
		// An empty text notice or a non-positive coin notice has nothing to show, so it goes at once.
		if ((!isCoins && string.IsNullOrEmpty(content)) || (isCoins && coins <= 0))	{ Destroy(gameObject); return; }

		float width;
		float height;
		if(isCoins)
		{
			imgCoin.gameObject.SetActive(true);
			text.gameObject.SetActive(false);

			txtCoins.text = "+" + coins.ToString();
			width = 140;
			height = 44;
		}
		else 
		{
			imgCoin.gameObject.SetActive(false);
			text.gameObject.SetActive(true);

			int length = SimpleApi.GetLength(content);
			// Each unit counted by GetLength is taken as half a font size wide. For example,
			// length 20, fontSize 30 and widthSpace 40 give 20*30/2 + 40 = 340.
			width = length * text.fontSize / 2 + widthSpace;
			height = text.fontSize + heightSpace;

			if(width > widthMax)
			{
				// Overflow wraps onto more lines. A width of 900 with widthMax 400 gives lineCount
				// 2, so the panel is three font sizes tall plus heightSpace and its width is
				// clamped to 400.
				int lineCount = (int)width / (int)widthMax;
				width = widthMax;
				height = (lineCount + 1) * text.fontSize + heightSpace;
			}

			text.text = content;
		}
		panel.sizeDelta = new Vector2(width, height);

		ScaleIn();
	}

	void ScaleIn()
	{
		StayOn();
	}

	void StayOn()
	{
		Tween.Wait(stayTime, FadeOut);
	}

	void FadeOut()
	{
		Tween tween = new Tween();
		Color imgCol = imgPanel.color;
		Color txtCol = text.color;

		tween.SetPlanTime(1.0f).SetMiniUpdate((t) => 
		{
			// The position is set from the local origin, not added to the current one, so the
			// panel always rises along the same 160-unit path.
			Vector3 pos = 160 * Vector3.up * t;
			// Both alphas fade from the colours captured before the tween began, not from the
			// current colours on each step.
			float imgAlpha = imgCol.a - imgCol.a * Tween.GetSinAreaPart(t);
			float txtAlpha = txtCol.a - txtCol.a * Tween.GetSinAreaPart(t);

			panel.localPosition = pos;
			SimpleApi.SetAlpha(imgPanel, imgAlpha);

			if (!isCoins)
			{
				SimpleApi.SetAlpha(text , txtAlpha);
			}
			else
			{
				SimpleApi.SetAlpha(imgCoin, txtAlpha);
				SimpleApi.SetAlpha(txtCoins, txtAlpha);
			}
		}).SetCallBack(()=>
		{
			Destroy(gameObject);
		}).Do();
	}
}

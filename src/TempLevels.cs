/*
 * Builds a level-select grid of 100 numbered buttons cloned from a template button. It loads the
 * main scene with the chosen level stored in the static NowLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TempLevels : MonoBehaviour
{

	private const int levelsCount = 100;
	public GameObject PanelLevels;


	
	public static int NowLevel;

	// Use this for initialization

	void Start()
	{
		Button templateButton=PanelLevels.transform.FindChild("Button").gameObject.GetComponent<Button>();

		float scale=Screen.width/1024f;
		for (int i = 0; i < levelsCount; i++)
		{
			int index = i + 1;
			// The grid has ten columns 95 px apart and rows 70 px apart, scaled by screen width
			// over 1024. Example at width 1024: i = 23 is column 3, row 2, giving offset (331,
			// -183).
			float x = (95 * scale) * (i % 10) + 46 * scale;
			float y = (70 * scale) * (i / 10) + 43 * scale;
			




			Button button = Instantiate(templateButton);
			button.transform.SetParent(templateButton.transform.parent);
			button.transform.localScale = new Vector3(1, 1, 1);
			button.transform.position = templateButton.transform.position + new Vector3(x, -y, 0);

			button.transform.FindChild("Text").gameObject.GetComponent<Text>().text = index.ToString();

			button.onClick.AddListener(() =>
			{
				// index is a fresh copy on each pass, so each listener keeps its own level number.
				NowLevel = index;
				Application.LoadLevel("main");
			});

		}
		templateButton.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }
}

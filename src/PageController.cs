/*
 * Acts as the startup controller of the scene. Awake loads the saved text, starts Game Center
 * authentication, adds Audio and caps the frame rate at 60. Start loads the welcome page and the
 * level page on staggered delays and then opens the welcome page, or goes straight into a chosen
 * level. Both pages live in static fields, so other code reaches them through the static helpers,
 * which do nothing while a page is not yet loaded. Update drives the energy manager every frame.
 */
using UnityEngine;
using System.Collections;
public class PageController : MonoBehaviour
{
	static public WelcomePage welcomePage;
	static public NewLevelPage levelPage;
	public bool oneKeyDelete;
	public bool special;
	[Range(0, 100)]
	public int passLevel;
	public bool clearAllEnergy;
	public bool HideClearButton;
	public Language language;
#region singleton
	private static PageController instance;
	public static PageController Instance{get{return instance;}}
	#endregion

#region MONO
	void Awake()
	{
		Singleton<TextManager>.Instance.LoadSaved();
		GameCenterManager.GetInstance().Authenticate();
		GameCenterManager.GetInstance().ShowsCompletionBanner(true);
		gameObject.AddComponent<Audio>();
		Application.targetFrameRate = 60;
		instance = this;

		if(clearAllEnergy)
		{
			// Spends the whole energy upper limit, which empties energy when clearAllEnergy is
			// ticked in the inspector.
			SaveDataManager<EnergyManager>.Instance.Cost( SaveDataManager<EnergyManager>.Instance.GetUpperLimit() );
		}
	}

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(LoadWelcomePage());
		StartCoroutine(LoadLevelPage());
		// StartWelcome waits 0.5 s, after the 0.1 s and 0.3 s page loads, so it counts on
		// welcomePage already being set when it runs.
		StartCoroutine(StartWelcome(0.5f));
		StartCoroutine(User.Register());
		Singleton<PanelManager>.Instance.Load();
		if(!InAppPurchase.Instance)
		{
			GameObject purchaseObject = new GameObject("InAppPurchase");
			purchaseObject.AddComponent<InAppPurchase>();
		}
		if(!ShareSDKManager.Instance)
		{
			gameObject.AddComponent<ShareSDKManager>();
		}
		
	}

	// Update is called once per frame
	void Update ()
	{
		SaveDataManager<EnergyManager>.Instance.Update ();
	}
#endregion
#region page load

	IEnumerator LoadWelcomePage()
	{
		yield return new WaitForSeconds(0.1f);
		GameObject obj = Instantiate(Resources.Load("Prefabs/WelcomePage")) as GameObject;
		obj.name = "WelcomePage";
		welcomePage = obj.GetComponent<WelcomePage>();
		// The page is created inactive and waits for a later call to present it.
		obj.SetActive(false);
	}

	IEnumerator LoadLevelPage()
	{
		yield return new WaitForSeconds(0.3f);
		GameObject obj = Instantiate(Resources.Load("Prefabs/NewLevelPage")) as GameObject;
		obj.name = "LevelPage";
		levelPage = obj.GetComponent<NewLevelPage>();
		levelPage.SetActive(false);
	}

	IEnumerator StartWelcome(float t)
	{
		yield return new WaitForSeconds(t);
		// A level picked in the level list (TempLevels) is played at once with the role in use, as
		// the map plays it.
		if(TempLevels.NowLevel > 0)
		{
			welcomePage.SetRoleAndFoot();
			GameControl.Instance.InitLevel(TempLevels.NowLevel);
		}
		else if(welcomePage)
		{
			welcomePage.BottomToMiddle();
		}
	}
#endregion
#region page interface
	
	public void ReloadLevelPage()
	{
		// Until the new page loads 0.3 s later, levelPage still refers to the destroyed object.
		// Unity compares a destroyed object to false, so the static helpers skip it during that
		// time.
		Destroy(levelPage.gameObject);
		StartCoroutine(LoadLevelPage());
	}

	static public void GetWelcomePageFromTop()
	{
		if(welcomePage)
		{
			welcomePage.TopToMiddle();
		}
	}

	static public void GetLevelPageFromBottom()
	{
		if(levelPage)
		{
			levelPage.CallFromBottom();
		}
	}

	static public void GetLevelPageFromTop(bool result = false, int lv = 0, int star = 0)
	{
		if(levelPage)
		{
			levelPage.CallFromTop(result, lv, star);
		}
	}

	public static void GetShopByRoleId(int id)
	{
		if(welcomePage)
		{
			welcomePage.GetShopByRoleId(id);
		}
	}
#endregion

}

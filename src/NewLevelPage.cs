/*
 * Builds and runs a side-scrolling level map. Awake loads saved progress, then LoadLevel reads a
 * JSON layout from Resources and places normal levels, mystery levels, bricks, ornaments and an
 * end marker on a grid, growing posMax as the right scroll limit. CallFromBottom and CallFromTop
 * slide the camera vertically into view and then re-enable input; CallFromTop first refreshes
 * levels from the save and may run PassLevel's pass-and-unlock animation. Update and LateUpdate
 * share the dragging, moving, speed and t state to give finger drags edge resistance, inertial
 * coasting and spring-back, while a short tap raycasts to a level and starts a fight. clickEnable
 * is cleared when a transition starts and set again in its completion callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public class NewLevelPage : MonoBehaviour
{
	#region Const
	/// <summary>
	/// Camera heights on the y axis: MID is the resting view, TOP is used when returning from or
	/// leaving for a fight, and BTM when arriving from or leaving through the back button.
	/// </summary>
	const float TOP = -5;
	const float MID = 5;
	const float BTM = 15;
	#endregion

	public Camera cam;
	public Button btnBack;
	public GameObject canvas;
	public GameObject collection;
	public Transform normalParent;
	public Transform specialParent;
	public Transform brickParent;
	public Transform ornamentParent;
	/// <summary>
	/// When true, Reload is allowed, every level is shown unlocked, Update takes drags even while
	/// clickEnable is false, taps never start fights and SetBackGround does nothing.
	/// </summary>
	public bool preview = false;

	/// <summary>
	/// Layout entries that LoadLevel builds from; outside preview they are replaced by the parsed
	/// JSON, in preview they come from Reload.
	/// </summary>
	[HideInInspector] public List<LevelCollectionInfo> levelInfo = new List<LevelCollectionInfo>();
	GameObject normal;
	GameObject special;
	GameObject brick;
	GameObject end;
	/// <summary>
	/// Level components for normal and mystery levels, each found again by GetLevel through its
	/// GameObject name, which holds the save id.
	/// </summary>
	List<Level> levelList = new List<Level>();
	/// <summary>
	/// Mystery level objects in layout order; SetBackGround uses their x positions as the borders
	/// between background seasons.
	/// </summary>
	List<GameObject> specialLevelList = new List<GameObject>();
	bool clickEnable;
	/// <summary>
	/// Set by OnDown from the listener added in Start and cleared on mouse release; while set,
	/// Update ignores map input outside preview so a button press is not also read as a drag or
	/// tap.
	/// </summary>
	bool isBtnDown;

	//当前关卡
	//实际数据中大于10000为神秘，5000-9999为普通，小于5000为无效数据
	int currentLevel;
	//当前关卡的"select"状态框
	GameObject selectedFrame;
	//新加的Feedback
	FeedbackPanel feedback;

	Shader imgShader;

	#region UI动画 Audio
	/// <summary>
	/// The save must be loaded first, because GetLatestLevel below and SetNormalLevel and
	/// SetSpecialLevel inside LoadLevel all read it.
	/// </summary>
	void Awake()
	{
		//直接在程序加载好存档，而不是去LevelMapController
		SaveDataManager<LevelSaveInfoManager>.Instance.LoadLevelSaveInfo();

		//获取底层存档，有的话继续默认滑到玩家下一关，否则滑到第一关
		LevelSaveInfo latestLevel = SaveDataManager<LevelSaveInfoManager>.Instance.GetLatestLevel();
		currentLevel = latestLevel.id;
		
		// Starts the back button at zero scale so that ShowUI's tween can grow it into view.
		btnBack.transform.localScale = Vector3.zero;

		LoadLevel();
		LoadSelectedFrame();

		// The feedback panel is created only while the feedback state is false; LateUpdate checks
		// the same state before calling feedback.Show.
		if (!SaveDataManager<PlayerDataManager>.Instance.GetFeedbackState ()) {
			GameObject tmpPrefab = Resources.Load ("Prefabs/FeedbackPanel") as GameObject;
			GameObject feedbackPanel = Object.Instantiate (tmpPrefab);
			feedback = feedbackPanel.GetComponent<FeedbackPanel> ();
		}

		imgShader = Shader.Find ("Custom/ImageEffect");
	}

	/// <summary>
	/// 主要用于主题关卡的预览，预览界面可以直接设置info重新加载关卡
	/// </summary>
	/// <param name="info">正常情况下由LevelInfoController在加载的时候给出</param>
	public void Reload(List<LevelCollectionInfo> info)
	{
		// Outside preview the map is built only once, by Awake.
		if(!preview) return;
		// GetComponentsInChildren includes the parent itself, so the parent is skipped and only
		// its descendants are destroyed. Destroy takes effect at the end of the frame.
		Transform[] normalChild = normalParent.GetComponentsInChildren<Transform>();
		foreach(Transform tf in normalChild)
		{
			if(tf == normalParent) continue;
			Destroy(tf.gameObject);
		}
		Transform[] specialChild = specialParent.GetComponentsInChildren<Transform>();
		foreach(Transform tf in specialChild)
		{
			if(tf == specialParent) continue;
			Destroy(tf.gameObject);
		}
		Transform[] brickChild = brickParent.GetComponentsInChildren<Transform>();
		foreach(Transform tf in brickChild)
		{
			if(tf == brickParent) continue;
			Destroy(tf.gameObject);
		}
		Transform[] ornamentChild = ornamentParent.GetComponentsInChildren<Transform>();
		foreach(Transform tf in ornamentChild)
		{
			if(tf == ornamentParent) continue;
			Destroy(tf.gameObject);
		}
		levelList.Clear();
		specialLevelList.Clear();
		// posMax is reset so that LoadLevel's maximum scan starts again from zero; posMin stays
		// fixed.
		posMax = 0;
		levelInfo.Clear();
		// LoadLevel skips JSON parsing in preview, so the list assigned here is what gets built.
		levelInfo = info;
		LoadLevel();
	}

	void Start()
	{
		ButtonEvent.AddListener(gameObject, new EventTriggerListener.VoidDelegate(OnClick), new EventTriggerListener.VoidDelegate(OnDown));
	}

	void OnEnable()
	{
		// Gives the coins panel a pair of callbacks: one hides this page's UI, the other shows it
		// again and re-enables taps.
		Singleton<PanelManager>.Instance.SetCoinsPanelCallback(new NestedAction(HideUI), () =>
		{
			ShowUI(() =>
			{
				clickEnable = true;
			});
		});
	}

	void ShowCoins()
	{
		Singleton<PanelManager>.Instance.ShowCoins(new NestedAction(HideUI), () =>
		{
			ShowUI(() =>
			{
				clickEnable = true;
			});
		});
	}

	public void SetActive(bool b)
	{
		this.gameObject.SetActive(b);
	}

	/// <summary>
	/// Entry from below. Input stays disabled until the camera has risen from BTM to MID and the UI
	/// has been shown again.
	/// </summary>
	public void CallFromBottom()
	{
		SetActive(true);
		clickEnable = false;
		Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(false);

		//确定摄像机初始位置
		float clampWithinTransform = posMin;
		foreach (Level lv in levelList)
		{
			// IsInt guards ToInt, because not every child of this page has a numeric name.
			if (lv.gameObject.name.IsInt() && lv.gameObject.name.ToInt() == currentLevel)
			{
				clampWithinTransform = Mathf.Clamp(lv.transform.position.x, posMin, posMax);
				break;
			}
		}
		//初始位置摄像机的初始位置和最终位即中间点，摄像机从中间往后方移动一小段到初始位置，然后再移动到中间点实现回弹; 
		Vector3 finalPos = new Vector3(clampWithinTransform, BTM, cam.transform.position.z);
		Vector3 centerPos = new Vector3(clampWithinTransform, MID, cam.transform.position.z);

		MoveCamera(finalPos, centerPos, 1, () =>
		{
			ShowCoins();
			ShowUI(() =>
			{
				Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
				clickEnable = true;
				// Breathing resumes only when a level is already framed.
				if(selectedFrame.activeSelf)
				{
					SetBreath(true);
				}
			});
		});
	}

	/// <summary>
	/// Entry from a fight. result means the fight was won, lv is the level number that becomes a
	/// save id once LevelData.NORMAL is added, and star is the number of stars earned.
	/// </summary>
	public void CallFromTop(bool result, int lv, int star)
	{
		//是否有进行到下一关
		bool hasNextLevel = false;
		//从战斗返回后，需要主动去存档查询原来自己的currentLevel对应的关卡star等状态
		int selfLevelIndex = currentLevel;

		//获取战斗胜利的结果，得到的关卡ID更新
		int id = lv + LevelData.NORMAL;
		// A non-positive lv leaves currentLevel unchanged, for example after a mystery fight.
		if (lv > 0)
		{
			currentLevel = id;
		}

		int nextId = LevelSaveInfo.GetNextLevelId(id);
		LevelSaveInfo nextInfo = SaveDataManager<LevelSaveInfoManager>.Instance.GetLevelInfo(nextId);
		// There is a fresh next level only when the fight was won and the next save record exists
		// but is not yet passed.
		if (result && nextInfo != null && !nextInfo.IsPass()) 
		{
			hasNextLevel = true;
		}

		//若某些原因导致CallFromTop此处没进入，则直接重建所有已经战斗过的关卡的LevelViz以及Level;
		if (!hasNextLevel)
		{
			// In every other case each level is refreshed from its save record.
			RebuildLevelList();
		}
		else 
		{
			//改动: 在NewLevelPage层面自己处理自己的currentLevel和之前currentLevel中间所有的点
			//只有不同才会进入，否则严格来说没必要重复索引存档和设置较多数据
			if (selfLevelIndex != currentLevel)
			{
				//添加执行改动的存档信息队列
				List<LevelSaveInfo> saveInfoQueue = new List<LevelSaveInfo>();

				//获取所有的存档信息队列
				List<LevelSaveInfo> allSaveInfoList = SaveDataManager<LevelSaveInfoManager>.Instance.GetSaveInfoList();
				//从所有信息队列中选择执行本次战斗所更新的队列
				foreach(LevelSaveInfo newestInfo in allSaveInfoList)
				{
					// Selects the save records from the previously selected id to the newly
					// reached id, inclusive.
					if(newestInfo.id >= selfLevelIndex && newestInfo.id <= currentLevel)
					{
						saveInfoQueue.Add(newestInfo);
					}
				}
				//信息更新
				foreach(LevelSaveInfo info in saveInfoQueue)
				{
					Level level = GetLevel(info.id);
					if(level != null)
					{
						// The just-fought level keeps its old star count here; PassLevel later
						// hands the new count to Level.Pass.
						if(info.id != currentLevel)
						{
							level.star = info.star;
						}
						level.unlock = info.IsUnlock();
						level.pass = info.IsPass();
						level.Build();
					}
				}
			}
		}

		// Moves the frame onto the current level before the camera moves.
		ShowSelectedFrame (GetCurrentLevel ().transform);

		SetActive(true);
		clickEnable = false;
		Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(false);

		//确定摄像机初始位置
		float clampWithinTransform = Mathf.Clamp(GetCurrentLevel().transform.position.x, posMin, posMax);
		//初始位置摄像机的初始位置和最终位即中间点，摄像机从中间往后方移动一小段到初始位置，然后再移动到中间点实现回弹; 
		Vector3 finalPos = new Vector3(clampWithinTransform, TOP, cam.transform.position.z);
		Vector3 centerPos = new Vector3(clampWithinTransform, MID, cam.transform.position.z);

		Level betweenLevel = GetCurrentLevel ();
		// Compares the stored stars with the stars just earned. A passed level at 2 stars now
		// earned 3 hides its stars, then PassLevel(3) runs. At 3 stars now earned 2, nothing is
		// hidden and no pass animation plays.
		if (betweenLevel.normal && betweenLevel.pass && betweenLevel.star<star) {
			betweenLevel.HideStar ();
		}

		MoveCamera(finalPos, centerPos, 1, () =>
		{
			ShowCoins();
			ShowUI(() =>
			{
				if(result)
				{
					//若已经通过了的新关卡战斗后再次评星超过以前评星则表示参加过了
					if(betweenLevel.normal && betweenLevel.pass && betweenLevel.star >= star)
					{
						SetBackGround();
						SetBreath(true);
						clickEnable = true;
						Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
					}
					//战斗胜利, 调用PassLevel方法播放跳转的动画，再解锁新的关卡，认为是没参加过
					else
					{
						PassLevel(star, () =>
						{
							SetBackGround();
							SetBreath(true);
							clickEnable = true;
							Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
						});
					}
				}
				//战斗失败就不过关
				else
				{
					SetBackGround();
					SetBreath(true);
					clickEnable = true;
					Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
				}
			});
		});
	}

	//重新构建整个LevelList(神秘关的内存信息已经初始化好)
	void RebuildLevelList()
	{
		// Only levels with a save record are refreshed; the rest keep the state they were built
		// with.
		foreach(Level level in levelList)
		{
			int idInLevelList = level.id;
			//普通关id+10000之后才是关卡存档统一的意义
			if(level.normal)
			{
				// Normal levels store their display number in id, so LevelData.NORMAL is added to
				// get the save id used for the lookup.
				idInLevelList += LevelData.NORMAL;
			}
			//重新构建时获取存档信息，已经有的情况下更新一定的信息即可
			LevelSaveInfo savedLevelInfo = SaveDataManager<LevelSaveInfoManager>.Instance.GetLevelInfo(idInLevelList);
			if(savedLevelInfo != null)
			{
				level.unlock = savedLevelInfo.IsUnlock();
				level.star = savedLevelInfo.star;
				level.pass = savedLevelInfo.IsPass();
				level.Build();
			}
		}
	}
	#endregion

	#region 主循环滚屏逻辑
	/// <summary>
	/// Screen pixels per world unit when dragging. A 130-pixel finger move scrolls the camera 2
	/// units.
	/// </summary>
	const float rate = 65;
	
	/// <summary>
	/// Left scroll limit. posMax, the right limit, is derived from the layout in LoadLevel.
	/// </summary>
	float posMin = 3.5f;
	float posMax;
	float disMax;
	Vector3 target;
	/// <summary>
	/// Screen position at press; a release less than 5 pixels from it counts as a tap.
	/// </summary>
	Vector3 downPos;
	/// <summary>
	/// Finger x from the previous frame, so each drag frame applies only the new delta.
	/// </summary>
	float downX;
	bool dragging;
	bool moving;
	void Update()
	{		
		// The release clears isBtnDown before the gate below, so the next press is handled
		// normally.
		if(isBtnDown && Input.GetMouseButtonUp(0))
		{
			isBtnDown = false;
		}
		if(!clickEnable || isBtnDown)
		{
			if(!preview)
			{
				return;
			}
		}
		if (Input.GetMouseButtonDown(0))
		{
			// A press in the top 20% of the screen does not start a drag, but downPos is still
			// recorded, so a tap there can still select a level.
			if(Input.mousePosition.y < Screen.height*0.8f)
			{
				downX = Input.mousePosition.x;
				dragging = true;
				// Restarts the coast decay for the next release.
				t = 0;
			}
			downPos = Input.mousePosition;
		}
		else if(dragging && Input.GetMouseButton(0))
		{
			// Stays true after release, which hands the camera over to the coasting in LateUpdate.
			moving = true;
			//每次刷新计算本次移动的偏移量
			offset = (Input.mousePosition.x - downX) / rate;
			//控制相机在左边铁壁上的阻力效果
			if (cam.transform.position.x < posMin)
			{
				// Resistance applies only when pushing further past a wall; dragging back toward
				// the range is not damped.
				if (offset > 0)
				{
					// For example, with the camera at x=2.5 and posMin=3.5, resistance is 2 and
					// the step is halved.
					resistance = 1 + (posMin - cam.transform.position.x);//当阻力大于1的时候，只有少数时候会出现手指左滑的动作
					offset = offset / resistance;
				}
			}
			//控制相机在右边铁壁上的阻力效果
			else if (cam.transform.position.x > posMax)
			{
				if (offset < 0)
				{
					resistance = 1 + (cam.transform.position.x - posMax);
					offset = offset / resistance;
				}
			}
			//记录本次移动的位移，用于计算与下次离开手指的运动趋势（速度）
			cam.transform.position = cam.transform.position + offset * Vector3.left;
			// The last drag frame's speed, in world units per second, is what LateUpdate decays
			// after release.
			speed = offset / Time.unscaledDeltaTime;//Speed单位其实是unit / 秒（毫秒）
			downX = Input.mousePosition.x;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			float dis = Vector3.Distance(Input.mousePosition, downPos);
			if (dis < 5)
			{
				// A tap cancels any coasting.
				moving = false;
				//对普通关/特殊关的点着特效
				if(preview == false)
				{
					Ray ray = cam.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					if (Physics.Raycast(ray, out hit))
					{
						GameObject go = hit.collider.gameObject;
						// Levels and the end marker have numeric names, so they respond to taps.
						// Bricks and ornaments keep their prefab clone names and are ignored.
						if(go.name.IsInt())
						{
							int id = go.name.ToInt();
							// Further taps are blocked. The end dialog path enables them again
							// through ComingSoonConfirm; the fight path hides the page.
							clickEnable = false;

							//sound
							MusicManager.GetManager().Play("btn_click");

							if(id == LevelData.END)
							{
								Singleton<PanelManager>.Instance.HideCoins();
								HideUI(() =>
								{
									GameControl.Instance.MyGameUIControl.PanelGameConfirm.CheckConfirm(ComingSoonConfirm, ComingSoonConfirm, Singleton<TextManager>.Instance.Get("ComingSoon"), Singleton<TextManager>.Instance.Get("QueDing"));
								});
							}
							else if(selectedFrame.activeSelf && id == currentLevel)
							{
								//如果选中的点与即将执行脚本的点相同则直接进入战斗
								ReadyFight(id);
							}
							else
							{
								ShowSelectedFrame(go.transform, ()=>
								{
									ReadyFight(id);
								});
							}
						}
					}
				}
			}
			dragging = false;
			// Clears the drag state so that the next press starts fresh.
			resistance = 0;
		}
	}

	/// <summary>
	/// Passed as both dialog callbacks, so either answer restores the coins panel, the UI and
	/// input.
	/// </summary>
	void ComingSoonConfirm()
	{
		ShowCoins();
		ShowUI(() =>
		{
			clickEnable = true;
		});
	}

	float speed;
	float offset;
	Vector3 velocity;
	float resistance;
	/// <summary>
	/// Seconds since release, used as the Lerp fraction in LateUpdate. Because Lerp clamps its
	/// fraction, coasting stops within one second.
	/// </summary>
	float t = 0;
	/// <summary>
	/// Coasting runs only after the finger is lifted, while moving is still set.
	/// </summary>
	void LateUpdate()
	{
		ShowSelectedFrameBreath ();

		if (moving && !dragging)
		{
			//当相机已经到达左边铁壁，那么使用SmoothDamp让其缓慢移动回边缘
			if (cam.transform.position.x < posMin)
			{
				// Springs back to the wall with a smoothing time of 0.2 s, then snaps exactly onto
				// it once within 0.01.
				cam.transform.position = Vector3.SmoothDamp(cam.transform.position, new Vector3(posMin, cam.transform.position.y, cam.transform.position.z), ref velocity, 0.2f);
				if (Mathf.Abs(cam.transform.position.x - posMin) <= 0.01f)
				{
					moving = false;
					cam.transform.position = new Vector3(posMin, cam.transform.position.y, cam.transform.position.z);
				}
			}
			//右铁壁同理
			else if (cam.transform.position.x > posMax)
			{
				cam.transform.position = Vector3.SmoothDamp(cam.transform.position, new Vector3(posMax, cam.transform.position.y, cam.transform.position.z), ref velocity, 0.2f);
				if (Mathf.Abs(cam.transform.position.x - posMax) <= 0.01f)
				{
					moving = false;
					cam.transform.position = new Vector3(posMax, cam.transform.position.y, cam.transform.position.z);

					//使用feedback
					if (!SaveDataManager<PlayerDataManager>.Instance.GetFeedbackState ()) {
						Singleton<PanelManager>.Instance.HideCoins ();
						HideUI (() => {
							feedback.Show (() => {
								ShowCoins ();
								ShowUI(()=>{
									clickEnable = true;
								});
							});
						});
					}
				}
			}
			else
			{
				//反向推算数学公式中的t(0->1),t作为Level的数学的自变量,表示相机速度随时间的变化关系
				float maxSpeed = Mathf.Lerp(speed, 0, t);
				//将相机速度换算称为相机单位时间的位移速度
				float offSpeed = maxSpeed / rate;

				//每帧运动位移和时间保持一致
				//假设60帧，偏移量speed = 1;
				//Speed设定的是1s执行的位移；
				cam.transform.position += offSpeed * Vector3.left * Time.deltaTime * 60;
				t += Time.deltaTime;

				//修正偏差数据，保证相机不会超出铁壁
				if (cam.transform.position.x < posMin)
				{
					cam.transform.position = new Vector3(posMin, cam.transform.position.y, cam.transform.position.z);
					moving = false;
					t = 0;
					SetBackGround();
				}
				if (cam.transform.position.x > posMax)
				{
					cam.transform.position = new Vector3(posMax, cam.transform.position.y, cam.transform.position.z);
					moving = false;
					t = 0;
					SetBackGround();
				}

				//第一参数相等（跟时间有关）--说明数学曲线是一条轴平行
				if(maxSpeed == 0)
				{
					moving = false;

					t = 0;
					SetBackGround();
				}
			}
		}
	}

	//在滑动的时候切换场景
	void SetBackGround()
	{
		if(preview)
		{
			return;
		}
		//改版BgSize只有一个，这里的关卡数目决定背景的"季节"
		int index = 1;
		for (int i = 0; i < specialLevelList.Count; i++)
		{
			if (cam.transform.position.x <= specialLevelList[i].transform.position.x)
			{
				index = i + 1;
				break;
			}
		}
		// currentBgIndex starts at 0, so the first call always moves the background; later calls
		// move it only when the index changes.
		if(currentBgIndex == index)
		{
			return;
		}
		currentBgIndex = index;
		GameControl.Instance.MyGameBackGround.MoveToLevel(currentBgIndex, 1);
	}
	#endregion

	#region 点击返回
	void OnDown(GameObject go)
	{
		isBtnDown = true;
	}
	/// <summary>
	/// Clicks are ignored during transitions, drags and coasting.
	/// </summary>
	void OnClick(GameObject go)
	{
		isBtnDown = false;
		if(!clickEnable || dragging || moving)
		{
			return;
		}
		if (go == btnBack.gameObject)
		{
			// The camera descends while the welcome page is requested after 1 second and the
			// background buildings hide over 1.2 seconds.
			LeaveToBottom(() =>
			{
				this.SetActive(false);
			});
			SetBreath(false);
			Tween.Wait(1f, () =>
			{
				PageController.GetWelcomePageFromTop();
			});
			GameControl.Instance.MyGameBackGround.HideBackGroundBuilding(1.2f);
		}
	}
	#endregion
    
	#region 关卡数据加载
	void LoadLevel()
	{
		//加载普通 神秘 砖块关卡模块和关卡文件
		TextAsset levels = Resources.Load("NewLevel/Level") as TextAsset;
		//如果关卡文件不为空(如果改关卡文件被主题关卡替换的时候则不作为否则会进入下方)
		if(levels)
		{
			//赋值关卡关联的prefab
			normal = Resources.Load("Prefabs/NewLevel") as GameObject;
			special = Resources.Load("Prefabs/LevelSP") as GameObject;
			brick = Resources.Load("Prefabs/Brick") as GameObject;
			end = Resources.Load("Prefabs/LevelEnd") as GameObject;
			//加载关卡配置信息(非预览界面默认加载关卡配置信息，预览界面是通过发送关卡配置信息重新加载)
			if(!preview)
			{
				// Outside preview, the layout is always taken from the JSON asset.
				levelInfo.Clear();
				levelInfo = JsonMapper.ToObject<List<LevelCollectionInfo>>(levels.text);
			}
			//遍历所有的关卡配置信息，实例化物体关联组件之旁边给出的信息
			foreach (LevelCollectionInfo info in levelInfo)
			{
				if (info.IsLevel())
				{
					//普通关
					SetNormalLevel(info);
				}
				else if (info.IsMysterious())
				{
					//神秘关
					SetSpecialLevel(info);
				}
				else if (info.IsBrick())
				{
					//Brick可以给关卡增添砖块（限定场景实物）
					SetBrick(info);
				}
				else if(info.IsOrnament())
				{
					//场景装饰物
					SetOrnament(info);
				}
				else if(info.IsEnd())
				{
					SetEnd(info);
				}
				//通过位置信息确定最终关卡(普通,神秘或Brick）位置的最大值
				float max = GetPosition(info.index).x - 3f;
				if (max > posMax)
				{
					posMax = max;
				}
			}
		}
		disMax = posMax - posMin;
	}

	Vector3 GetPosition(int index)
	{
		// Integer division splits a layout index into a grid cell: the tens and higher digits give
		// x, the last digit gives y. Index 452 gives (45, 2, 0).
		return new Vector3(index / 10, index % 10);
	}

	//创建普通关卡
	void SetNormalLevel(LevelCollectionInfo info)
	{
		GameObject go = Instantiate(normal);
		// The name holds the save id, which GetLevel, tap handling and CallFromBottom all match
		// against, while level.id holds the display number.
		go.name = info.value.ToString();
		go.transform.SetParent(normalParent);
		go.transform.position = GetPosition(info.index);
		Level level = go.GetComponent<Level>();
		level.id = info.GetLevelShowNum();
		level.normal = true;
		//预览界面（根据LevelEditor的不同是可以对世界地图做展示的，这里默认什么关卡都开启且星级做满）
		if(preview)
		{
			level.star = 3;
			level.unlock = true;
		}
		else
		{
			//最新的关卡配置信息，与已通关关卡数据存档进行初始化levelMap;
			LevelSaveInfo savedLevelInfo = SaveDataManager<LevelSaveInfoManager>.Instance.GetLevelInfo(info.value);
			// Any save record means the level is unlocked; stars and pass state come from the
			// record.
			if(savedLevelInfo != null)
			{
				level.star = savedLevelInfo.star;
				level.unlock = true;
				level.pass = savedLevelInfo.IsPass();
			}
			else 
			{
				level.star = 0;
				level.unlock = false;
			}
		}
		levelList.Add(level);
	}
	//创建神秘关卡
	void SetSpecialLevel(LevelCollectionInfo info)
	{
		GameObject go = Instantiate(special);
		go.name = info.value.ToString();
		go.transform.SetParent(specialParent);
		go.transform.position = GetPosition(info.index);
		Level level = go.GetComponent<Level>();
		// Mystery levels use the save id directly as their id, which is why RebuildLevelList adds
		// no offset for them.
		level.id = info.value;
		level.normal = false;

		//同样设定神秘关是否预览满状态开启
		if(preview)
		{
			level.unlock = true;
		}
		else
		{
			LevelSaveInfo savedLevelInfo = SaveDataManager<LevelSaveInfoManager>.Instance.GetLevelInfo(info.value);
			if(savedLevelInfo != null)
			{
				level.unlock = true;
				level.pass = savedLevelInfo.IsPass();
			}
			else
			{
				level.unlock = false;
				level.pass = false;
			}
		}
		levelList.Add(level);
		specialLevelList.Add(go);
		// After loading, this holds the value of the last mystery level in layout order.
		LevelData.lastLevelId = info.value;
	}
	void SetBrick(LevelCollectionInfo info)
	{
		GameObject go = Instantiate(brick);
		go.transform.SetParent(brickParent);
		go.transform.position = GetPosition(info.index);
	}
	void SetOrnament(LevelCollectionInfo info)
	{
		// The layout value names the ornament prefab; if no such prefab exists, the entry is
		// skipped.
		GameObject go = Resources.Load("Prefabs/Ornament/" + info.value) as GameObject;
		if (go)
		{
			GameObject instance = Instantiate(go);
			instance.transform.SetParent(ornamentParent);
			instance.transform.position = GetPosition(info.index);
			MeshRenderer[] mr = instance.GetComponentsInChildren<MeshRenderer>();
			// MeshRenderers are used when present; otherwise SkinnedMeshRenderers get the same
			// treatment.
			if (mr == null || mr.Length == 0)
			{
				SkinnedMeshRenderer[] smr = instance.GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach(SkinnedMeshRenderer skinned in smr)
				{
					Shader shader = Shader.Find("Custom/ImageEffect");
					// Reading .material gives this renderer its own material instance, so the
					// shader change does not touch the shared asset. The main texture is copied
					// across.
					Material mat = skinned.material;
					skinned.material.shader = shader;
					skinned.material.SetTexture("_MainTex", mat.mainTexture);
					skinned.material.SetFloat("_LuminosityAmount", 0);
				}
			}
			else
			{
				foreach (MeshRenderer m in mr)
				{
					Shader shader = Shader.Find("Custom/ImageEffect");
					Material mat = m.material;
					m.material.shader = shader;
					m.material.SetTexture("_MainTex", mat.mainTexture);
					m.material.SetFloat("_LuminosityAmount", 0);
				}
			}
		}
	}
	void SetEnd(LevelCollectionInfo info)
	{
		GameObject go = Instantiate(end);
		// Named with its layout value so that a tap can compare it against LevelData.END.
		go.transform.SetParent(brickParent);
		go.name = info.value.ToString();
		go.transform.position = GetPosition(info.index);
	}
	#endregion

	#region UI过渡，关卡过渡
	/// <summary>
	/// The canvas is activated before the back button tween, and the callback runs when that tween
	/// completes.
	/// </summary>
	void ShowUI(System.Action callback)
	{
		canvas.SetActive(true);
		Tween.ShowButton(btnBack, 0.4f, () =>
		{
			DoCallback(callback);
		}, 1f);
	}

	void HideUI(System.Action callback)
	{
		// Input is disabled immediately. The canvas is turned off only after the callback has run.
		clickEnable = false;
		Tween.HideButton(btnBack, 0.4f, () =>
		{
			DoCallback(callback);
			canvas.SetActive(false);
		});
	}

	//这样封装一层是怕以后改回调规则方便维护
	void DoCallback(System.Action callback)
	{
		if (callback != null)
		{
			callback();
		}
	}

	void MoveCamera(Vector3 from, Vector3 to, float time, System.Action callback)
	{
		// Jumps to the start point first, then eases toward the target over the given number of
		// seconds.
		cam.transform.position = from;
		new Tween ().SetPlanTime (time).SetMiniUpdate ((t) => 
			{
				cam.transform.position = from + (to - from) * Tween.GetSinAreaPart (t);
			}).SetCallBack (() => 
			{
				DoCallback (callback);
			}).Do ();
	}

	//关卡完成回调
	void PassLevel(int star, System.Action callback)
	{
		// The next id is taken before the pass animation, while currentLevel still names the level
		// just passed.
		int nextId = LevelSaveInfo.GetNextLevelId(currentLevel);
		GetCurrentLevel().Pass(star, () =>
		{
			Level nextLevel = GetLevel(nextId);
			// Only a next level that exists and is still locked moves currentLevel forward and
			// plays the unlock; otherwise the callback runs with currentLevel unchanged.
			if(nextLevel != null && !nextLevel.unlock)
			{
				//过关后更新currentLevel使解锁的页面在本页定位
				currentLevel = nextId;
				//通过判断，主题关卡开启不出现界面
				if(currentLevel % 10 == 1 && !LevelData.IsMysterious(currentLevel))
				{
					//通关卡开启提示
					Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("RoleUnLock"));
					//当进度到达的时候解锁那些角色
					int levelPageNum = LevelSaveInfo.GetLevelPageNum(currentLevel);
					List<int> heroIdList = new List<int>();
					heroIdList.Clear();
					// Page numbers 2 to 10 each mark two hero ids as newly unlocked; any other
					// page marks none.
					switch (levelPageNum)
					{
					case 2:
						heroIdList.Add(1002);
						heroIdList.Add(1003);
						break;
					case 3:
						heroIdList.Add(1004);
						heroIdList.Add(1005);
						break;
					case 4:
						heroIdList.Add(1006);
						heroIdList.Add(1007);
						break;
					case 5:
						heroIdList.Add(1008);
						heroIdList.Add(1009);
						break;
					case 6:
						heroIdList.Add(1051);
						heroIdList.Add(1052);
						break;
					case 7:
						heroIdList.Add(1043);
						heroIdList.Add(1044);
						break;
					case 8:
						heroIdList.Add(1045);
						heroIdList.Add(1046);
						break;
					case 9:
						heroIdList.Add(1047);
						heroIdList.Add(1048);
						break;
					case 10:
						heroIdList.Add(1049);
						heroIdList.Add(1050);
						break;
					default:
						break;
					}
					//若为解锁过需要记录是否新解锁，角色取消读条
					foreach(int heroId in heroIdList)
					{
						SaveDataManager<PlayerDataManager>.Instance.SetRoleNewUnlock(heroId, true);
					}
				}

				//比较下一写是否是冲过级的
				Vector3 start = cam.transform.position;
				Vector3 end = new Vector3(GetCurrentLevel().transform.position.x, start.y, start.z);
				//如果x范围不行符合摄像机
				if (end.x < posMin || end.x > posMax || Mathf.Abs(start.x - end.x)<0.2f)
				{
					GetCurrentLevel().Unlock(() =>
					{
						ShowSelectedFrame(GetCurrentLevel().transform, () =>
						{
							DoCallback(callback);
						});
					});
				}
				else
				{
					MoveCamera(start, end, 0.8f, () =>
					{
						GetCurrentLevel().Unlock(() =>
						{
							ShowSelectedFrame(GetCurrentLevel().transform, () =>
							{
								DoCallback(callback);
							});
						});
					});
				}
			}
			else
			{
				DoCallback(callback);
			}
		});
	}

	Level GetLevel(int id)
	{
		// Returns null when no level has that save id as its name.
		return levelList.Find(item => item.gameObject.name.ToInt() == id);
	}
	Level GetCurrentLevel()
	{
		return GetLevel(currentLevel);
	}

	//摄像机由初始位置往下移动界面消失
	void LeaveToBottom(System.Action callback)
	{
		Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(false);

		// Both exits start from MID whatever the current height, then hide the UI before the
		// camera moves.
		Vector3 from = new Vector3(cam.transform.position.x, MID, cam.transform.position.z);
		Vector3 to = new Vector3(cam.transform.position.x, BTM, cam.transform.position.z);

		HideUI(() =>
		{
			MoveCamera(from, to, 1, callback);
		});
	}
	void LeaveToTop(System.Action callback)
	{
		Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(false);

		Vector3 from = new Vector3(cam.transform.position.x, MID, cam.transform.position.z);
		Vector3 to = new Vector3(cam.transform.position.x, TOP, cam.transform.position.z);
		// Unlike LeaveToBottom, this exit also hides the coins panel.
		Singleton<PanelManager>.Instance.HideCoins();

		HideUI(() =>
		{
			MoveCamera(from, to, 1, callback);
		});
	}
	#endregion

	#region 点击关卡跳转到普通或特殊战斗
	/// <summary>
	/// The last background index sent to MoveToLevel; 0 until SetBackGround first runs.
	/// </summary>
	int currentBgIndex;
	void ReadyFight(int i)
	{
		if(preview)
		{
			return;
		}
		// Stores the chosen level so that CallFromTop can work out what changed after the fight.
		currentLevel = i;
		Fight();
	}
	#endregion

	#region 点击普通关卡后进入战斗
	void Fight()
	{
		// Mystery levels are offset by 10000 before InitLevel; normal levels are passed as they
		// are.
		if (LevelData.IsMysterious (currentLevel))
			GameControl.Instance.InitLevel (
				LevelData.GetRealLevel(currentLevel) + 10000);
		else
			GameControl.Instance.InitLevel (
				LevelData.GetRealLevel(currentLevel));

		// The page deactivates only after the camera has risen out of view.
		LeaveToTop (() =>
			{
				SetActive (false);
			});
		SetBreath (false);
	}

	List<Transform> selectedFrameCube = new List<Transform>();

	/// <summary>
	/// The prefab's descendants start collapsed at the centre. ShowSelectedFrame drives the first
	/// four as edges, so the prefab needs at least four descendants in that order.
	/// </summary>
	void LoadSelectedFrame()
	{
		selectedFrame = Instantiate(Resources.Load("Prefabs/SelectLevel")) as GameObject;
		selectedFrame.transform.SetParent(this.transform);

		selectedFrameCube.Clear();

		Transform[] tfs = selectedFrame.transform.GetComponentsInChildren<Transform>();
		foreach(Transform tf in tfs)
		{
			if(tf != selectedFrame.transform)
			{
				tf.localPosition = Vector3.zero;
				tf.localScale = Vector3.zero;
				selectedFrameCube.Add(tf);
			}
		}
		selectedFrame.SetActive(false);
	}

	void ShowSelectedFrame(Transform tr, System.Action callback = null)
	{
		// When the frame is already shown, breathing stops and the edges collapse so the animation
		// replays from zero.
		if (selectedFrame.activeSelf)
		{
			SetBreath(false);
			selectedFrame.transform.localScale = new Vector3(1, selectedFrame.transform.localScale.y, 1);
			foreach(Transform child in selectedFrameCube)
			{
				child.localScale = Vector3.zero;
			}
		}
		selectedFrame.SetActive(true);

		selectedFrame.transform.position = new Vector3(tr.position.x, tr.position.y, selectedFrame.transform.position.z);
		
		float dis = 0.14f;
		new Tween ().SetPlanTime (0.3f).SetMiniUpdate ((t) =>
		{
			// len rises past its end value and settles at 0.14 when t=1, because sin(pi) is 0. At
			// t=0.5 it is 0.14*(0.6+0.5)=0.154.
			float len = dis * (Mathf.Sin (t * Mathf.PI) * 0.6f + t);
			float distance = 0.5f + len / 2;
			float length = 1 + len * 2;
			// Edges sit at plus or minus distance on the z and x axes, forming a square around the
			// level; the end values are distance 0.57 and length 1.28.
			selectedFrameCube[0].localPosition = new Vector3 (0, 0, distance);
			selectedFrameCube[0].localScale = new Vector3(length, 1, len);
			selectedFrameCube[1].localPosition = new Vector3(0, 0, -distance);
			selectedFrameCube[1].localScale = new Vector3(length, 1, len);
			selectedFrameCube[2].localPosition = new Vector3(-distance, 0, 0);
			selectedFrameCube[2].localScale = new Vector3(len, 1, length);
			selectedFrameCube[3].localPosition = new Vector3(distance, 0, 0);
			selectedFrameCube[3].localScale = new Vector3(len, 1, length);
		}).SetCallBack (() =>
		{
			DoCallback (callback);
		}).Do ();
	}

	void ShowSelectedFrameBreath()
	{
		if (!this.gameObject.activeSelf || !selectedFrame.activeSelf || !selectedFrameBreathFlag)
		{
			return;
		}
		breathTime += Time.deltaTime * 0.7f;
		// The x and z scale pulses between 0.93 and 1. |sin| repeats every 1 unit of breathTime,
		// which is about 1.43 seconds.
		float per = 1 - 0.07f * Mathf.Abs(Mathf.Sin(Mathf.PI * breathTime));
		selectedFrame.transform.localScale = new Vector3(per, selectedFrame.transform.localScale.y, per);
	}

	bool selectedFrameBreathFlag;
	float breathTime;
	void SetBreath(bool b)
	{
		selectedFrameBreathFlag = b;
	}
	#endregion

	/// <summary>
	/// Brings the page back without moving the camera, restoring the coins panel, the UI, input and
	/// breathing when a level is framed.
	/// </summary>
	void ResumePage()
	{
		ShowCoins();
		ShowUI(() =>
		{
			Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
			clickEnable = true;
			if(selectedFrame.activeSelf)
			{
				SetBreath(true);
			}
		});
	}
}

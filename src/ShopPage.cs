/*
 * Runs a sideways-scrolling shop of role models. Entries from a JSON resource each get a ShopRole
 * instance placed along x, and a camera slides between them. BottomToMiddle must be called to open
 * the page, because it refreshes unlock flags, sorts, lays out and raises the camera;
 * MiddleToBottom closes it. Update turns mouse drags into camera motion and chooses a target index
 * on release. LateUpdate then eases the camera onto that role, and SetCurrentRoleBtnText rebuilds
 * the buy button for it. The clickEnable and moveEnable flags block input while tweens run, and a
 * purchase goes through in-app payment on iPhone and through coins elsewhere.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public class ShopPage : MonoBehaviour {
	/// <summary>
	/// The role id is appended to this prefix to form the store product id.
	/// </summary>
	private const string productName = "com.velralia.cubetraveler.role.";

	// delegates
	public GameControl gameControl;

	// objects
	public Camera roleCamera;
	public GameObject canvas;
	public Transform rolesParent;
	public Button btnBack;
	public Button btnBuy;
	public Text txtBtnBuy;
	public Image imgCoin;
	public Text txtName;
	public Text txtUnlock;
	public GameObject plane;


	// values
	private bool isBtn = false;
	/// <summary>
	/// Template that is cloned once per role in LoadAllRoles.
	/// </summary>
	private GameObject sampleRole;
	/// <summary>
	/// Kept in JSON order, while roleList gets re-sorted, so the two lists are matched by id and
	/// not by index.
	/// </summary>
	private List<RoleInfo> roles = new List<RoleInfo>();
	private List<ShopRole> roleList = new List<ShopRole>();
	private Vector3 pos = new Vector3 (-25f, -10.2f, 62.8f); // initial pos value.

	// controllers
	private bool clickEnable = false;
	private bool moveEnable = false;
	/// <summary>
	/// Index into roleList, not roles: the role the camera is centred on.
	/// </summary>
	private int currentIndex = 1;

	// size and graph values.
	private float ROLE_MIDDLE = 2.5f;
	/// <summary>
	/// Camera y while the page is hidden; ROLE_MIDDLE is its y while browsing.
	/// </summary>
	private float ROLE_BOTTOM = 20f;
	private float ROLE_TOP = -12f;
	private float width = 5f; // horizontal range between two items.
	/// <summary>
	/// Screen pixels of drag per world unit: an 80-pixel drag moves the camera 1 unit, a fifth of
	/// the role spacing.
	/// </summary>
	private float widthUnit = 80f;

	// materials
	Material gray;

	// fields in LateUpdate and Update
	private float downTime = 0f;
	/// <summary>
	/// True from an accepted press until release.
	/// </summary>
	private bool dragFlag = false;
	private float offset = 0f;
	/// <summary>
	/// Role tapped at press time, reset to -1 as soon as the drag actually moves.
	/// </summary>
	private int clickIndex = -1;
	/// <summary>
	/// SmoothDamp state shared by LateUpdate, seeded from drag speed on release.
	/// </summary>
	Vector3 velocity = Vector3.zero;
	/// <summary>
	/// Set on the first drag frame and cleared only when LateUpdate snaps onto the target.
	/// </summary>
	private bool moving = false;
	private float moveSpeed = 0f;
	private float cacheX;

	void Awake() {
		LoadAllRoles();
		ButtonEvent.AddListener(this.gameObject, OnClick, OnDown);
		InitUI();
		// Roles are built and the listener registered before the page hides itself; it stays
		// hidden until BottomToMiddle activates it.
		this.gameObject.SetActive(false);
		gray = Resources.Load("Material/UIGray") as Material;
	}

	void OnEnable() {
		// Re-registered on every activation: opening the coin purchase hides the shop buttons, and
		// closing it shows them again.
		Singleton<PanelManager>.Instance.SetCoinsPanelCallback(OpenCoinsBuyDel, () => ShowButtons());
	}

	private void InitUI() {
		clickEnable = false;
		moveEnable = false;

		canvas.SetActive(false);
		// Zero scale lets the first SetCurrentRoleBtnText pass its scale check and tween the
		// button in.
		btnBuy.transform.localScale = Vector3.zero;
	}

	private void SetAlpha(Image img, float a) {
		if (img) {
			img.color = new Color(img.color.r, img.color.g, img.color.b, a);
		}
	}
	private void SetAlpha(Text txt, float a) {
		if (txt) {
			txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, a);
		}
	}

	// stop role animation, triggered by the beginning of moving
	private void StopRoleAnimation() {
		foreach (ShopRole r in roleList) {
			r.Stop();
		}
	}
	// play role animation, triggered at the end of moving
	private void PlayRoleAnimation() {
		// Only the focused role animates.
		roleList[currentIndex].Play();
	}

	// set each role unlock or not. triggered by entering shop.
	private void SetRoleUnlock() {
		// Role 1053's flag first follows ownership rather than level progress.
		if (SaveDataManager<PlayerDataManager>.Instance.FindRole(1053)) {
			GetShopRole(1053).unlock = true;
		} else {
			GetShopRole(1053).unlock = false;
		}
		LevelSaveInfo level = SaveDataManager<LevelSaveInfoManager>.Instance.GetLatestLevel();
		// On the last level the method returns here, so the other flags keep their previous
		// values.
		if (level.IsLastLevel()) {
			return;
		}
		int pageNum = level.GetLevelPageNum();
		foreach (RoleInfo ri in roles) {
			// A role unlocks once the latest page reaches its unlock value; at page 3, roles with
			// unlock 1 to 3 are unlocked.
			if (pageNum >= ri.unlock) {
				GetShopRole(ri.id).unlock = true;
			} else {
				GetShopRole(ri.id).unlock = false;
			}
		}
	}

	private ShopRole GetShopRole(int id) {
		// List.Find returns null for an id that is not in roleList.
		return roleList.Find(i => i.ID == id);
	}

	/// <summary>
	/// sort. role 1053 first, unlocked > locked, id < id
	/// </summary>
	private int SortRoleList(ShopRole a, ShopRole b) {
		int v = 1;
		// Example: an unlocked 1003 against a locked 1001 returns -1, so 1003 comes first; two
		// unlocked roles 1005 and 1002 compare by id, putting 1002 first.
		if (a.ID == 1053 && b.ID != 1053) {
			v = -1;
		} else if (b.ID == 1053 && a.ID != 1053) {
			v = 1;
		} else if (a.ID == 1053 && b.ID == 1053) {
			v = 0;
		} else if ((a.unlock && b.unlock) || (!a.unlock && !b.unlock)) {
			if (a.ID < b.ID) {
				v = -1;
			} else if (a.ID > b.ID) {
				v = 1;
			} else {
				v = 0;
			}
		} else if (a.unlock && !b.unlock) {
			v = -1;
		} else {
			v = 1;
		}
		return v;
	}

	// entry methods, called by other pages. `MiddleToBottom` is called when leaving
	public void BottomToMiddle(Action callback = null) {
		// Flags must be set before sorting, because the comparator reads them.
		SetRoleUnlock();

		roleList.Sort(SortRoleList);

		RoleInfo r = roles.Find(delegate(RoleInfo i) { return i.isUsing; });
		// Recomputed by id because the sort moves the in-use role.
		currentIndex = roleList.FindIndex(delegate(ShopRole i) { return i.ID == r.id; });
		SaveDataManager<PlayerDataManager>.Instance.UnlockRoleAchievement();

		this.gameObject.SetActive(true);

		// refresh position of items.
		for (int i = 0; i < roleList.Count; i++) {
			// Places the sorted order at x = i * width, so index 2 sits at x 10.
			roleList[i].transform.position = new Vector3 (i * width, 0f, 0f);
		}

		StopRoleAnimation();

		// The camera starts below the current role at ROLE_BOTTOM and rises to ROLE_MIDDLE over
		// the default one second.
		Vector3 initial = new Vector3(roleList[currentIndex].transform.position.x, ROLE_BOTTOM, roleCamera.transform.position.z);
		Vector3 target = new Vector3(roleList[currentIndex].transform.position.x, ROLE_MIDDLE, roleCamera.transform.position.z);
		MoveCamera(roleCamera, initial, target, () => {
			ShowButtons(delegate {
				if (callback != null) {
					callback();
				}
				moveEnable = true;
			});
			ShowCoinsPanel();
			PlayRoleAnimation();
			// After arrival the plane follows the camera while browsing; MovePlane(false) hands it
			// back to rolesParent.
			plane.transform.SetParent(roleCamera.transform);
		});
		// Runs at once, before the camera tween ends.
		MovePlane(true);
	}

	public void MiddleToBottom(Action callback = null) {
		StopRoleAnimation();
		moveEnable = false;

		Vector3 target = new Vector3(roleCamera.transform.position.x, ROLE_BOTTOM, roleCamera.transform.position.z);
		// The camera descends only after the buttons finish hiding, and the page deactivates after
		// the caller's callback.
		HideButtons(delegate {
			MovePlane(false);
			MoveCamera(roleCamera, roleCamera.transform.position, target, delegate {
				if (callback != null) {
					callback();
				}
				this.gameObject.SetActive(false);
			});
		});
	}

	private void HideBtnText() {
		clickEnable = false;
		// Hides only the buy button and unlock text; clickEnable stays false until
		// SetCurrentRoleBtnText shows the button again.
		Tween.HideButton(btnBuy, 0.3f);
		Tween.HidePanel(txtUnlock.gameObject, 0.3f);
	}

	// set the price text of the button according to the current object that is focused
	private void SetCurrentRoleBtnText() {
		// Does nothing while the canvas is hidden; ShowButtons activates the canvas before calling
		// this.
		if (!canvas.activeSelf) {
			return;
		}

		string content = GetCurrentSelectedRole().price.ToString();
		LevelSaveInfo level = SaveDataManager<LevelSaveInfoManager>.Instance.GetLatestLevel();
		bool unlockHide = false;
		// Cases in priority order: in use, owned, locked by level, phone store price, else the
		// coin price that content already holds.
		if (GetCurrentSelectedRole().isUsing) {
			content = Singleton<TextManager>.Instance.Get("ShiYongZhong");
			imgCoin.gameObject.SetActive(false);
			btnBuy.interactable = false;
			btnBuy.image.material = gray;
			txtUnlock.gameObject.SetActive(false);
		} else if (SaveDataManager<PlayerDataManager>.Instance.FindRole(GetCurrentSelectedRole().id)) {
			content = Singleton<TextManager>.Instance.Get("ShiYong");
			imgCoin.gameObject.SetActive(false);
			btnBuy.interactable = true;
			btnBuy.image.material = null;
			txtUnlock.gameObject.SetActive(false);
		} else if (!level.IsLastLevel() && GetCurrentSelectedRole().unlock > level.GetLevelPageNum()) {
			content = Singleton<TextManager>.Instance.Get("WeiJieSuo");
			btnBuy.interactable = false;
			imgCoin.gameObject.SetActive(false);
			btnBuy.image.material = gray;
			txtUnlock.gameObject.SetActive(true);
			if (GetCurrentSelectedRole().id == 1053) {
				txtUnlock.text = "分享10次获得";
			} else {
				// The unlock page becomes a level number: unlock 3 gives (3 - 1) * 10 + 1 = 21.
				txtUnlock.text = string.Format(Singleton<TextManager>.Instance.Get("RoleLocked"), (GetCurrentSelectedRole().unlock - 1) * 10 + 1);
			}
			unlockHide = true;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			imgCoin.gameObject.SetActive(false);
			btnBuy.interactable = true;
			btnBuy.image.material = null;
			string id = productName + GetCurrentSelectedRole().id;
			// On phones the label is the store price string, and the coin icon is hidden.
			content = InAppPurchase.Instance.GetProductPrice(id);
			txtUnlock.gameObject.SetActive(false);
		} else {
			imgCoin.gameObject.SetActive(true);
			btnBuy.interactable = true;
			btnBuy.image.material = null;
			txtUnlock.gameObject.SetActive(false);
		}

		txtBtnBuy.text = content;

		if (Singleton<TextManager>.Instance.GetLanguage() == Language.Chinese) {
			txtName.text = GetCurrentSelectedRole().name;
		} else {
			txtName.text = GetCurrentSelectedRole().en;
		}

		btnBuy.gameObject.SetActive(true);
		// If the button is already shown, no tween runs and clickEnable is left as it is.
		if (btnBuy.transform.localScale.x > 0.9f) {
			return;
		}

		if (unlockHide) {
			Tween.ShowPanel(txtUnlock.gameObject, 0.3f);
		}
		// Clicks resume only when the show tween ends.
		Tween.ShowButton(btnBuy, 0.3f, delegate {
			clickEnable = true;
		});
	}

	private void ShowButtons(Action callback = null) {
		canvas.SetActive(true);
		SetCurrentRoleBtnText();
		// The caller's callback runs first, then both input flags are enabled.
		Tween.ShowButton(btnBack, 0.3f, delegate {
			if (callback != null) {
				callback();
			}
			clickEnable = true;
			moveEnable = true;
		});
	}

	private void HideButtons(Action callback = null) {
		clickEnable = false;

		Tween.HideButton(btnBack, 0.5f);
		Tween.HidePanel(txtUnlock.gameObject, 0.5f);
		// The canvas goes inactive only after the buy button's hide tween and the caller's
		// callback.
		Tween.HideButton(btnBuy, 0.5f, delegate {
			if (callback != null) {
				callback();
			}
			canvas.SetActive(false);
		});
	}

	private void ShowCoinsPanel() {
		Singleton<PanelManager>.Instance.ShowCoins(OpenCoinsBuyDel, () => {
			ShowButtons();
		});
	}

	/// <summary>
	/// Hook handed to PanelManager: it stops drag input and hides the buttons, running the given
	/// callback once they are hidden.
	/// </summary>
	private void OpenCoinsBuyDel(Action callback) {
		moveEnable = false;

		HideButtons(callback);
	}

	// LateUpdate moving according to the current selected object
	void LateUpdate() {
		// Eases only after release; during a drag Update moves the camera directly.
		if (moving && !dragFlag) {
			this.roleCamera.transform.position = Vector3.SmoothDamp(this.roleCamera.transform.position, new Vector3(roleList[currentIndex].transform.position.x, this.roleCamera.transform.position.y, this.roleCamera.transform.position.z), ref velocity, 0.3f);
			// Within 0.05 units the camera snaps exactly, clears motion state and refreshes the
			// button and animation.
			if (Mathf.Abs(this.roleCamera.transform.position.x - roleList[currentIndex].transform.position.x) <= 0.05f) {
				moving = false;
				isBtn = false;
				moveSpeed = 0f;
				this.roleCamera.transform.position = new Vector3(roleList[currentIndex].transform.position.x, this.roleCamera.transform.position.y, this.roleCamera.transform.position.z);
				SetCurrentRoleBtnText();
				PlayRoleAnimation();
			}
		}
	}
	// Update dragging fields by mouse position
	void Update() {
		// Input is ignored while moving is disabled, while a UI button is pressed, or for a new
		// press in the top 20% of the screen (above y 864 on a 1080-pixel screen). A drag already
		// under way is not stopped by that band.
		if (!moveEnable || isBtn || !dragFlag && Input.mousePosition.y > Screen.height * 0.8f) {
			if (isBtn && Input.GetMouseButtonUp(0)) {
				// isBtn is cleared here because the early return skips the release branch.
				isBtn = false;
			}
			return;
		}

		if (Input.GetMouseButtonDown(0)) {
			cacheX = Input.mousePosition.x;

			downTime = Time.time;

			dragFlag = true;

			Ray ray = roleCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			GameObject go = null;
			// A ray from the pointer finds which role, if any, was tapped.
			if (Physics.Raycast(ray, out hit)) {
				go = hit.collider.gameObject;
			}
			for (int i = 0; i < roleList.Count; i++) {
				if (go == roleList[i].gameObject) {
					clickIndex = i;
					if (clickIndex != currentIndex) {
						// Tapping a role other than the focused one hides the buy button, since
						// focus will change.
						HideBtnText();
					}
				}
			}
		} else if (Input.GetMouseButton(0)) {
			if (!dragFlag) {
				return;
			}
			moving = true;
			// Pixel delta turns into world units: a 40-pixel move right gives 0.5, moving the
			// camera 0.5 left.
			offset = (Input.mousePosition.x - cacheX) / widthUnit;
			roleCamera.transform.position += offset * Vector3.left;
			// The camera is clamped two units past the first and last roles, with zero speed there
			// so no fling follows.
			if (roleCamera.transform.position.x < roleList[0].transform.position.x - 2f) {
				roleCamera.transform.position = new Vector3(roleList[0].transform.position.x - 2f, roleCamera.transform.position.y, roleCamera.transform.position.z);
				moveSpeed = 0f;
			} else if (roleCamera.transform.position.x > roleList[roleList.Count - 1].transform.position.x + 2f) {
				roleCamera.transform.position = new Vector3(roleList[roleList.Count - 1].transform.position.x + 2f, roleCamera.transform.position.y, roleCamera.transform.position.z);
				moveSpeed = 0f;
			} else {
				// Speed in units per second: an offset of 0.5 over 1/60 s gives 30.
				moveSpeed = offset / Time.unscaledDeltaTime;
			}
			if (moveSpeed != 0f) {
				// Any real movement cancels the tap, so release flings instead of jumping to the
				// tapped role.
				clickIndex = -1;
				if (clickEnable) {
					HideBtnText();
				}
			}

			cacheX = Input.mousePosition.x;
			downTime = Time.time;

			// A ray through the screen centre keeps currentIndex on the role under the camera
			// while every role's animation is stopped.
			Ray ray = roleCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
			RaycastHit hit;
			GameObject go = null;
			if (Physics.Raycast(ray, out hit)) {
				go = hit.collider.gameObject;
			}
			for (int i = 0; i < roleList.Count; i++) {
				if (go == roleList[i].gameObject) {
					currentIndex = i;
				}
				roleList[i].Stop();
			}
		} else if (Input.GetMouseButtonUp(0)) {
			velocity = moveSpeed * Vector3.right * Time.deltaTime;
			dragFlag = false;
			if (clickIndex >= 0) {
				currentIndex = clickIndex;
			} else {
				// Fling: (int)(-30) / 8 = -3 moves three roles toward index 0, capped at 8 either
				// way, then clamped to the list.
				int step = Mathf.Clamp((int)(-moveSpeed) / 8, -8, 8);
				currentIndex = Mathf.Clamp(step + currentIndex, 0, roleList.Count - 1);
			}
		}
	}

	void OnDown(GameObject go) {
		// Marks a UI press so Update skips it.
		isBtn = true;
	}

	void OnClick(GameObject go) {
		isBtn = false;
		// Clicks are ignored while dragging or easing.
		if (!clickEnable || dragFlag || moving) {
			return;
		}
		if (go == btnBack.gameObject) {
			BackToWelcome();
		} else if (go == btnBuy.gameObject) {
			if (GetCurrentSelectedRole().isUsing || !btnBuy.interactable) {
				return;
			}
			// A role that is not owned is bought; an owned one is equipped in the else branch.
			if (!SaveDataManager<PlayerDataManager>.Instance.FindRole(GetCurrentSelectedRole().id)) {
				clickEnable = false;
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					string id = productName + GetCurrentSelectedRole().id;
					InAppPurchase.Instance.RequestPayment(id, delegate(string s) {
						// A non-empty result counts as paid; anything else re-enables input.
						if (!string.IsNullOrEmpty(s)) {
							SaveDataManager<PlayerDataManager>.Instance.AddRole(GetCurrentSelectedRole().id);
							GetCurrentSelectedRole().isOwned = true;
							SetCurrentRoleBtnText();
							Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("GouMaiChengGong"));
							MusicManager.GetManager().Play("success");

							User.CostMoney(3, "购买角色：" + GetCurrentSelectedRole().id);
							Jump();
						} else {
							moveEnable = true;
							clickEnable = true;
						}
					});
				} else {
					// Coin purchase: the earlier callbacks only re-show the buttons, and the last
					// one applies the purchase the same way as the payment path.
					Singleton<PanelManager>.Instance.CostCoins(GetCurrentSelectedRole().price, OpenCoinsBuyDel, () => {
						ShowButtons();
					}, () => {
						ShowButtons();
					}, () => {
						SaveDataManager<PlayerDataManager>.Instance.AddRole(GetCurrentSelectedRole().id);
						GetCurrentSelectedRole().isOwned = true;
						SetCurrentRoleBtnText();
						Singleton<PanelManager>.Instance.ShowNotice(Singleton<TextManager>.Instance.Get("GouMaiChengGong"));
						MusicManager.GetManager().Play("success");
						User.CostCoin(GetCurrentSelectedRole().price, "购买角色：" + GetCurrentSelectedRole().id);

						Jump();
					}, false);
				}
			} else {
				// Only one role is in use at a time: all are cleared, the current one is set, then
				// its id is saved.
				roles.ForEach(delegate(RoleInfo item) {
					item.isUsing = false;
				});
				GetCurrentSelectedRole().isUsing = true;
				SetCurrentRoleBtnText();
				Turn();
				SaveDataManager<PlayerDataManager>.Instance.SetUsingRoleId(GetCurrentSelectedRole().id);
			}
		}
	}

	private void BackToWelcome() {
		MiddleToBottom();
		// The welcome page is requested after one second, while MiddleToBottom's tweens are still
		// running.
		Tween.Wait(1f, PageController.GetWelcomePageFromTop);
	}

	// Basic operations. move and alpha.
	private void MoveCamera(Camera cam, Vector3 initial, Vector3 target, Action callback = null, float time = 1f) {
		// The camera snaps to initial, then moves along GetSinAreaPart(t) of the way to target
		// over time seconds.
		cam.transform.position = initial;

		Tween move = new Tween();

		move.SetPlanTime(time).SetMiniUpdate((float t) => {
			cam.transform.position = initial + (target - initial) * Tween.GetSinAreaPart(t);
		}).
		SetCallBack(delegate() {
			if (callback != null) {
				callback();
			}
		}).
		Do();
	}

	// move the plane into or out of the scene of camera
	private void MovePlane(bool into) {
		if (into) {
			// Copies the camera's local x and keeps the plane's own y and z.
			plane.transform.localPosition = new Vector3(roleCamera.transform.localPosition.x, plane.transform.localPosition.y, plane.transform.localPosition.z);
		} else {
			plane.transform.SetParent(rolesParent);
		}
	}

	// called by left and right button.
	private void Move(bool left = false, int index = 1) {
		// Steps currentIndex by index, clamped to the list, and does nothing when already at that
		// end. It resets role scale and z, then moves the camera over 0.8 s.
		if (!clickEnable) {
			return;
		}
		if (left) {
			if (currentIndex <= 0) {
				return;
			} else {
				currentIndex -= index;
				if (currentIndex < 0) {
					currentIndex = 0;
				}
			}
		} else {
			if (currentIndex >= roleList.Count - 1) {
				return;
			} else {
				currentIndex += index;
				if (currentIndex > roleList.Count - 1) {
					currentIndex = roleList.Count - 1;
				}
			}
		}
		clickEnable = false;

		foreach (ShopRole o in roleList) {
			o.transform.localScale = Vector3.one;
			o.transform.position = new Vector3(o.transform.position.x, o.transform.position.y, 0f);
		}
		float targetX = roleList[currentIndex].transform.position.x;
		MoveCamera(roleCamera, roleCamera.transform.position, new Vector3(targetX, ROLE_MIDDLE, roleCamera.transform.position.z), delegate {
			clickEnable = true;
			SetCurrentRoleBtnText();
		}, 0.8f);
	}
		
	// load sample roles. essential.
	private void LoadAllRoles() {
		TextAsset roleFile = Resources.Load<TextAsset> ("Shop/RoleInfo");
		// Without the resource, roles stays empty and no role objects are created.
		if (roleFile) {
			roles = JsonMapper.ToObject<List<RoleInfo>> (roleFile.text);
			sampleRole = Resources.Load ("Prefabs/RoleSample") as GameObject;
			// Stays -1 if no role matches the saved in-use id.
			currentIndex = -1;
			for (int i = 0; i < roles.Count; i++) {
				GameObject go = GameObject.Instantiate (sampleRole);
				go.transform.name = roles [i].id.ToString ();
				ShopRole role = go.GetComponent<ShopRole> ();
				role.ID = roles [i].id;
				role.trigger = true;
				go.transform.SetParent (rolesParent);
				roleList.Add (role);

				if (roles [i].id == SaveDataManager<PlayerDataManager>.Instance.GetUsingRoleId()) {
					// The in-use role also counts as owned.
					roles[i].isOwned = true;
					roles [i].isUsing = true;
					currentIndex = i;
				} else if (SaveDataManager<PlayerDataManager>.Instance.FindRole (roles [i].id)) {
					roles [i].isOwned = true;
				}
				go.transform.position = new Vector3 (i * width, 0f, 0f);
			}
		}
	}

	// get the role info of the currently focused item
	private RoleInfo GetCurrentSelectedRole() {
		return roles.Find((RoleInfo i) => {
			// Matches by id because sorting roleList breaks index alignment with roles.
			return roleList[currentIndex].ID == i.id;
		});
	}

	void Jump() {
		// Input stays locked until the role's animation callback runs.
		moveEnable = false;
		clickEnable = false;
		roleList[currentIndex].Jump(1.5f, delegate {
			moveEnable = true;
			clickEnable = true;
		});	
	}

	void Turn() {
		moveEnable = false;
		clickEnable = false;
		roleList[currentIndex].Turn(0.5f, 1.5f, delegate {
			moveEnable = true;
			clickEnable = true;
		});
	}
}

/*
 * Runs the title screen and the role shop as one page, moving the camera between three fixed
 * heights and driving every transition through chained Tween callbacks. Entry methods
 * (BottomToMiddle, TopToMiddle, GetShopByRoleId) bring the page in, and leaving calls Play or
 * PlayWithUsingRole. In shop mode the roles are children of sampleModel, spaced widthSpace apart,
 * and a horizontal drag slides sampleModel until one role sits at the centre. The flags
 * clickEnabled, moveEnable, isBtn, showingShop, dragging and moving are shared by Update,
 * LateUpdate and the button handler, so each sequence must switch them off at its start and back
 * on in its final callback. currentIndex always names the centred role and is only valid after the
 * shop list has been sorted.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// MonoBehaviour that owns the welcome buttons, the shop overlay and the role carousel, and keeps
/// their input flags consistent across asynchronous tweens.
/// </summary>
public class WelcomePage : MonoBehaviour
{
    public GameObject title;
    public Button btnShop;
    public Button btnSettings;
    public Text tap;
    public Button btnClear;
    public new Camera camera;
    public Transform sampleModel;
    public Transform stage; //for rotate 45degree
    public GameObject shopUI;
    public Text txtName;
    public Button btnBuy;
    public Text txtBuy;
    public Text txtUnlock;
    public Button btnBack;

    public GameObject tip;

    /// <summary>
    /// Gates welcome taps and shop button clicks; each animated sequence turns it off and its last
    /// callback turns it back on.
    /// </summary>
    private bool clickEnabled;
    /// <summary>
    /// True while the shop overlay is the active mode; OnClick branches on it and Update ignores
    /// start taps while it is set.
    /// </summary>
    private bool showingShop;
    /// <summary>
    /// Index into shopRolesList of the centred role; it becomes stale after Sort, so it is
    /// recomputed right after each sort.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Set after the first BottomToMiddle so the screen fade-in plays only once.
    /// </summary>
    private bool faded;
    private Material gray;
    private bool isNewRole;

    private int shareTimes;

    private int starAmount;

    /// <summary>
    /// Buy-button mode chosen by SetCurrentRoleInfo and read by OnClick to decide what a press on
    /// btnBuy does.
    /// </summary>
    private enum BuyState
    {
        NONE,
        USING,
        USABLE,
        ENABLE,
        LOCKED
    }
    private BuyState buyState;

    /// <summary>
    /// Enables the tap-text alpha pulse in UpdateTap; ShowButtons sets it and HideButtons clears
    /// it.
    /// </summary>
    private bool updateTap;
    private float updateTapTime;

    /// <summary>
    /// Set when a press begins on a registered control, so the same press is not also read as a
    /// start tap or a carousel drag; cleared on mouse release.
    /// </summary>
    private bool isBtn;

    private List<RoleInfo> rolesList = new List<RoleInfo>();
    private List<ShopRole> shopRolesList = new List<ShopRole>();
    /// <summary>
    /// Index the next swipe counts its step from; set to currentIndex on press and updated by
    /// TriggerDel.
    /// </summary>
    private int triggerIndex;
    /// <summary>
    /// Horizontal gap between neighbouring roles in sampleModel space.
    /// </summary>
    private float widthSpace = 5;
    /// <summary>
    /// Z offset at which non-centred roles are placed.
    /// </summary>
    private float forwardSpace = 4;
    private float initX = 30; //must be bigger than 15

    private bool moveEnable; //background sensor

    /// <summary>
    /// True from a press inside the drag band until its release.
    /// </summary>
    private bool dragging;
    /// <summary>
    /// Pointer x of the previous drag frame, so each frame's offset is only the latest movement.
    /// </summary>
    private float downX;
    private Vector3 downPos;
    /// <summary>
    /// Set once the pointer travels more than a pixel; LateMove keeps easing sampleModel while it
    /// stays true after release.
    /// </summary>
    private bool moving;
    /// <summary>
    /// Last per-frame drag velocity in world units per second; the release step is derived from it.
    /// </summary>
    private float speed;
    private float offset;
    /// <summary>
    /// List index of the role hit by the press ray, or -1 when the press hit no role.
    /// </summary>
    private int clickIndex = -1;
    /// <summary>
    /// sampleModel x limits; past them a drag meets resistance and LateMove pulls the carousel
    /// back.
    /// </summary>
    private float posLeft;
    private float posRight;
    private float resistance;
    /// <summary>
    /// SmoothDamp's running velocity state, kept between LateMove frames.
    /// </summary>
    private Vector3 velocity;

    private float downTime;
    private float moveTime;

    private bool downing;

    /// <summary>
    /// Prefix joined with a role ID to form the in-app product name.
    /// </summary>
    const string productName = "com.velralia.cubetraveler.role.";

    /// <summary>
    /// Coins granted as a bonus with every role purchase.
    /// </summary>
    const int COINS_NUM = 100;

    /// <summary>
    /// Pixels of pointer travel per world unit of carousel movement, e.g. a 130 px drag moves
    /// sampleModel by 2 units.
    /// </summary>
    const float rate = 65f;

    /// <summary>
    /// Returns false, so the clear-button branches run whenever PageController.HideClearButton is
    /// off.
    /// </summary>
    bool IsRelease()
    {
        return false;
    }

    /// <summary>
    /// Puts the welcome buttons into their hidden starting state (transparent images, zero-scaled
    /// tap text) so ShowButtons can animate them in, and blocks coins-panel clicks until the entry
    /// sequence re-enables them.
    /// </summary>
    void InitBtnsAlpha()
    {
        Color c = new Color(1, 1, 1, 0);
        btnSettings.gameObject.GetComponent<Image>().color = c;
        btnShop.gameObject.GetComponent<Image>().color = c;
        tap.transform.localScale = Vector3.zero;
        if (!IsRelease() && !PageController.Instance.HideClearButton)
            btnClear.gameObject.GetComponent<Image>().color = c;

        Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(false);
    }

    /// <summary>
    /// Leaves the welcome screen for play: buttons and title hide at the same time, then the
    /// background building appears, the camera moves from MIDDLE to BOTTOM and the current role is
    /// applied to the game. Because the move is fast, callback runs 0.2 s into the camera move and
    /// the page deactivates itself when the move ends.
    /// </summary>
    public void MiddleToTop(System.Action callback = null)
    {
        HideButtons(null);
        HideTitle(() => {
            GameControl.Instance.MyGameBackGround.ShowBackgroundBuilding(2f);
            Move(MIDDLE, BOTTOM, callback, true);
            SetRoleAndFoot();
        });
    }

    //from game level page to welcome page
    public void TopToMiddle(System.Action callback = null)
    {
        // Reads the player's new-role flag from save data into isNewRole before the page is shown.
        isNewRole = SaveDataManager<PlayerDataManager>.Instance.GetNewRole();
        InitBtnsAlpha();
        gameObject.SetActive(true);
        // Order: camera BOTTOM to MIDDLE, then title, then buttons; coin clicks and callback come
        // only after the buttons finish.
        Move(BOTTOM, MIDDLE, () => {
            ShowTitle(() => {
                ShowButtons(() => {
                    Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
                    if(callback != null)
                        callback();
                });    
            });
        }, false);
    }

    /// <summary>
    /// Entry from below the title: camera TOP to MIDDLE, then buttons, then the current role jumps
    /// and callback runs when the jump lands. Clicks stay off until ShowButtons completes.
    /// </summary>
    public void BottomToMiddle(System.Action callback = null)
    {
        clickEnabled = false;
        InitBtnsAlpha();
        gameObject.SetActive(true);
        // After the first call the fade is skipped; otherwise the same sequence runs inside
        // FadeManager.FadeIn at speed 2.
        if (faded)
        {
            ShowTitle(() => {
                Move(TOP, MIDDLE, () => {
                    ShowButtons(() => {
                        shopRolesList[currentIndex].Jump(1f, () => {
                            if(callback != null)
                                callback();
                        });
                        Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
                    });
                }, false);
            });
        }
        else
        {
            faded = true;
            Singleton<FadeManager>.Instance.SetSpeed(2f);
            Singleton<FadeManager>.Instance.FadeIn(() => {
                ShowTitle(() => {
                    Move(TOP, MIDDLE, () => {
                        ShowButtons(() => {
                            shopRolesList[currentIndex].Jump(1f, () => {
                                if(callback != null)
                                    callback();
                            });
                            Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
                        });
                    }, false);
                });
            });        
        }
    }

    /// <summary>
    /// Drops the title in over 0.4 s while it grows. Y and scale share the factor t +
    /// 0.5·GetSinValue(t), and localY = 6 − 6·scale keeps the drop and the growth in step.
    /// </summary>
    void ShowTitle(System.Action callback)
    {
        Tween tween = new Tween();
        tween.SetPlanTime(0.4f)
            .SetMiniUpdate((float t) => {
                float localY = 6 - 6 * (t + Tween.GetSinValue(t) * 0.5f);
                title.transform.localPosition = new Vector3(0, localY, 0);
                float localScale = t + Tween.GetSinValue(t) * 0.5f;
                title.transform.localScale = new Vector3(localScale, localScale, 1);
            })
            .SetCallBack(() => {
                if(callback != null)
                    callback();
            })
            .Do();
    }

    /// <summary>
    /// Reverse of ShowTitle over 0.4 s, using the factor 1 − t + 0.5·GetSinValue(t), so the title
    /// shrinks while rising towards y = 6.
    /// </summary>
    void HideTitle(System.Action callback)
    {
        Tween tween = new Tween();
        tween.SetPlanTime(0.4f)
            .SetMiniUpdate((float t) => {
                float localY = 6 - 6 * (1 - t + Tween.GetSinValue(t) * 0.5f);
                title.transform.localPosition = new Vector3(0, localY, 0);
                float localScale = 1 - t + Tween.GetSinValue(t) * 0.5f;
                title.transform.localScale = new Vector3(localScale, localScale, 1);
            })
            .SetCallBack(() => {
                if(callback != null)
                    callback();
            })
            .Do();
    }

    /// <summary>
    /// Animates the welcome controls in over 0.4 s. Taps are re-enabled only in the settings
    /// button's completion, and after callback has run, so a callback that starts another sequence
    /// runs before the page accepts input.
    /// </summary>
    void ShowButtons(System.Action callback)
    {
        tap.text = Singleton<TextManager>.Instance.Get("TapToStart");

        float t = 0.4f;
        Tween.ShowPanel(tap.gameObject, t);
        if (!IsRelease() && !PageController.Instance.HideClearButton)
            Tween.ShowButton(btnClear, t);
        // The tip badge shows if any role ID still carries its new-unlock flag; the loop stops at
        // the first match.
        List<int> idList = Singleton<RoleModelManager>.Instance.GetRolesIdList();
        bool hasNewUnlock = false;
        for (int i = 0; i < idList.Count; ++i)
        {
            if (SaveDataManager<PlayerDataManager>.Instance.GetRoleNewUnlock(idList[i]))
            {
                hasNewUnlock = true;
                break;
            }
        }
        tip.SetActive(hasNewUnlock);
        Tween.ShowButton(btnShop, t, null);
        Tween.ShowButton(btnSettings, t, () => {
            if (callback != null)
                callback();
            clickEnabled = true;
            updateTap = true;
            
        });
        // Until the first-enter flag is set, the coins panel is shown with HideButtons and
        // ShowButtons as the hooks it uses to hide and restore this page.
        if (!SaveDataManager<PlayerDataManager>.Instance.GetFirstEnter())
        {
            Singleton<PanelManager>.Instance.ShowCoins(new NestedAction(HideButtons), () => {
                ShowButtons(null);
            });
        }
    }

    /// <summary>
    /// Turns clicks off at once, then hides the controls over 0.4 s; when the settings button is
    /// gone it runs callback, stops the pulse and resets the tap text to full alpha for the next
    /// show.
    /// </summary>
    void HideButtons(System.Action callback)
    {
        clickEnabled = false;
        float t = 0.4f;
        Tween.HidePanel(tap.gameObject, t);
        Tween.HideButton(btnShop, t);
        if (!IsRelease() && !PageController.Instance.HideClearButton)
            Tween.HideButton(btnClear, t);
        Tween.HideButton(btnSettings, t, () => {
            if (callback != null)
                callback();
            updateTap = false;
            SimpleApi.SetAlpha(tap, 1);
        });
    }

    /// <summary>
    /// Pulses the tap text between alpha 1 and 0.3: value = 1 − 0.7·|sin(π·time)| with time
    /// advancing at 0.7 per second, so one pulse lasts about 1.43 s and alpha reaches 0.3 at time
    /// 0.5.
    /// </summary>
    void UpdateTap()
    {
        if (updateTap)
        {
            updateTapTime += Time.deltaTime * 0.7f;
            float value = 1 - 0.7f * Mathf.Abs(Mathf.Sin(Mathf.PI * updateTapTime));
            SimpleApi.SetAlpha(tap, value);
        }
    }

    /// <summary>
    /// Roles must be loaded here, before any entry method indexes shopRolesList. The camera starts
    /// at TOP because BottomToMiddle moves it from TOP to MIDDLE.
    /// </summary>
    void Awake()
    {
        QualitySettings.antiAliasing = SaveDataManager<PlayerDataManager>.Instance.GetAntiAliasing();
        LoadRoles();

        ButtonEvent.AddListener(gameObject, OnClick, OnDown);
        camera.transform.position = TOP;

        PlayBgm();
        MusicManager.GetManager().SetState(SaveDataManager<PlayerDataManager>.Instance.GetSoundOn());
        
        // Material applied to the buy button while the selected role is locked.
        gray = Resources.Load("Material/UIGray") as Material;
    }

    void Start()
    {
        if (IsRelease() || PageController.Instance.HideClearButton)
            btnClear.gameObject.SetActive(false);
        InitShopUI();
    }

    void PlayBgm()
    {
        if (SaveDataManager<PlayerDataManager>.Instance.GetMusicOn())
        {
            Audio.Instance.PlayBgm("welcome");
        }
        else
        {
            Audio.Instance.StopBgm();
        }
    }

    /// <summary>
    /// Each time the page is activated, the coins panel hooks are set back to the welcome buttons,
    /// because the shop paths replace them with the shop UI hooks.
    /// </summary>
    void OnEnable()
    {
        Singleton<PanelManager>.Instance.SetCoinsPanelCallback(new NestedAction(HideButtons), ()=>{ShowButtons(null);});
    }

    /// <summary>
    /// Camera positions for the three screen states; only y differs.
    /// </summary>
    private static Vector3 TOP = new Vector3(0f, 17, -20f);
    private static Vector3 MIDDLE = new Vector3(0f, 4 , -20f);
    private static Vector3 BOTTOM = new Vector3(0f, -7 , -20f);

    /// <summary>
    /// Drives the tap pulse and carousel input every frame, then handles the start tap. While a
    /// registered button is pressed or clicks are disabled, it only waits for the release that
    /// clears isBtn.
    /// </summary>
    void Update()
    {
        UpdateTap();
        UpdateMoveEvent();
        if (isBtn || !clickEnabled)
        {
            if (Input.GetMouseButtonUp(0))
            {
                isBtn = false;
            }
            return;
        }
        if (!showingShop && Input.GetMouseButtonDown(0))
        {
            // Only presses below the top 20 % of the screen count, since mousePosition.y is
            // measured from the bottom.
            if (Input.mousePosition.y < Screen.height * 0.8f)
            {
                Ray r = camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // A press whose ray hits any collider makes the current role jump and blocks taps
                // until it lands; a press on empty space starts the game.
                if (Physics.Raycast(r, out hit))
                {
                    clickEnabled = false;
                    shopRolesList[currentIndex].Jump(1.5f, () => {
                            clickEnabled = true;
                        });
                }
                else
                {
                    clickEnabled = false;
                    Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(false);
                    Play();
                }
            }
        }
    }

    /// <summary>
    /// Tweens the camera from init to target over 0.7 s with sine easing. When fast is false,
    /// callback runs at the end. When fast is true, callback runs 0.2 s in, so the next page can
    /// start while the camera is still moving. At the end the page deactivates itself whenever fast
    /// is set or callback is null.
    /// </summary>
    void Move(Vector3 init, Vector3 target, System.Action callback, bool fast = false)
    {
        camera.transform.position = init;
        Tween tween = new Tween();
        tween.SetPlanTime(0.7f)
            .SetMiniUpdate((float t) => {
                camera.transform.position = init + (target - init) * Tween.GetSinAreaPart(t);
            })
            .SetCallBack(() => {
                if (!fast && callback != null)
                    callback();
                else
                    gameObject.SetActive(false);
            })
            .Do();
        if(fast)
        {
            Tween.Wait(0.2f, () => {
                if (callback != null)
                    callback();
            });
        }
    } 

    /// <summary>
    /// Registered through ButtonEvent with OnClick; marks that the current press began on a
    /// control.
    /// </summary>
    void OnDown(GameObject go)
    {
        isBtn = true;
    }

    /// <summary>
    /// Role price used for the purchase report: 6 on Android, otherwise 3 when the system language
    /// is Chinese and 6 for any other language.
    /// </summary>
    int GetRolePrice()
    {
        return (Application.platform == RuntimePlatform.Android) ? 6 : ( (Application.systemLanguage == SystemLanguage.Chinese) ? 3 : 6);
    }
        

    void OnClick(GameObject go)
    {
        // Ignores clicks during any sequence, any drag, or while the carousel is still settling.
        if (!clickEnabled || dragging || moving) return;
        if (showingShop)
        {
            if (go == btnBack.gameObject)
            {
                BackToWelcome();
            }
            else if (go == btnBuy.gameObject)
            {
                if (buyState == BuyState.USING)
                {
                    // USING and USABLE both leave the shop through PlayWithUsingRole; USABLE first
                    // records the centred role as the role in use.
                    PlayWithUsingRole(() => {
                        PageController.GetLevelPageFromBottom();
                    });
                }
                else if (buyState == BuyState.USABLE)
                {
                    SaveDataManager<PlayerDataManager>.Instance.SetUsingRoleId(shopRolesList[currentIndex].ID);
                    PlayWithUsingRole(() => {
                        PageController.GetLevelPageFromBottom();
                    });
                }
                else if (buyState == BuyState.ENABLE)
                {
                    // Locks input and dragging while a purchase is pending; every result path
                    // turns them back on.
                    clickEnabled = false;
                    moveEnable = false;

                    if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                    {
                        string full_product_name = productName + shopRolesList[currentIndex].ID;
                        // A non-empty result string counts as a successful payment; an empty one
                        // only restores input.
                        InAppPurchase.Instance.RequestPayment(full_product_name, (string s) =>
                            {
                                if (!string.IsNullOrEmpty(s))
                                {
                                    SaveDataManager<PlayerDataManager>.Instance.AddRole(shopRolesList[currentIndex].ID);
                                    Singleton<PanelManager>.Instance.AddCoins(COINS_NUM, null);
                                    Singleton<PanelManager>.Instance.ShowCoinsNotice(COINS_NUM);
                                    // On success the role becomes owned and gets the coin bonus,
                                    // and the button switches to the ShiYong text and USABLE state
                                    // without rebuilding the rest of the role info.
                                    txtBuy.text = Singleton<TextManager>.Instance.Get("ShiYong");
                                    buyState = BuyState.USABLE;

                                    MusicManager.GetManager().Play("success");

                                    User.CostMoney(GetRolePrice(), "购买角色：" + shopRolesList[currentIndex].ID);
                                    shopRolesList[currentIndex].Jump(1.5f, () => {
                                        moveEnable = true;
                                        clickEnabled = true;
                                    });
                                }
                                else
                                {
                                    moveEnable = true;
                                    clickEnabled = true;
                                }
                            });
                    }
                    else
                    {
                        // On other platforms the role's coin price is charged. The first callback
                        // hides the shop UI, the cancel and error paths bring it back with input
                        // re-enabled, and the success path mirrors the store success above.
                        Singleton<PanelManager>.Instance.CostCoins(GetCurrentSelectedRole().price, 
                            (b) => {
                                HideAllShopUI(b);
                            },
                            () => { // get coin cancel
                                ShowAllShopUI(() => {
                                    clickEnabled = true;
                                    moveEnable = true;
                                });
                            },
                            () => { // error
                                ShowAllShopUI(() => {
                                    clickEnabled = true;
                                    moveEnable = true;
                                });
                            },
                            () => { // success
                                SaveDataManager<PlayerDataManager>.Instance.AddRole(shopRolesList[currentIndex].ID);
                                Singleton<PanelManager>.Instance.AddCoins(COINS_NUM, null);
                                Singleton<PanelManager>.Instance.ShowCoinsNotice(COINS_NUM);
                                txtBuy.text = Singleton<TextManager>.Instance.Get("ShiYong");
                                buyState = BuyState.USABLE;

                                MusicManager.GetManager().Play("success");

                                User.CostMoney(3, "购买角色：" + shopRolesList[currentIndex].ID);
                                shopRolesList[currentIndex].Jump(1.5f, () => {
                                    moveEnable = true;
                                    clickEnabled = true;
                                });
                            },
                            false
                        );
                    }
                }
            }
        }
        else
        {
            if (go == btnSettings.gameObject)
            {
                // The settings panel opens only after the buttons are hidden, and ShowButtons runs
                // when the panel closes.
                Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(false);
                HideButtons(() => {
                    Singleton<PanelManager>.Instance.ShowSettingsPanel(() => {
                        ShowButtons(() => {
                            Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
                        });
                    });
                });
            }
            else if (go == btnShop.gameObject)
            {
                // The title and buttons hide together; GoShop starts when the buttons finish.
                HideTitle(null);
                HideButtons(GoShop);
            }
            else if (go == btnClear.gameObject)
            {
                // Wipes player and level save data, reloads the level page, and then writes the
                // feedback state so it is set after the wipe.
                SaveDataManager<PlayerDataManager>.Instance.Clear();
                SaveDataManager<LevelSaveInfoManager>.Instance.ClearSaveInfo();

                PageController.Instance.ReloadLevelPage();
                SaveDataManager<PlayerDataManager>.Instance.SetFeedbackState(false);
            }
        }
    }

    void Play()
    {
        MiddleToTop(() => {
            PageController.GetLevelPageFromBottom();
        });
    }

    /// <summary>
    /// Enters the shop from the welcome screen. It caches the share count and star total that the
    /// locked-role texts show, switches the coins panel hooks to the shop UI, sorts the roles and
    /// centres the role in use. Roles then slide in while the stage turns from 45° to 0° over 0.5
    /// s, and the shop UI appears after that.
    /// </summary>
    void GoShop()
    {
        shareTimes = GameControl.GetDifferentLevelShared();
        starAmount = SaveDataManager<LevelSaveInfoManager>.Instance.GetCollectedStars();
        SaveDataManager<PlayerDataManager>.Instance.SetNewRole(false);
        
        Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(false);
        Singleton<PanelManager>.Instance.SetCoinsPanelCallback(new NestedAction(HideAllShopUI), ()=>{ShowAllShopUI(()=>{moveEnable = true;});});

        showingShop = true;
        clickEnabled = false;
        SetRoleUnlock();
        shopRolesList.Sort(SortRoleList);
        // Must follow the sort, since sorting reorders the list that currentIndex refers to.
        currentIndex = shopRolesList.FindIndex(i => {
            return i.ID == SaveDataManager<PlayerDataManager>.Instance.GetUsingRoleId();
        });
        // With sampleModel back at x = 0, the role at local x = 0 is the centred one.
        sampleModel.localPosition = new Vector3(0, sampleModel.localPosition.y, sampleModel.localPosition.z);
        SetRolesPosition();
        Tween tween = new Tween();
        tween.SetPlanTime(0.5f)
            .SetMiniUpdate((float t) => {
                float value = Mathf.Lerp(45, 0, t);
                stage.localEulerAngles = new Vector3(stage.localEulerAngles.x, value, stage.localEulerAngles.z);
            })
            .SetCallBack(() => {
                ShowAllShopUI(()=>{
                    moveEnable = true;
                    Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
                });
            })
            .Do();
    }

    /// <summary>
    /// Places the centred role at the origin and every other role at (i − currentIndex)·widthSpace
    /// with z = forwardSpace. Roles whose target lies within ±initX start at ±initX on their side
    /// and slide in over 0.5 s; roles farther out are placed directly. For example, with
    /// currentIndex 2, index 4 targets x = 10, starts at 30 and tweens by −20, while index 9
    /// targets 35 and is placed there at once.
    /// </summary>
    void SetRolesPosition()
    {
        for (int i = 0; i < shopRolesList.Count; i++)
        {
            if (i == currentIndex)
            {
                shopRolesList[i].transform.localPosition = Vector3.zero;
            }
            else
            {
                float x = i > currentIndex ? initX : -initX;
                float targetX = (i - currentIndex) * widthSpace;
                if (targetX > -initX && targetX < initX)
                {
                    shopRolesList[i].transform.localPosition = new Vector3(x, 0, forwardSpace);
                    Vector3 offset = new Vector3(targetX, 0, forwardSpace) - new Vector3(x, 0, forwardSpace);
                    Tween.MoveObjectLocalPosition(shopRolesList[i].gameObject, offset, 0.5f);
                }
                else
                {
                    shopRolesList[i].transform.localPosition = new Vector3(targetX, 0, forwardSpace);
                }
                shopRolesList[i].gameObject.SetActive(true);
                shopRolesList[i].Stop();
            }
            // Copies each role's saved new-unlock flag onto its model.
            shopRolesList[i].NewUnlock = SaveDataManager<PlayerDataManager>.Instance.GetRoleNewUnlock(shopRolesList[i].ID);
        }
        // The walls are the first and last roles' places once their moves above end.
        posLeft = -(shopRolesList.Count - 1 - currentIndex) * widthSpace;
        // Example: 6 roles with currentIndex 2 give posLeft = −15 and posRight = 10, the
        // sampleModel x values that centre the last and the first role.
        posRight = currentIndex * widthSpace;
    }

    /// <summary>
    /// Leaves the shop: dragging and coin clicks stop, the coins panel hooks go back to the welcome
    /// buttons, the role in use is re-centred, the UI hides, other roles slide away and the stage
    /// turns back. showingShop is cleared only after the buttons are back, so start taps stay
    /// ignored until then.
    /// </summary>
    void BackToWelcome()
    {
        moveEnable = false;
        Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(false);
        Singleton<PanelManager>.Instance.SetCoinsPanelCallback(new NestedAction(HideButtons), ()=>{ShowButtons(null);});
        MoveCurrentToUsing(() => {
            HideAllShopUI(() => {
                MoveOtherRoles(() => {
                    ShowButtons(()=>{
                        showingShop = false;
                        Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
                    });
                    ShowTitle(null);
                });
            });
        });
    }

    /// <summary>
    /// Builds one ShopRole per entry of the Shop/RoleInfo JSON from the RoleSample prefab, parented
    /// to sampleModel at its origin and named by ID. Only the role in use stays active, and
    /// currentIndex becomes its index, or −1 if no role matches. If the asset is absent both lists
    /// stay empty.
    /// </summary>
    void LoadRoles()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("Shop/RoleInfo");
        if (textAsset)
        {
            rolesList = JsonMapper.ToObject<List<RoleInfo>>(textAsset.text);
            GameObject sample = Resources.Load("Prefabs/RoleSample") as GameObject;
            currentIndex = -1;
            for (int i = 0; i < rolesList.Count; i++)
            {
                GameObject roleObject = Instantiate(sample);
                roleObject.transform.name = rolesList[i].id.ToString();
                ShopRole shopRole = roleObject.GetComponent<ShopRole>();
                shopRole.ID = rolesList[i].id;
                shopRole.trigger = true;
                // Each role reports back through TriggerDel with its own GameObject.
                shopRole.del = TriggerDel;
                roleObject.transform.parent = sampleModel;
                roleObject.transform.localPosition = Vector3.zero;
                if (shopRole.ID == SaveDataManager<PlayerDataManager>.Instance.GetUsingRoleId())
                {
                    roleObject.SetActive(true);
                    currentIndex = i;
                }
                else
                {
                    roleObject.SetActive(false);
                }
                shopRolesList.Add(shopRole);
            }
        }
    }

    /// <summary>
    /// Records the list index of the role whose GameObject is passed in, or −1 if none matches; the
    /// next swipe counts its step from this index.
    /// </summary>
    void TriggerDel(GameObject go)
    {
        triggerIndex = shopRolesList.FindIndex(item => {
            return item.gameObject == go;
        });
    }

    ShopRole GetShopRole(int id)
    {
        return shopRolesList.Find(i => {
            return i.ID == id;
        });
    }


    /// <summary>
    /// Sets each role's unlock flag. Roles 1053 and 1054 are first marked unlocked only if owned.
    /// When the latest level is not the last one, every role in rolesList is then set from the page
    /// number, e.g. page 3 unlocks roles whose unlock value is 3 or less.
    /// </summary>
    void SetRoleUnlock()
    {
        if (SaveDataManager<PlayerDataManager>.Instance.FindRole(1053))
        {
            GetShopRole(1053).unlock = true;
        }
        else
        {
            GetShopRole(1053).unlock = false;
        }

        if (SaveDataManager<PlayerDataManager>.Instance.FindRole(1054))
        {
            GetShopRole(1054).unlock = true;
        }
        else
        {
            GetShopRole(1054).unlock = false;
        }

        LevelSaveInfo saveInfo = SaveDataManager<LevelSaveInfoManager>.Instance.GetLatestLevel();
        if (!saveInfo.IsLastLevel())
        {
            int pageNum = saveInfo.GetLevelPageNum();
            foreach (RoleInfo r in rolesList)
            {
                if (pageNum >= r.unlock)
                {
                    GetShopRole(r.id).unlock = true;
                }
                else
                {
                    GetShopRole(r.id).unlock = false;
                }
            }
        }
    }

    /// <summary>
    /// Comparison for Sort: ID 1053 first, then 1054, then unlocked roles before locked ones, with
    /// ties broken by ascending ID. For example, unlocked 1002 and 1007 and locked 1003 sort as
    /// 1002, 1007, 1003.
    /// </summary>
    int SortRoleList(ShopRole a, ShopRole b)
    {
        int r = 1;
        if (a.ID == 1053 && b.ID != 1053)
        {
            r = -1;
        }
        else if (b.ID == 1053 && a.ID != 1053)
        {
            r = 1;
        }
        else if (a.ID == 1053 && b.ID == 1053)
        {
            r = 0;
        }
        else if (a.ID == 1054 && b.ID != 1054)
        {
            r = -1;
        }
        else if (b.ID == 1054 && a.ID != 1054)
        {
            r = 1;
        }
        else if (a.ID == 1054 && b.ID == 1054)
        {
            r = 0;
        }
        else if ((a.unlock && b.unlock) || (!a.unlock && !b.unlock))
        {
            if (a.ID < b.ID)
            {
                r = -1;
            }
            else if (a.ID > b.ID)
            {
                r = 1;
            }
            else
            {
                r = 0;
            }
        }
        else if (a.unlock && !b.unlock)
        {
            r = -1;
        }
        else
        {
            r = 1;
        }
        return r;
    }

    void StopRoleAnimation()
    {
        foreach (ShopRole item in shopRolesList)
        {
            item.Stop();
        }
    }

    void PlayCurrentRoleAnimation()
    {
        shopRolesList[currentIndex].Play();
    }

    /// <summary>
    /// Looks up the RoleInfo for the centred role by ID; returns null if the JSON has no entry with
    /// that ID.
    /// </summary>
    RoleInfo GetCurrentSelectedRole()
    {
        return rolesList.Find(i => {
            return shopRolesList[currentIndex].ID == i.id;
        });
    }

    /// <summary>
    /// Zero scale lets the Show tweens grow the shop controls from nothing; the overlay starts
    /// hidden.
    /// </summary>
    void InitShopUI()
    {
        txtName.transform.localScale = Vector3.zero;
        btnBuy.transform.localScale = Vector3.zero;
        txtUnlock.transform.localScale = Vector3.zero;
        btnBack.transform.localScale = Vector3.zero;
        shopUI.SetActive(false);
    }

    /// <summary>
    /// Fills in and animates the name, buy button and unlock text for the centred role, and clears
    /// its new-unlock flag. If the overlay is inactive it returns without calling cb, so the flags
    /// that cb would re-enable stay off.
    /// </summary>
    void SetCurrentRoleInfo(System.Action cb)
    {
        if (!shopUI.activeSelf)
            return;
        SaveDataManager<PlayerDataManager>.Instance.SetRoleNewUnlock(shopRolesList[currentIndex].ID, false);
        shopRolesList[currentIndex].NewUnlock = false;
        RoleInfo role = GetCurrentSelectedRole();
        string price;
        LevelSaveInfo latestLevel = SaveDataManager<LevelSaveInfoManager>.Instance.GetLatestLevel();
        bool showUnlock = false;
        ShopRole shopRole = shopRolesList[currentIndex];
        // Checks run in priority order: role in use, then owned, then locked by level page, then
        // store price on mobile, then coin price elsewhere.
        if (shopRole.ID == SaveDataManager<PlayerDataManager>.Instance.GetUsingRoleId())
        {
            price = "Play";
            btnBuy.interactable = true;
            btnBuy.image.material = null;
            txtUnlock.gameObject.SetActive(false);
            buyState = BuyState.USING;
        }
        else if (SaveDataManager<PlayerDataManager>.Instance.FindRole(shopRole.ID))
        {
            price = Singleton<TextManager>.Instance.Get("ShiYong");
            btnBuy.interactable = true;
            btnBuy.image.material = null;
            txtUnlock.gameObject.SetActive(false);
            buyState = BuyState.USABLE;
        }
        else if (!latestLevel.IsLastLevel() && role.unlock > latestLevel.GetLevelPageNum())
        {
            price = Singleton<TextManager>.Instance.Get("WeiJieSuo");
            btnBuy.interactable = false;
            btnBuy.image.material = gray;
            
            txtUnlock.gameObject.SetActive(true);
            if (role.id == 1053)
            {
                txtUnlock.text = string.Format(Singleton<TextManager>.Instance.Get("ShareRoleInfo"), shareTimes, 10);
            }
            else if (role.id == 1054)
            {
                txtUnlock.text = string.Format(Singleton<TextManager>.Instance.Get("StarRoleInfo"), starAmount, 150);
            }
            else
            {
                // Shows the first level of the unlocking page, e.g. unlock 3 gives (3 − 1)·10 + 1
                // = 21.
                txtUnlock.text = string.Format(Singleton<TextManager>.Instance.Get("RoleLocked"), (GetCurrentSelectedRole().unlock - 1) * 10 + 1);
            }
            showUnlock = true;

            buyState = BuyState.LOCKED;
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            btnBuy.interactable = true;
            btnBuy.image.material = null;

            string full_product_name = productName + GetCurrentSelectedRole().id;
            // The price text comes from the store for the full product name.
            price = InAppPurchase.Instance.GetProductPrice(full_product_name);

            txtUnlock.gameObject.SetActive(true);
            txtUnlock.text = string.Format(Singleton<TextManager>.Instance.Get("BuyRoleToGetCoin"), COINS_NUM);

            showUnlock = true;

            buyState = BuyState.ENABLE;
        }
        else
        {
            price = role.price.ToString();
            btnBuy.interactable = true;
            btnBuy.image.material = null;
            buyState = BuyState.ENABLE;
            txtUnlock.gameObject.SetActive(true);
            txtUnlock.text = string.Format(Singleton<TextManager>.Instance.Get("BuyRoleToGetCoin"), COINS_NUM);

            showUnlock = true;
        }

        if (Singleton<TextManager>.Instance.GetLanguage() == Language.Chinese)
        {
            txtName.text = role.name;
        }
        else
        {
            txtName.text = role.en;
        }

        if (showUnlock)
        {
            Tween.ShowPanel(txtUnlock.gameObject, 0.3f, null);
        }
        Tween.ShowPanel(txtName.gameObject, 0.3f, null);
        
        txtBuy.text = price;
        btnBuy.gameObject.SetActive(true);
        // cb runs once the buy button finishes popping in, after 0.35 s.
        Tween.ShowButton(btnBuy, 0.35f, () => {
            DoCallback(cb);
        });
    }

    /// <summary>
    /// Called on every carousel press; turns clicks off and hides the role info, which
    /// SetCurrentRoleInfo brings back once the carousel settles.
    /// </summary>
    void HideCurrentRoleInfo()
    {
        clickEnabled = false;
        Tween.HidePanel(txtUnlock.gameObject, 0.3f, null);
        Tween.HidePanel(txtName.gameObject, 0.3f, null);
        Tween.HideButton(btnBuy, 0.3f);
    }

    /// <summary>
    /// Activates the overlay first, because SetCurrentRoleInfo does nothing while it is inactive.
    /// cb follows the back button's 0.4 s pop-in, and dragging and clicks are re-enabled when the
    /// role info finishes.
    /// </summary>
    void ShowAllShopUI(System.Action cb)
    {
        shopUI.SetActive(true);
        SetCurrentRoleInfo(()=>{moveEnable = true;clickEnabled = true;});
        Tween.ShowButton(btnBack, 0.4f, () => {
            DoCallback(cb);    
        });
    }

    /// <summary>
    /// Stops dragging, then hides the shop controls over 0.4 s and deactivates the overlay before
    /// cb. If the overlay is already hidden, cb runs at once so callers chaining on it still
    /// continue.
    /// </summary>
    void HideAllShopUI(System.Action cb)
    {
        moveEnable = false;
        if (!shopUI.activeSelf)
        {
            DoCallback(cb);
            return;
        }
        Tween.HideButton(btnBack, 0.4f);
        Tween.HidePanel(txtName.gameObject, 0.4f);
        Tween.HidePanel(txtUnlock.gameObject, 0.4f);
        Tween.HideButton(btnBuy, 0.4f, () => {
            shopUI.SetActive(false);
            DoCallback(cb);
        });
    }

    /// <summary>
    /// Invokes cb only when one was given.
    /// </summary>
    void DoCallback(System.Action cb)
    {
        if(cb != null)
            cb();
    }

    /// <summary>
    /// Carousel input. Nothing happens unless dragging is allowed, the press did not start on a
    /// control, and the pointer is either mid-drag or inside the band from 20 % to 80 % of screen
    /// height.
    /// </summary>
    void UpdateMoveEvent()
    {
        if (!moveEnable || isBtn || !dragging && (Input.mousePosition.y > Screen.height * 0.8f || Input.mousePosition.y < Screen.height * 0.2f)) return;
        if (Input.GetMouseButtonDown(0))
        {
            if (Input.mousePosition.y < Screen.height * 0.8f)
            {
                if (Input.mousePosition.y > Screen.height * 0.2f)
                {
                    downX = Input.mousePosition.x;
                    dragging = true;
                    // A press hides the role info, stops all role animations and resets the swipe
                    // base to the centred role.
                    HideCurrentRoleInfo();
                    downTime = Time.time;
                    StopRoleAnimation();
                    triggerIndex = currentIndex;
                    clickIndex = -1;
                    Ray r = camera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    GameObject clickedRoleGo = null;
                    if (Physics.Raycast(r, out hit))
                    {
                        clickedRoleGo = hit.collider.gameObject;  
                    }

                    // clickIndex ends up as the index of the role whose GameObject the ray hit, or
                    // stays −1.
                    for (int i = 0; i < shopRolesList.Count; i++)
                    {
                        if (clickedRoleGo == shopRolesList[i].gameObject)
                        {
                            clickIndex = i;
                        }
                    }
                }
            }
            downPos = Input.mousePosition;
            downing = true;
        }
        else if (dragging && Input.GetMouseButton(0))
        {
            if(Vector2.Distance(Input.mousePosition, downPos) > 1)
            {
                moving = true;
                // Per-frame offset in world units, since downX is updated after each move.
                offset = (Input.mousePosition.x - downX) / rate;

                // Pulling further past a wall is divided by 1 + overshoot, e.g. 1 unit past
                // posLeft halves a leftward drag.
                if (sampleModel.localPosition.x < posLeft)
                {
                    if (offset < 0)
                    {
                        resistance = 1 + (posLeft - sampleModel.localPosition.x);
                        offset /= resistance;
                    }
                }
                else if (sampleModel.localPosition.x > posRight)
                {
                    if (offset > 0)
                    {
                        resistance = 1 + (sampleModel.localPosition.x - posRight);
                        offset /= resistance;
                    }  
                }
                sampleModel.localPosition += offset * Vector3.right;
                // unscaledDeltaTime keeps the measured speed independent of the game's time scale.
                speed = offset / Time.unscaledDeltaTime;
                downX = Input.mousePosition.x;
            }
        }
        else if (dragging && Input.GetMouseButtonUp(0))
        {
            // Input stays off until the settle sequence below or LateMove calls
            // SetCurrentRoleInfo.
            dragging = false;
            resistance = 0;
            moveEnable = false;
            clickEnabled = false;
            if (moving)
            {
                float t = Time.time - downTime;
                // If the last frame barely moved, speed is rebuilt from the whole drag as pixels /
                // (hold time · 40).
                if (Mathf.Abs(speed) < 1f)
                {
                    speed = (Input.mousePosition.x - downPos.x) / (t * 40);
                }
                int step;
                // Fast swipes get one extra role in the swipe direction; speeds under 20 get none.
                int plus = speed < 0 ? 1 : -1;
                if (Mathf.Abs(speed) < 20)
                {
                    plus = 0;
                }
                // Leftward speed −100 gives (int) −100, negated 100, then 100/40 = 2 plus 1 = 3
                // roles forward. Speed 30 gives −30/40 = 0 plus −1 = one role back, and speed 10
                // gives 0, which snaps back to triggerIndex.
                step = -((int)speed) / 40 + plus;
                step = Mathf.Clamp(step, -8, 8);
                currentIndex = Mathf.Clamp(step + triggerIndex, 0, shopRolesList.Count - 1);
                // Longer jumps take longer, e.g. a step of 3 moves in 0.39 s.
                moveTime = Mathf.Abs(step) * 0.03f + 0.3f;
            }
            else if (clickIndex >= 0 && clickIndex != currentIndex)
            {
                moveTime = Mathf.Abs(clickIndex - currentIndex) * 0.03f + 0.3f;
                currentIndex = clickIndex;
                clickIndex = -1;
                Tween.MoveObjectLocalPosition(sampleModel.gameObject, new Vector3(-shopRolesList[currentIndex].transform.localPosition.x - sampleModel.localPosition.x, 0, 0), moveTime, () => {
                    Tween.Wait(0.2f, () => {
                        SetCurrentRoleInfo(()=>{
                            moveEnable = true;
                            clickEnabled = true;
                        });    
                    });
                    PlayCurrentRoleAnimation();
                });
            }
            else if(clickIndex == currentIndex || clickIndex == -1)
            {
                Tween.Wait(0.3f, () => {
                    SetCurrentRoleInfo(()=>{
                        moveEnable = true;
                        clickEnabled = true;
                    });
                    PlayCurrentRoleAnimation();
                });
            }
        }
    }

    /// <summary>
    /// Runs after Update, so on a release frame the currentIndex and moveTime chosen in
    /// UpdateMoveEvent are already set when LateMove reads them.
    /// </summary>
    void LateUpdate()
    {
        LateMove();
    }

    /// <summary>
    /// Settles the carousel after a swipe. Past a wall it eases sampleModel back with SmoothDamp
    /// (0.2 s) until within 0.01, then snaps to the wall and centres the last or first role.
    /// Otherwise it clears moving at once and tweens to the role chosen at release.
    /// </summary>
    void LateMove()
    {
        if (moving && !dragging)
        {
            if (sampleModel.localPosition.x < posLeft)
            {
                sampleModel.localPosition = Vector3.SmoothDamp(sampleModel.localPosition, new Vector3(posLeft, sampleModel.localPosition.y, sampleModel.localPosition.z), ref velocity, 0.2f);
                if (Mathf.Abs(sampleModel.localPosition.x - posLeft) <= 0.01f)
                {
                    moving = false;
                    sampleModel.localPosition = new Vector3(posLeft, sampleModel.localPosition.y, sampleModel.localPosition.z);
                    // posLeft centres the last role, so that role becomes current.
                    currentIndex = shopRolesList.Count - 1;
                    SetCurrentRoleInfo(()=>{
                        moveEnable = true;
                        clickEnabled = true;
                    });
                    PlayCurrentRoleAnimation();
                }
            }
            else if (sampleModel.localPosition.x > posRight)
            {
                sampleModel.localPosition = Vector3.SmoothDamp(sampleModel.localPosition, new Vector3(posRight, sampleModel.localPosition.y, sampleModel.localPosition.z), ref velocity, 0.2f);
                if (Mathf.Abs(sampleModel.localPosition.x - posRight) <= 0.01f)
                {
                    moving = false;
                    sampleModel.localPosition = new Vector3(posRight, sampleModel.localPosition.y, sampleModel.localPosition.z);
                    currentIndex = 0;
                    SetCurrentRoleInfo(()=>{
                        moveEnable = true;
                        clickEnabled = true;
                    });
                    PlayCurrentRoleAnimation();
                }
            }
            else
            {
                moving = false;
                Tween.MoveObjectLocalPosition(sampleModel.gameObject, new Vector3(-shopRolesList[currentIndex].transform.localPosition.x - sampleModel.localPosition.x, 0, 0), moveTime, () => {
                    Tween.Wait(0.2f, () => {
                        SetCurrentRoleInfo(()=>{
                            moveEnable = true;
                            clickEnabled = true;
                        });
                    });
                    PlayCurrentRoleAnimation();
                });
            }
        }
    }

    /// <summary>
    /// Re-centres the role in use when the browsing selection differs from it. Only that role keeps
    /// its trigger on, all roles are stopped and pushed to z = forwardSpace, and sampleModel shifts
    /// by the gap between the two roles in 0.4 s plus 0.03 s per index apart. If that role is
    /// already centred, cb runs at once.
    /// </summary>
    void MoveCurrentToUsing(System.Action cb)
    {
        if (shopRolesList[currentIndex].ID == SaveDataManager<PlayerDataManager>.Instance.GetUsingRoleId())
        {
            DoCallback(cb);
            return;
        }

        var usingIndex = shopRolesList.FindIndex(item => {
            return item.ID == SaveDataManager<PlayerDataManager>.Instance.GetUsingRoleId();
        });
        for (int i = 0; i < shopRolesList.Count; i++)
        {
            shopRolesList[i].Stop();
            shopRolesList[i].transform.localPosition = new Vector3(shopRolesList[i].transform.localPosition.x, shopRolesList[i].transform.localPosition.y, forwardSpace);
            if (i == usingIndex)
            {
                shopRolesList[i].trigger = true;
            }
            else
            {
                shopRolesList[i].trigger = false;
            }
        }
        Vector3 offset = shopRolesList[usingIndex].transform.localPosition - shopRolesList[currentIndex].transform.localPosition;
        float t = 0.4f + Mathf.Abs(usingIndex - currentIndex) * 0.03f;
        Tween.MoveObjectLocalPosition(sampleModel.gameObject, -offset, t, () => {
            currentIndex = usingIndex;
            shopRolesList[currentIndex].Play();
            DoCallback(cb);
        });
    }

    /// <summary>
    /// Slides every role left of the centre by −initX and every role right of it by +initX over 0.5
    /// s, then hides them and turns their trigger back on. At the same time the stage turns from 0°
    /// to 45°, and cb runs when the rotation ends.
    /// </summary>
    void MoveOtherRoles(System.Action cb)
    {
        float t = 0.5f;
        for (int i = 0; i < shopRolesList.Count; i++)
        {
            if (i < currentIndex)
            {
                // A copy is needed because the for-loop variable is shared by all iterations, so
                // the closures would otherwise all see its final value.
                int index = i;
                Tween.MoveObjectLocalPosition(shopRolesList[i].gameObject, -initX * Vector3.right, t, () => {
                    shopRolesList[index].gameObject.SetActive(false);
                    shopRolesList[index].trigger = true;
                });
            }
            else if (i > currentIndex)
            {
                int index = i;
                Tween.MoveObjectLocalPosition(shopRolesList[i].gameObject, initX * Vector3.right, t, () => {
                    shopRolesList[index].gameObject.SetActive(false);
                    shopRolesList[index].trigger = true;
                });
            }
        }
        Tween tween = new Tween();
        tween.SetPlanTime(0.5f)
            .SetMiniUpdate((tt) => {
                float v = Mathf.Lerp(0f, 45, tt);
                stage.localEulerAngles = new Vector3(stage.localEulerAngles.x, v, stage.localEulerAngles.z);
            })
            .SetCallBack(() => {
                DoCallback(cb);
            }).Do();
    }

    /// <summary>
    /// Leaves the shop straight into play: it turns off dragging and shop mode, hides the UI,
    /// slides the other roles away, then moves the camera down and applies the centred role. cb
    /// runs 0.2 s into the camera move.
    /// </summary>
    void PlayWithUsingRole(System.Action cb)
    {
        moveEnable = false;
        showingShop = false;
        HideAllShopUI(() => {
            MoveOtherRoles(() => {
                GameControl.Instance.MyGameBackGround.ShowBackgroundBuilding(2f);
                Move(MIDDLE, BOTTOM, cb, true);
                SetRoleAndFoot();
            });
        });
    }

    /// <summary>
    /// Hands the centred role's model and its foot sprite, looked up by ID, to GameControl so the
    /// game uses this role.
    /// </summary>
    public void SetRoleAndFoot()
    {
        Sprite foot = Singleton<RoleModelManager>.Instance.GetFootSprite(shopRolesList[currentIndex].ID);
        GameControl.Instance.SetRoleStyle(shopRolesList[currentIndex].role, foot);
    }

    /// <summary>
    /// Opens the shop directly on the given role from elsewhere. Unlike GoShop, roles are placed
    /// instantly at (i − currentIndex)·widthSpace, the stage is set straight to 0° and the camera
    /// rises from BOTTOM to MIDDLE before the UI appears.
    /// </summary>
    public void GetShopByRoleId(int id)
    {
        gameObject.SetActive(true);

        Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(false);
        Singleton<PanelManager>.Instance.SetCoinsPanelCallback(new NestedAction(HideAllShopUI), ()=>{ShowAllShopUI(()=>{moveEnable = true;});});

        showingShop = true;
        clickEnabled = false;
        SetRoleUnlock();
        shopRolesList.Sort(SortRoleList);
        currentIndex = shopRolesList.FindIndex(i => {
            return i.ID == id;
        });
        sampleModel.localPosition = new Vector3(0, sampleModel.localPosition.y, sampleModel.localPosition.z);

        for (int i = 0; i < shopRolesList.Count; i++)
        {
            shopRolesList[i].gameObject.SetActive(true);
            shopRolesList[i].trigger = true;
            float x = (i - currentIndex) * widthSpace;
            shopRolesList[i].transform.localPosition = new Vector3(x, 0, forwardSpace);
            if(i == currentIndex)
                shopRolesList[i].Play();
            else
                shopRolesList[i].Stop();
        }
        // Walls are taken from the placed end roles, e.g. 5 roles with currentIndex 1 span x =
        // −5…15, giving posLeft = −15 and posRight = 5.
        posLeft = -shopRolesList[shopRolesList.Count - 1].transform.localPosition.x;
        posRight = -shopRolesList[0].transform.localPosition.x;
        stage.localEulerAngles = new Vector3(stage.localEulerAngles.x, 0, stage.localEulerAngles.z);

        Move(BOTTOM, MIDDLE, ()=>{
            ShowAllShopUI(()=>{
                Singleton<PanelManager>.Instance.SetCoinsPanelClickEnable(true);
                clickEnabled = true;
                moveEnable = true;
            });
        }, false);
    }
}

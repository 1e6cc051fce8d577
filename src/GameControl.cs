/*
 * Runs a level from loading to its end. At startup it loads the bundled level catalog, initialises
 * the monster, prop and bullet managers, and hooks the callbacks on the ground and its role system
 * to RoleFail and RoleWin. InitLevel downloads, decrypts and builds one level, then lowers the
 * camera and brings the role out; GameStart then starts play and camera following. Win, fail and
 * special-level endings stop play, move the camera and hand over to UI panels. BackToLevels and
 * the next-level methods lift the camera, clear the ground and either show the level page or load
 * the next level, all keyed on the static selected level number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
public class GameControl : MonoBehaviour
{
	public enum STATE{PLAYING, WIN, FAIL, TOOL_WORK}
	public CamreaControl    MyGameCameraControl    ;
	public GameUIControl    MyGameUIControl        ;
	public GameBackGround   MyGameBackGround       ;
	public Ground           ground			       ;
	
	/// <summary>
	/// Resting height of the camera rig above the level; CameraMoveDown starts here and descends by
	/// this amount, and InitLevel parks the rig here.
	/// </summary>
	private float CameraControlBeginHeight = 65f;
	/// <summary>
	/// Static, so the static BigLevel and IsSpecialLevel can read it; values above 10000 mark
	/// special levels, and URLs and resource names are built from it.
	/// </summary>
	private static int NowSelectLevel;
	private JsonData JsonDataForThisLevel ;
	private JsonData JsonDataForWelcome ;
    private bool IsLevelWaiting = true;
    public static GameControl Instance;
    private Dictionary<int,int> DictionaryGameTarget = new Dictionary<int,int>();
    public static bool IsJumpAtLeft;
    
    
	public static STATE GameState;
    
    public int NowWinLevel{
        get{
            return NowSelectLevel;
        }
    }
    
    /// <summary>
    /// Normal levels are grouped ten to a big level, e.g. 23 gives (23 - 1) / 10 + 1 = 3 and 10
    /// gives 1; special levels return the remainder, e.g. 10003 gives 3.
    /// </summary>
    public static int BigLevel{
        get{
            if (NowSelectLevel > 10000){
                return NowSelectLevel % 10000;
            }
            return (NowSelectLevel - 1)/10 + 1;
        }
    }
    
    public void SetRoleStyle(GameObject obj, Sprite foot) {
        ground.RoleSys.SetFirstRoleCube(obj, foot);
    }
    
	#region UnityFunc
	/// <summary>
	/// Instance is assigned before anything else, since other components such as the buy and energy
	/// panels reach this object through it.
	/// </summary>
	void Start()
	{
		Instance = this;
        TweenManager.GetCtrl().InitSinTable();
        GetInfoFromResources();
        // The background starts on the page of the latest saved level, not the one about to be
        // played.
        MyGameBackGround.InitNowLevel(SaveDataManager<LevelSaveInfoManager>.Instance.GetLatestLevel().GetLevelPageNum());
	}
    
    public static bool IsSpecialLevel(){
        return NowSelectLevel > 10000;
    }
    
    
    
    /// <summary>
    /// The tween manager is ticked from this component, so tweens started here advance in both
    /// Update and FixedUpdate.
    /// </summary>
    void Update(){
        TweenManager.GetCtrl().Update();
    }
    
    void FixedUpdate(){
        TweenManager.GetCtrl().FixUpdate();
    }
	#endregion
    
    
    
    /// <summary>
    /// Network variant of the catalog load: after the download completes it runs the same manager
    /// setup and callback wiring as GetInfoFromResources.
    /// </summary>
    IEnumerator GetInfo(){
        WWW www = new WWW("http://levels.example/level_editor/all.php");
        yield return www;
        
        Debug.Log(www.text);
        JsonData jd = new JsonData(Json.Deserialize(www.text));
        
        DataManager.GetCtrl().InitGameDataByJson(jd);        
        
        InitImportantManager();
        
        SetWinAndFail();
    }
    
    void GetInfoFromResources(){
        TextAsset ta = Resources.Load("LevelData/all") as TextAsset;
        
        JsonData jd = new JsonData(Json.Deserialize(ta.text));
        DataManager.GetCtrl().InitGameDataByJson(jd);
        
        
            InitImportantManager();
        
        SetWinAndFail();
    }
    
    /// <summary>
    /// These managers are initialised after DataManager has the catalog, since the catalog is
    /// loaded first in both load paths.
    /// </summary>
    void InitImportantManager(){
        MonsterManager.GetCtrl().InitData();
        PropManager.GetCtrl().InitData();
        BulletManager.GetCtrl().InitData();
    }
    
    /// <summary>
    /// The level number is set before the coroutine starts because GetLevelInfoFromServer builds
    /// its URL from it; once the level is built, a 0.5 s wait precedes GroundUp.
    /// </summary>
    public void InitLevel(int index)
	{
        NowSelectLevel = index;
		MyGameCameraControl.transform.position = new Vector3(0, CameraControlBeginHeight, 0);
	    StartCoroutine(GetLevelInfoFromServer(delegate() {
            Tween.Wait(0.5f, GroundUp);
        }));
	}
    
    /// <summary>
    /// Increments first and then loads from bundled resources synchronously, so the ground is
    /// rebuilt before the caller's next step runs.
    /// </summary>
    private void InitNextLevel(){
        NowSelectLevel++;
        GetLevelInfoFromResources();
    }
    
    /// <summary>
    /// Rebuilds from the cached JSON with the replay flag, without downloading or reading the level
    /// again.
    /// </summary>
    public void ReInitLevel(){
        CreateLevelByInfo(JsonDataForThisLevel, true);
        MyGameCameraControl.CameraBackToReady();
    }
    
    /// <summary>
    /// Waits for the download, decrypts the text with DataManager.Decrypt, and caches the parsed
    /// JSON for replays and for the tool and friend queries below. It then builds the ground and
    /// runs call when one is given.
    /// </summary>
    IEnumerator GetLevelInfoFromServer(Tween.CallBack call)
	{
        WWW www = new WWW(GameConfig.GetLevelURL(NowSelectLevel));
        yield return www;
        JsonDataForThisLevel = new JsonData(Json.Deserialize(DataManager.Decrypt(www.text, "YOUR_KEY")));
        
        CreateLevelByInfo(JsonDataForThisLevel);
        if (call != null){
            call();
        }
    }
    void GetLevelInfoFromResources()
	{
        
        // The resource name is the level number, e.g. level 12 loads LevelData/levels/12.
        TextAsset ta = (Resources.Load("LevelData/levels/" + NowSelectLevel, typeof(TextAsset))) as TextAsset;
        
        JsonDataForThisLevel = new JsonData(Json.Deserialize(DataManager.Decrypt(ta.text, "YOUR_KEY")));
        
        CreateLevelByInfo(JsonDataForThisLevel);
    }
    
    /// <summary>
    /// The camera descends over 1.2 s; on landing, ground.ToursAndRoleComeOut runs with the UI's
    /// GameBeReady as its callback.
    /// </summary>
    public void GroundUp(){
        CameraMoveDown(1.2f, delegate() {
            ground.ToursAndRoleComeOut(MyGameUIControl.GameBeReady);
        });
    }
    
    public void ReadyForReplay(Tween.CallBack call){
       ground.ToursAndRoleComeOut(call);
    }
    
    private void CreateLevelByInfo(JsonData jd, bool IsReplay = false){        
        ground.CreateByJson(jd, IsReplay);
    }
    
    public void GameStart(){
        ground.GameStart();
        MyGameCameraControl.SetOffsetX();
        MyGameCameraControl.FollowOpen();
    }
    
    void SetWinAndFail(){
        
        // The role system's fail hook and the ground's DoAtFail hook are assigned here once;
        // RoleWin and RoleFail are reached through them.
        ground.RoleSys.DoAtFail    = RoleFail  ;
        ground.DoAtFail    = RoleWin  ;
    }
    
    /// <summary>
    /// Play stops and the stop button hides at once. After 0.25 s the role stops and the finish tag
    /// shows; when the tag finishes, the game UI hides, the camera moves to the win view and then
    /// shows the win panel, and the pass counter is incremented.
    /// </summary>
    public void RoleWin(){
        GameState = GameControl.STATE.WIN;
        ground.RoleSys.HideLifeLoves();
        ground.IsPlaying = false;
        MyGameUIControl.BtnGameStop.gameObject.SetActive(false);
        
        Tween.Wait(0.25f,delegate() {
            ground.RoleSys.GameStop();
            MyGameUIControl.ShowTagFinish(delegate() {
                MyGameUIControl.HideGameUI();
                MyGameCameraControl.CameraMoveToWin(MyGameUIControl.ShowGameWin);
                
                SetLevelPassTimes();
            });
        });
        
        
    }
    private void SetLevelPassTimes(){
        // PlayerPrefs.GetInt returns 0 for a missing key, so the first win for a level stores 1
        // under PorpMaker.LevelPass plus the level number.
        int passTimes = PlayerPrefs.GetInt(PorpMaker.LevelPass + NowSelectLevel);
        passTimes++;
        PlayerPrefs.SetInt(PorpMaker.LevelPass + NowSelectLevel, passTimes);
    }
    
    /// <summary>
    /// Both the ground and the role stop, DoMouseUp releases any held input, and the camera backs
    /// off to the relife view before the UI offers a relife.
    /// </summary>
    public void RoleFail(){
        GameState = GameControl.STATE.FAIL;
        ground.IsPlaying = false;
        ground.RoleSys.IsPlaying = false;
        ground.RoleSys.DoMouseUp();
        MyGameUIControl.HideBtnStop();
        MyGameCameraControl.BackToRelife(MyGameUIControl.NoticeRelife);
    }
    
    
    public void RoleFinishSpecialLevel(){
        ground.IsPlaying = false;
        ground.RoleSys.GameStop();
        
        MyGameCameraControl.CameraBackToReady(MyGameUIControl.ShowSpecialEnd);
        
    }
    
    #region criticalMethods
    
    /// <summary>
    /// Following stops before the rise begins. The level page starts coming in after 0.4 s while
    /// the 1.2 s rise is still running, and the ground is cleared only when the rise ends.
    /// </summary>
    public void BackToLevels(){
        MyGameCameraControl.IsFollowing = false;
        ground.RoleSys.Clear();
        CameraMoveUp(1.2f, delegate() {
            ground.ClearGround(false);
        });
        
        Tween.Wait(0.4f, delegate() {
            PageController.GetLevelPageFromTop(false, NowSelectLevel);
        });
        MyGameUIControl.ClearTags();
    }
    
    /// <summary>
    /// Same sequence as BackToLevels without clearing the role or tags; the level page is opened in
    /// its next-level mode and receives the star count.
    /// </summary>
    public void MoveToNextLevel(int star){
        CameraMoveUp(1.2f, delegate() {
            ground.ClearGround(false);
        });
        
        Tween.Wait(0.4f, delegate() {
            PageController.GetLevelPageFromTop(true, NowSelectLevel, star);
        });
    }
    
    /// <summary>
    /// Goes straight to the next level without the level page; the ground is cleared when the
    /// camera's rotation has levelled, before the next level is fetched.
    /// </summary>
    public void MoveToNextNow(int star){
        CameraMoveToNextLevelByNet(0.5f, delegate() {
            ground.ClearGround(false);
        });
    }
    
    /// <summary>
    /// Moves the rig up from its current position by a fixed offset of CameraControlBeginHeight,
    /// scaled by Tween.GetSinAreaPart(t); at the end call runs and following closes.
    /// </summary>
    private void CameraMoveUp(float time, Tween.CallBack call){
        MyGameBackGround.ShowBackgroundBuilding(time);
        //Camera ,start.position => (0, CameraControlBeginHeight, 0)
        Vector3 DisEnd = new Vector3(0, CameraControlBeginHeight, 0);
        Vector3 begin = MyGameCameraControl.transform.position;
        Vector3 Dis = DisEnd - begin;
        Dis = new Vector3(0, CameraControlBeginHeight, 0);
        Tween tween = new Tween();
        tween.SetPlanTime(time).SetMiniUpdate(delegate(float t) {
            MyGameCameraControl.transform.position = begin + Dis * Tween.GetSinAreaPart(t);
        }).SetCallBack(delegate() {
            call();
            MyGameCameraControl.FollowClose();

        }).Do();
        
    }
    /// <summary>
    /// The background hide takes time - 1, e.g. 0.2 s for a 1.2 s descent. The rig snaps above the
    /// role, 11 units ahead in z at the start height, then moves down by up to that height as
    /// GetSinAreaPart(t) scales the offset.
    /// </summary>
    private void CameraMoveDown( float time,Tween.CallBack call){     
        
        MyGameBackGround.HideBackGroundBuilding(time - 1);
        MyGameCameraControl.DoAtBegin();
        
        MyGameCameraControl.transform.position = new Vector3(ground.RolePosition.x, CameraControlBeginHeight, ground.RolePosition.z + 11);
        Vector3 begin = MyGameCameraControl.transform.position;
        Vector3 Dis = new Vector3(0f, 0 - CameraControlBeginHeight, 0f);
        Tween tween = new Tween();
        tween.SetPlanTime(time).SetMiniUpdate(delegate(float t) {
            MyGameCameraControl.transform.position = begin + Dis * Tween.GetSinAreaPart(t);
        }).SetCallBack(call).Do();
    }
    
    /// <summary>
    /// Runs in two stages. Over 0.8 s the camera's local rotation lerps to identity while the rig
    /// rises 30 units. Then call runs, the next level loads from resources, the rig is placed 50
    /// units above the role and lowered over 0.8 s, and the role comes out.
    /// </summary>
    private void CameraMoveToNextLevel(float time, Tween.CallBack call){
        Quaternion qEnd = Quaternion.Euler(0f, 0f, 0f);
        Quaternion qNow = MyGameCameraControl.GameCamera.transform.localRotation; 
        Tween t1 = new Tween();
        t1.SetPlanTime(0.8f).SetMiniUpdate(delegate(float t) {
            MyGameCameraControl.GameCamera.transform.localRotation = Quaternion.Lerp(qNow, qEnd, t);
        }).SetCallBack(delegate() {
            call();
            InitNextLevel();
            
            MyGameCameraControl.DoAtBegin();
            MyGameCameraControl.transform.position = new Vector3(ground.RolePosition.x, 50f, ground.RolePosition.z + 11);
            Tween t2 = new Tween();
            Vector3 PositionNow = MyGameCameraControl.transform.position;
            t2.SetPlanTime(0.8f).SetMiniUpdate(delegate(float t) {
                MyGameCameraControl.transform.position = PositionNow+Tween.GetSinValue(t*.5f) * Vector3.down *50f;
            }).SetCallBack(delegate() {
                ground.ToursAndRoleComeOut(MyGameUIControl.GameBeReady);
            }).Do();
            
            
        }).Do();
        Tween.MoveObject(MyGameCameraControl.gameObject, Vector3.up * 30, 0.8f);
    }
    
    /// <summary>
    /// Same two stages as CameraMoveToNextLevel, but the next level is downloaded, so the descent
    /// waits until the fetch and build finish.
    /// </summary>
    private void CameraMoveToNextLevelByNet(float time, Tween.CallBack call){
        Quaternion qEnd = Quaternion.Euler(0f, 0f, 0f);
        Quaternion qNow = MyGameCameraControl.GameCamera.transform.localRotation; 
        Tween t1 = new Tween();
        t1.SetPlanTime(0.8f).SetMiniUpdate(delegate(float t) {
            MyGameCameraControl.GameCamera.transform.localRotation = Quaternion.Lerp(qNow, qEnd, t);
        }).SetCallBack(delegate() {
            call();
            
            // The level number goes up before the fetch, since GetLevelInfoFromServer builds its URL from
            // NowSelectLevel.
            NowSelectLevel ++;
            StartCoroutine(GetLevelInfoFromServer(delegate() {
                
                MyGameCameraControl.DoAtBegin();
                MyGameCameraControl.transform.position = new Vector3(ground.RolePosition.x, 50f, ground.RolePosition.z + 11);
                Tween t2 = new Tween();
                Vector3 PositionNow = MyGameCameraControl.transform.position;
                t2.SetPlanTime(0.8f).SetMiniUpdate(delegate(float t) {
                    MyGameCameraControl.transform.position = PositionNow+Tween.GetSinValue(t*.5f) * Vector3.down *50f;
                }).SetCallBack(delegate() {
                    ground.ToursAndRoleComeOut(MyGameUIControl.GameBeReady);
                }).Do();
                
                
            }));
        }).Do();
        Tween.MoveObject(MyGameCameraControl.gameObject, Vector3.up * 30, 0.8f);
    }
    
    /// <summary>
    /// The tween manager and the ground are paused together; Continue resumes both.
    /// </summary>
    public void Stop(){
        TweenManager.GetCtrl().StopAllTween();
        ground.Stop();
    }
    
    public void Continue(){
        TweenManager.GetCtrl().ContinueAllTween();
        ground.Continue();
    }
    
    /// <summary>
    /// The camera moves forward first; play resumes and the state returns to PLAYING only when the
    /// role's relife callback runs.
    /// </summary>
    public void Relife(){
        MyGameCameraControl.ForwardToPlay();
        ground.RoleSys.Relife(delegate() {
            ground.IsPlaying = true;
            GameState = STATE.PLAYING;
        });
    }
    
    
    
    public UITarget AddTagUI(int MonsterStaticID){
        return MyGameUIControl.AddMonsterTag(MonsterStaticID);
        
    }
    /// <summary>
    /// The state returns to PLAYING immediately, not when call runs.
    /// </summary>
    public void DestroyMonster(Monster monster, Tween.CallBack call){
        ground.RoleSys.DestroyMonster(monster, call);
        GameState = STATE.PLAYING;
    }
    
    public void ComeOutUFO(Tween.CallBack call){
        ground.RoleSys.DoHelpByUFO(call);
    }
    
    public void AddNewFriend(Tween.CallBack call){
        ground.RoleSys.GetNewFriend(call);
    }
    
    
    public JsonData GetJsonDataForThisLevel(){
        return JsonDataForThisLevel;
    }
    
    List<SpecialTool.Type> ListForToolTypes = new List<SpecialTool.Type>();
    SpecialTool.Type[] ToolTypes = new SpecialTool.Type[]{SpecialTool.Type.Cannon, SpecialTool.Type.UFO, SpecialTool.Type.Friend};
    
    /// <summary>
    /// The level's tool field is a bit mask: bit 0 is Cannon, bit 1 is UFO and bit 2 is Friend,
    /// e.g. 5 (binary 101) gives Cannon and Friend. The same list object is cleared and returned on
    /// each call, and it is empty when the level has no tool key.
    /// </summary>
    public List<SpecialTool.Type> GetToolAbleToUse(){
        ListForToolTypes.Clear();
        if (JsonDataForThisLevel.Dictionary.Contains("tool")){
            int toolPower = int.Parse(JsonDataForThisLevel["tool"].ToString());
            
            for (int i = 0; i < 3; i++){
                if ( (toolPower & (1 << i)) > 0 ){
                    ListForToolTypes.Add(ToolTypes[i]);
                }
            }
        }
        return ListForToolTypes;
    }
    
    /// <summary>
    /// Each friend entry is an "x_y" string, e.g. "3_4" adds a friend at (3, 4); float.Parse uses
    /// the current culture.
    /// </summary>
    public void GetFriendsInThisLevel(){
        if (JsonDataForThisLevel.Dictionary.Contains("friends")){
            JsonData jd = JsonDataForThisLevel["friends"];
            if (jd.Count > 0){
                for (int i = 0; i < jd.Count; i++){
                    string[] xy = jd[i].ToString().Split('_');
                    ground.RoleSys.AddFriendBegin(new Vector2(float.Parse(xy[0]), float.Parse(xy[1])));
                }
            }
            
        }
    }
    #endregion
    
    
    #region static Method
    /// <summary>
    /// The stored value is split on '_' and the count minus two is returned, floored at 0, e.g.
    /// "a_b_c_d" gives 4 pieces and a result of 2.
    /// </summary>
    public static int GetDifferentLevelShared(){
        
        string[] str = PlayerPrefs.GetString(GameStr.SharedLevels).Split('_');
        return  str.Length - 2 >0 ? str.Length - 2 : 0;
    }
    #endregion
    
}

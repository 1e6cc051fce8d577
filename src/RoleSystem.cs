/*
 * Drives every role on the ground. While playing, each frame applies the ice and flame zones to
 * each role, turns the mouse drag into a direction and strength, and feeds that input to all
 * roles; FixedUpdate then advances them. CreateRole adds each role it makes (the player and any
 * friends) to RolesOnGround, and every per-role loop works on that list. InitMyRole has to run
 * before anything that touches MyRole. The tank, UFO and friend tools each run a chain of tweens
 * and end by calling the caller's callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class RoleSystem : MonoBehaviour {
	public bool IsPlaying = false;


	/// <summary>
	/// The player's role, made by InitMyRole; the idle branch of Update uses it every frame, so
	/// InitMyRole must have run by then.
	/// </summary>
	Role MyRole;

	/// <summary>
	/// Holds only the latest friend from GetNewFriend; earlier friends are still reached through
	/// RolesOnGround.
	/// </summary>
	Role Friend;
	/// <summary>
	/// Per-run tallies that MyRoleComeOut sets back to zero. ToolCount goes up by 1 for the tank, 2
	/// for the UFO and 4 for a friend.
	/// </summary>
	private int Star = 0;
	private int Gold = 0;
	private int ToolCount = 0;

	public GroundEffect GroundEffectInfo;

	public Image ImgBackground;
	public Image ImgDir;

	/// <summary>
	/// DoAtFail is passed to the player's role in InitMyRole, so it has to be set before that call.
	/// </summary>
	public Tween.CallBack DoAtWin;
	public Tween.CallBack DoAtFail;

	public GameObject UFO;
	public GameObject Tank;
	public GameObject TankBall;

	/// <summary>
	/// True when the saved ControlDirShow value is 0, which includes the unset case because GetInt
	/// returns 0 by default.
	/// </summary>
	bool ShowDirControl;
	/// <summary>
	/// Joystick output shared by Update and DoMouseUp: x and y form the unit direction from the pad
	/// centre to the finger, and m is the distance in pixels before clamping.
	/// </summary>
	float x;
	float y;
	float m;

	/// <summary>
	/// Roles in the order they were created. ClearRoleFollowStar keeps index 0 and destroys the
	/// rest.
	/// </summary>
	List<Role> RolesOnGround = new List<Role>();
	bool IsUped = true;

	/// <summary>
	/// RemoveAreaIce and RemoveAreaFlame drop index 0, the earliest zone added.
	/// </summary>
	List<AreaIce> ListAreaIce = new List<AreaIce>();
	List<AreaFlame> ListAreaFlame = new List<AreaFlame>();

	void Start(){
		ShowDirControl = PlayerPrefs.GetInt("ControlDirShow") == 0;
	}

	void Update () {
		if (IsPlaying) {
			CheckAreas();

			if(Input.GetMouseButtonDown(0)){
				DoMouseDown();
			}
			if(Input.GetMouseButtonUp(0)){
				DoMouseUp();
			}
			// Reset every frame so that roles get zero input whenever the button is not held.
			x = y = m = 0;
			if(Input.GetMouseButton(0)){
				ImgDir.transform.position = Input.mousePosition;
				Vector3 offset = ImgDir.transform.position - ImgBackground.transform.position;
				
				x = offset.x;
				y = offset.y;
				// Example: a finger 30 px right of and 40 px above the pad centre gives m = 50, x
				// = 0.6 and y = 0.8.
				m = Vector3.Distance(ImgDir.transform.position, ImgBackground.transform.position);
				x = x / m;
				y = y / m;
				// Only the knob image is held to a 60-pixel radius; m keeps the full distance, so
				// a 90 px drag still passes m = 90.
				if(offset.magnitude > 60){
					ImgDir.transform.position = ImgBackground.transform.position + offset/offset.magnitude * 60;
				}
			}

			// Every role receives the same input, so friends move together with the player.
			for(int i = 0; i < RolesOnGround.Count; i++){
				RolesOnGround[i].OnUpdateByControl(x,y,m);
			}
		}
		else{
			MyRole.FollowBallRotate();
		}

	}



	/// <summary>
	/// There is no IsPlaying check here, so roles advance on every physics tick whether or not play
	/// is active.
	/// </summary>
	void FixedUpdate(){
		for(int i = 0; i < RolesOnGround.Count; i++){
			RolesOnGround[i].AutoUpdate();
		}
	}

	void CheckAreas(){
		for (int j = 0; j < RolesOnGround.Count; j++) {
			CheckListAreaIce(RolesOnGround[j]);
			CheckListAreaFlame(RolesOnGround[j]);
		}
	}

	void CheckListAreaIce(Role role){
		var inIce = false;
		for (int i = 0; i < ListAreaIce.Count; i++) {
			if(ListAreaIce[i].IsIn(role)){
				inIce = true;
				break;
			}
		}
		// The loop stops at the first ice zone that contains the role, so overlapping zones give
		// the same -0.15 and do not stack.
		role.SpeedLost = inIce ? -0.15f : 0.0f;
	}

	public void AddAreaIce(AreaIce iceArea){
		ListAreaIce.Add (iceArea);
	}

	public void RemoveAreaIce(){
		ListAreaIce.RemoveAt (0);
	}

	public void AddAreaFlame(AreaFlame flameArea){
		ListAreaFlame.Add (flameArea);
	}
	
	public void RemoveAreaFlame(){
		ListAreaFlame.RemoveAt (0);
	}

	public void CheckListAreaFlame(Role role){
		var inFlame = false;
		for (int i = 0; i < ListAreaFlame.Count; i++) {
			if(ListAreaFlame[i].IsIn(role)){
				inFlame = true;
				break;
			}
		}

		// Time spent in flame builds up; each time it passes TimeWaitForLostHP the role is hurt
		// once and only the excess is kept. Outside flame the counter is set to the full wait, so
		// entering flame hurts at once. Example with a wait of 1 s: the role is hurt on entry, the
		// counter drops to one frame's time, and it is hurt again about 1 s later.
		if(inFlame){
			role.TimeCountTForAreaFlame += Time.deltaTime;
			if(role.TimeCountTForAreaFlame > role.TimeWaitForLostHP){
				role.BeenHurt();
				role.TimeCountTForAreaFlame -= role.TimeWaitForLostHP;
			}
		}
		else{
			role.TimeCountTForAreaFlame = role.TimeWaitForLostHP;
		}
	}


	/// <summary>
	/// The player's role starts hidden and ShowMyRole reveals it.
	/// </summary>
	public void InitMyRole(){
		MyRole = CreateRole();
		MyRole.gameObject.SetActive (false);
		MyRole.DoAtFail = DoAtFail;
		MyRole.IsSelf = true;
	}

	/// <summary>
	/// Loads and instantiates the Role prefab, then runs Init, the ground effect and the die cubes
	/// in that order. It registers the role in RolesOnGround so that every per-role loop includes
	/// it.
	/// </summary>
	Role CreateRole(){
		GameObject go = Resources.Load("Prefab/Role") as GameObject;
		go = GameObject.Instantiate(go);
		Role role = go.GetComponent<Role>();
		role.Init();
		role.SetGroundEffect(GroundEffectInfo);
		role.InitDieCubes();
		RolesOnGround.Add(role);
		return role;
	}

	public void ShowMyRole(bool b){
		this.gameObject.SetActive (b);
		MyRole.gameObject.SetActive (b);

	}

	/// <summary>
	/// Ready is called on every role, friends included, and then the run tallies are zeroed.
	/// </summary>
	public void MyRoleComeOut(Vector3 Position, Quaternion Rotation){

		MyRole.transform.position = Position;
		MyRole.transform.rotation = Rotation;
		for (int i = 0; i < RolesOnGround.Count; i++) {
			RolesOnGround[i].Ready();
		}
		Star = 0;
		Gold = 0;
		ToolCount = 0;
	}
	
	public void SetShowDirControl(){
		ShowDirControl = PlayerPrefs.GetInt("ControlDirShow") == 0;
	}

	public void GameStart(){
		IsPlaying = true;
		for (int i = 0; i < RolesOnGround.Count; i++) {
			RolesOnGround[i].IsProtectting = false;
			RolesOnGround[i].IsPlaying = true;
			RolesOnGround[i].ShowLifeLove();
		}

	}

	public void GameStop(){
		IsPlaying = false;
		for (int i = 0; i < RolesOnGround.Count; i++) {
			RolesOnGround[i].IsPlaying = false;
		}
		// Hides the joystick, zeroes the input and calls DoNotMove on every role.
		DoMouseUp();
	}

	public void HideLifeLoves(){
		for (int i = 0; i < RolesOnGround.Count; i++) {
			RolesOnGround[i].HideLifeLove();
		}
	}

	void DoMouseDown(){
		ImgBackground.transform.position = Input.mousePosition;
		ImgDir.transform.position = Input.mousePosition;
		// The images move to the touch point in every case, but they appear only for touches below
		// a 100-pixel band at the top of the screen, and never while the game state is TOOL_WORK.
		if(ShowDirControl){
			if(Input.mousePosition.y < Screen.height - 100){
				ImgBackground.gameObject.SetActive(true);
				ImgDir.gameObject.SetActive(true);
			}

			if(GameControl.GameState == GameControl.STATE.TOOL_WORK){
				ImgBackground.gameObject.SetActive(false);
				ImgDir.gameObject.SetActive(false);
			}
		}
	}

	public void DoMouseUp(){
		ImgBackground.gameObject.SetActive(false);
		ImgDir.gameObject.SetActive(false);
		x = y = m = 0;
		for (int i = 0; i < RolesOnGround.Count; i++) {
			RolesOnGround[i].DoNotMove();
		}
	}

	/// <summary>
	/// Unlike GameStart, only roles with HP above zero resume play; dead roles stay stopped.
	/// </summary>
	public void GameContinue(){
		IsPlaying = true;
		for (int i = 0; i < RolesOnGround.Count; i++) {
			if(RolesOnGround[i].GetHP() > 0){
				RolesOnGround[i].IsPlaying = true;
			}
		}
	}

	/// <summary>
	/// Returns the playing role nearest the monster, searching only within 100 units. When no role
	/// qualifies, index stays 0 and the first role is returned. Example: distances of 12 and 7 give
	/// the second role, while 150 and 120 give the first.
	/// </summary>
	public Role GetShotRole(Monster monster){
		int index = 0;
		float nearest = 100;
		for (int i = 0; i < RolesOnGround.Count; i++) {
			if(RolesOnGround[i].IsPlaying){
				float distance = Vector3.Distance(monster.transform.position, RolesOnGround[i].transform.position);
				if(nearest > distance){
					nearest = distance;
					index = i;
				}
			}
		}

		return RolesOnGround[index];
	}

	public void ClearRolesInfo(){
		for (int i = 0; i < RolesOnGround.Count; i++) {
			RolesOnGround[i].gameObject.SetActive (false);
			RolesOnGround[i].ClearFollowStar();
			RolesOnGround[i].HideLifeLove();
		}
	}

	/// <summary>
	/// The tank appears half a unit below the player and turns to face the monster on the
	/// horizontal plane. It spins for 0.9 s while the player is lifted, fires, and after 0.5 s
	/// sends the ball on a 0.8 s arc; the monster is destroyed on impact. Player control comes back
	/// 1 s after impact, and call runs at 1.2 s, once the tank is hidden.
	/// </summary>
	public void DestroyMonster(Monster monster, Tween.CallBack call){
		ToolCount++;
		
		Tank.transform.position = MyRole.transform.position + Vector3.down * 0.5f;
		Tank.transform.LookAt(new Vector3(monster.transform.position.x,Tank.transform.position.y,monster.transform.position.z));
		Tank.SetActive(true);
		Animation anim = Tank.GetComponent<Animation>();
		anim.Play("start");
		MusicManager.GetManager().Play("tool/pao_xuanzhuan");
		// Control is suspended for the whole shot and restored in the last nested callback.
		MyRole.IsPlaying = false;
		MyRole.IsFalling = true;

		Tween tween = new Tween();
		Vector3 positionNow = MyRole.transform.position;
		MyRole.RoleCube.transform.LookAt (new Vector3(monster.transform.position.x,MyRole.RoleCube.transform.position.y,monster.transform.position.z));

		MyRole.HideHpNumber();
		Tween.RotateObject(Tank, new Vector3(0f,360f,0f) ,0.9f);
		GameControl.Instance.MyGameCameraControl.DoShake(1.2f);
		tween.SetPlanTime(0.9f).SetMiniUpdate(new Tween.DoTweenUpdate((float t)=>{
			MyRole.transform.position = positionNow + Vector3.up * 1.5f * (t + Tween.GetSinValue(t) * 3);
		})).SetCallBack(new Tween.CallBack(()=>{
			MusicManager.GetManager().Play("tool/pao_fire");
			anim.Play("ing");

			Tween.Wait(0.5f, new Tween.CallBack(()=>{
				Vector3 PosBegin = Tank.transform.FindChild("Ball").position;
				Vector3 PosEnd = monster.transform.position;
				TankBall.transform.position = PosBegin;
				TankBall.SetActive(true);
				// Reuses the first tween for the ball flight.
				tween.SetPlanTime(0.8f).SetMiniUpdate(new Tween.DoTweenUpdate((float t)=>{
					// The ball travels straight from the tank's Ball child to the monster's
					// position as captured when it fired, plus 3 × GetSinValue(t) upward for the
					// arc.
					TankBall.transform.position = PosBegin + (PosEnd - PosBegin) * t + Vector3.up * 3 * Tween.GetSinValue(t);
				})).SetCallBack(new Tween.CallBack(()=>{
					GameControl.Instance.MyGameCameraControl.DoShake(0.8f,2);
					TankBall.SetActive(false);
					anim.Play("end");
					monster.BeenDestroyed();
					MusicManager.GetManager().Play("die");
					Tween.Wait(1.2f, new Tween.CallBack(()=>{
						Tank.SetActive(false);
						call ();
					}));
					Tween.Wait(1f, new Tween.CallBack(()=>{
						MyRole.IsPlaying = true;
						MyRole.IsFalling = false;
						MyRole.ShowHpNumber();
					}));
				})).Do();
			}));
		})).Do();
	}

	/// <summary>
	/// The UFO flies a Bezier path in 1.5 s from off-screen top-left to a point 3 units up and 3
	/// forward of the player. It then pulls in every Spider under ObjectHolder and every Landmine
	/// under the ground, shrinking each to 30% over 1.2 s and destroying each on arrival. After 1.7
	/// s it leaves toward the top-right while its loop sound fades over the same 1.5 s, and call
	/// runs once the UFO is hidden.
	/// </summary>
	public void DoHelpByUFO(Tween.CallBack call){
		ToolCount+=2;
		UFO.SetActive(true);
		Vector3 v = MyRole.transform.position;
		// The entry and exit points lie 20 px beyond the left and right edges and 30 px above the
		// top, projected 15 units deep, and then take the player's z.
		Vector3 PointIn = GameControl.Instance.MyGameCameraControl.GameCamera.ScreenToWorldPoint(new Vector3(-20f,Screen.height + 30f ,15f));
		Vector3 PointOut = GameControl.Instance.MyGameCameraControl.GameCamera.ScreenToWorldPoint(new Vector3(Screen.width + 20, Screen.height + 30 ,15f));
		PointIn = new Vector3(PointIn.x , PointIn.y , v.z);
		PointOut = new Vector3(PointOut.x , PointOut.y , v.z);

		musicUFO = MusicManager.GetManager().PlayLoop("tool/ufo_fly");
		Tween.MoveBezier(UFO, PointIn, new Vector3(PointIn.x,3,PointIn.z), Vector3.up * 3 + v + Vector3.forward * 3 , 1.5f, new Tween.CallBack(()=>{
			Spider[] spiders = GameControl.Instance.ground.ObjectHolder.transform.GetComponentsInChildren<Spider>();
			for (int i = 0; i < spiders.Length; i++) {
				GameObject o = spiders[i].gameObject;
				// Disabling the collider stops each spider or mine from colliding while it is
				// pulled in.
				o.GetComponent<Collider>().enabled = false;
				Tween.MoveBezier(o, o.transform.position,(o.transform.position + UFO.transform.position) * 0.5f,  UFO.transform.position,UnityEngine.Random.Range(1.0f,1.5f),()=>{
					GameObject.Destroy(o);
				});
			}

			Landmine[] landmines = GameControl.Instance.ground.transform.GetComponentsInChildren<Landmine>();
			for (int i = 0; i < landmines.Length; i++) {
				GameObject o = landmines[i].gameObject;
				o.GetComponent<Collider>().enabled = false;
				Tween.MoveBezier(o, o.transform.position,o.transform.position,  UFO.transform.position,UnityEngine.Random.Range(1.0f,1.5f),()=>{
					GameObject.Destroy(o);
				});
			}



			Tween tween = new Tween();
			tween.SetPlanTime(1.2f).SetMiniUpdate(new Tween.DoTweenUpdate((float t)=>{
				Vector3 size = Vector3.one * (1 - 0.7f * t);
				for (int i = 0; i < landmines.Length; i++) {
					landmines[i].transform.localScale = size;
				}
				for (int i = 0; i < spiders.Length; i++) {
					spiders[i].transform.localScale = size;
				}
			})).Do();
			
			Tween.Wait(1.7f, new Tween.CallBack(()=>{
				Tween.MoveBezier(UFO, Vector3.up * 3 + v + Vector3.forward * 3 , new Vector3(PointOut.x,3,PointOut.z), PointOut, 1.5f, new Tween.CallBack(()=>{
					UFO.SetActive(false);
					call();
				}));

				Tween fade = new Tween();
				fade.SetPlanTime(1.5f).SetMiniUpdate(new Tween.DoTweenUpdate((float t)=>{
					musicUFO.volume = 1 - t;
				})).SetCallBack(musicUFO.Stop).Do();
			}));
		}));

		
		// A separate effect appears 1.2 s after the start, just ahead of and below the player, and
		// is freed 2.1 s later.
		Tween.Wait(1.2f, new Tween.CallBack(()=>{
			Effect effect = EffectManager.GetCtrl().GetEffect("Prefab/Effect/UFOEffect");
			effect.Position = v + Vector3.forward * 3 + Vector3.down;
			effect.SetActive(true);
			Tween.Wait(2.1f ,new Tween.CallBack(effect.Free));
		}));
	}

	/// <summary>
	/// Looping source from the UFO run, kept here so that the exit fade can lower its volume and
	/// then stop it.
	/// </summary>
	AudioSource musicUFO;

	/// <summary>
	/// Creates a playing friend with a random model at a random spawn point 8 units up. When it
	/// fails it only hides its die cubes. SetSupportFriendsLocation must have supplied at least one
	/// point, because the index lookup needs a non-empty list. The integer Random.Range leaves out
	/// its upper bound, so every index can be chosen.
	/// </summary>
	public void GetNewFriend(Tween.CallBack call){
		ToolCount+=4;
		MusicManager.GetManager().Play("tool/friend_come");
		Friend = CreateRole();
		List<int> Ids = Singleton<RoleModelManager>.Instance.GetRolesIdList();
		int ModelID = Ids[Random.Range(0,Ids.Count)];
		Friend.setRoleCube(Singleton<RoleModelManager>.Instance.GetRoleModel(ModelID), 
		                   Singleton<RoleModelManager>.Instance.GetFootSprite(ModelID),true
		                   ); 
		Friend.IsPlaying = true;
		Friend.Ready();
		Friend.transform.rotation = MyRole.transform.rotation;

		Vector2 Location =LocationForSupportComeOut[Random.Range(0, LocationForSupportComeOut.Count)];
		Friend.transform.position = new Vector3(Location.x, 8f , Location.y);

		Friend.DoAtFail = new Tween.CallBack(()=>{
			Friend.HideDieCubes();
		});

		Friend.ShowLifeLove();
		Tween.Wait(1.0f, call);
	}
	
	/// <summary>
	/// Places a friend with a random model 30 units up at (v.x, v.y), used as x and z. It does not
	/// set IsPlaying or call Ready here; MyRoleComeOut and GameStart later do that for every role.
	/// </summary>
	public void AddFriendBegin(Vector2 v){
		Role role = CreateRole();
		List<int> Ids = Singleton<RoleModelManager>.Instance.GetRolesIdList();
		int ModelID = Ids[Random.Range(0,Ids.Count)];
		role.setRoleCube(Singleton<RoleModelManager>.Instance.GetRoleModel(ModelID), 
		                 Singleton<RoleModelManager>.Instance.GetFootSprite(ModelID),true
		                 ); 
		role.transform.rotation = new Quaternion();
		
		role.DoAtFail = new Tween.CallBack(()=>{
			role.HideDieCubes();
		});

		role.HideHpNumber();
		role.transform.position = new Vector3(v.x, 30f , v.y);
	}

	public void SetFirstRoleCube(GameObject obj, Sprite foot){
		MyRole.setRoleCube(obj, foot);
	}

	/// <summary>
	/// Once the zone lists are empty, the next CheckAreas pass sets each role's speed change to 0
	/// and its flame counter to the full wait.
	/// </summary>
	public void Clear(){
		for (int i = 0; i < RolesOnGround.Count; i++) {
			RolesOnGround[i].ClearEffect();
			RolesOnGround[i].HideHpNumber();
		}
		ListAreaFlame.Clear();
		ListAreaIce.Clear();
	}

	public void ClearRoleFollowStar(){
		// Walks backward so that RemoveAt never shifts entries not yet visited. Index 0 is hidden
		// but kept, and every other role is destroyed and removed.
		for (int i = RolesOnGround.Count - 1; i >= 0; i--) {
			RolesOnGround[i].HideLifeLove();
			RolesOnGround[i].gameObject.SetActive(false);
			if(i > 0){
				RolesOnGround[i].RemoveTextRoleLifeCount();
				GameObject.Destroy(RolesOnGround[i].gameObject);
				RolesOnGround.RemoveAt(i);
			}
		}
		MyRole.ClearFollowStar();
		this.gameObject.SetActive(false);
	}

	public void Relife(Tween.CallBack call){
		// When the player's revival finishes, living roles resume play before the caller's
		// callback runs.
		MyRole.Relife(()=>{GameContinue();call();});
	}

	public void ShowWin(Tween.CallBack call){
		for (int i = 0; i < RolesOnGround.Count; i++){
			if(RolesOnGround[i].GetHP() > 0){
				RolesOnGround[i].ShowWin(call);
			}
		}
	}

	public void FreeWinInfo(){
		MyRole.FreeWinInfo();
	}

	public void FinishShare(){
		for (int i = 0; i < RolesOnGround.Count; i++) {
			RolesOnGround[i].IsFalling = false;
			RolesOnGround[i].RoleAnimState.speed = 1;
		}
	}

	/// <summary>
	/// Turns off every trail and counts the living roles. With more than one alive, entries 0 and 1
	/// jump to opposite sides and only the first gets call; otherwise the player jumps alone.
	/// Returns true only when exactly one role is alive.
	/// </summary>
	public  bool RoleAndStarsMoveToShare(Tween.CallBack call){
		int liveRoles = 0;
		for (int i = 0; i < RolesOnGround.Count; i++) {
			RolesOnGround[i].SetTrailState(false);
			if(RolesOnGround[i].GetHP() > 0){
				liveRoles ++;
			}
		}

		// Random.Range(0,10) gives 0..9, so atLeft is true for 6..9, 40% of the time.
		bool atLeft = Random.Range(0,10) > 5;

		if(liveRoles > 1){
			RolesOnGround[0].JumpHigh(0.5f, call,atLeft);
			RolesOnGround[1].JumpHigh(0.5f, null,!atLeft);
		}
		else{
			MyRole.JumpHigh(0.5f, call, atLeft);
		}

		return liveRoles == 1;
	}

	public void SetRolesAnimSpeed(float speed){
		for(int i = 0; i < RolesOnGround.Count; i ++){
			RolesOnGround[i].RoleAnimState.speed = speed;
		}
	}

	public int GetHp()
	{
		return MyRole.GetRoleInfoHP();
	}

	public int GetStar()
	{
		return Star;
	}

	public int GetToolCount(){
		return ToolCount;
	}

	public int GetGold()
	{
		return Gold;
	}



	public void GoldPlus()
	{
		Gold++;
	}
	public void StarPlus()
	{
		Star++;
		MyRole.GetNewStar ();
	}

	public Role GetMyRole()
	{
		return MyRole;
	}

	/// <summary>
	/// Replaces the spawn points with entries written as "x_z"; for example "2.5_-4" becomes (2.5,
	/// -4), and GetNewFriend uses the second number as world z. float.Parse throws on a part that
	/// is not a number.
	/// </summary>
	public void SetSupportFriendsLocation(JsonData jd)
	{
		LocationForSupportComeOut.Clear();
		if(jd.Count > 0){
			for (int i = 0; i < jd.Count; i++) {
				string[] parts = jd[i].ToString().Split(new char[]{'_'});
				LocationForSupportComeOut.Add(new Vector2(float.Parse(parts[0]), float.Parse(parts[1])));
			}
		}
	}

	List<Vector2> LocationForSupportComeOut = new List<Vector2>();

	/// <summary>
	/// Number of roles with HP above zero.
	/// </summary>
	public int WinCount{
		get{
			int count = 0;
			for (int i = 0; i < RolesOnGround.Count; i++) {
				if(RolesOnGround[i].GetHP() > 0){
					count++;
				}
			}
			return count;
		}
	}
}

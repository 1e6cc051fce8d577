using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs in a round (issues 12 and 31): tools bought on the start screen and spent in play, a brick's
/// end, the ice's end, revival, the special level's end.
/// </summary>
public class RoundTests
{
	const string UI = "GameMain/GameUI";
	const string Panels = UI + "/PanelGame";
	const string StartTools = Panels + "/GameUIStart/ImgToolBackground/Tools";

	// Play on the start screen, then the guide is hidden: the round runs.
	static readonly string[] PlayRound = { "call " + UI + " GameUIControl.GamePlay", "wait 1", "call " + Panels + "/GameUIGuide GameUIGuide.Hide" };

	static string[] EnterLevel(string node)
	{
		return new[] { "wait 4", "mouse down 640 100", "mouse up 640 100", "wait 3", "tap LevelPage/" + node, "wait 5" };
	}

	// The player's coins through the game's own PlayerDataManager, after adding some.
	static int Coins(int add = 0)
	{
		PlayerDataManager player = SaveDataManager<PlayerDataManager>.Instance;
		player.AddCoins(add);
		return player.GetPlayerCoins();
	}

	// The role stands still under the monsters' fire until its life runs out; gives the screen's
	// texts once the relife panel has shown.
	static string UntilLifeRunsOut(Play play)
	{
		for (int i = 0; i < 60 && GameControl.GameState != GameControl.STATE.FAIL; i++)
		{
			play.Do("wait 1");
		}
		Assert.Equal(GameControl.STATE.FAIL, GameControl.GameState);
		return play.Do("wait 3", "texts");
	}

	[Fact]
	public void ToolIsBoughtWithCoinsAndSpentInPlay()
	{
		using (Play play = new Play())
		{
			play.Do(EnterLevel("normalParent/10001"));
			string buy = play.Do("click " + StartTools + "/Cannon", "wait 1", "texts");
			Assert.Contains("PanelOfBuyOne/TextTitle: Cannon", buy);
			Assert.Contains("PanelOfBuyOne/TextPrice: 100", buy);

			string poor = play.Do("call " + Panels + "/GameUIBuyTool GameUIBuyTool.BuyOne", "wait 1", "texts");
			Assert.Contains("CoinsPanel/notEnoughPanel/txtNotEnough: Not enough coins", poor);
			Assert.Equal(0, SpecialTool.GetNum(SpecialTool.Type.Cannon));

			Coins(100);
			play.Do("click CoinsPanel/notEnoughPanel/btnClose", "wait 1", "call " + Panels + "/GameUIBuyTool GameUIBuyTool.BuyOne", "wait 2");
			Assert.Equal(3, SpecialTool.GetNum(SpecialTool.Type.Cannon));
			Assert.Equal(0, Coins());
			Assert.Contains("coin.php user=" + User.ID + " level=1 v=100 resion=道具:Cannon", play.Log);
			Coins(100);
			play.Do("click " + StartTools + "/Friend", "wait 1", "call " + Panels + "/GameUIBuyTool GameUIBuyTool.BuyOne", "wait 2");
			Assert.Equal(3, SpecialTool.GetNum(SpecialTool.Type.Friend));

			// The bought tools are selected: they show in play. The friend lands beside the role,
			// whose footprints are still out; a tap on an awake monster's tag fires the cannon at it.
			play.Do(PlayRound);
			play.Do("wait 3");
			Assert.NotNull(GameObject.Find(UI + "/Tools/BtnCannon"));
			play.Do("call " + UI + " GameUIControl.DoSupportThree", "wait 3");
			Assert.Equal(2, SpecialTool.GetNum(SpecialTool.Type.Friend));
			play.Do("call " + UI + " GameUIControl.DoSupportOne", "wait 1");
			UITarget tag = play.Find<UITarget>(UI + "/PanelTarget/Tags/TagBase(Clone)");
			Monster monster = tag.Monster;
			play.Do("call " + UI + "/PanelTarget/Tags/TagBase(Clone) UITarget.ButtonAction", "wait 5");
			Assert.Equal(2, SpecialTool.GetNum(SpecialTool.Type.Cannon));
			Assert.DoesNotContain(GameObject.Find(UI + "/PanelTarget/Tags").GetComponentsInChildren<UITarget>(), t => t.BtnSelectToDestory.gameObject.activeSelf);
			Assert.False(tag.IsAbleToDestroy());
			Assert.Equal(0, monster.Life);
			Assert.True(monster == null);
			Assert.Null(GameObject.Find(UI + "/Tools/BtnCannon"));
			Assert.DoesNotContain("ERROR", play.Log);
			Assert.DoesNotContain("Exception", play.Log);
		}
	}

	[Fact]
	public void TheBundleIsBoughtOnceATopUpCoversItAndACannonWithNoTagToPickLeavesPlayRunning()
	{
		using (Play play = new Play())
		{
			play.Do(EnterLevel("normalParent/10001"));
			// The bundle's button shows from level 19 on; its handler is the same on any level.
			play.Do("click " + StartTools + "/Cannon", "wait 1", "call " + Panels + "/GameUIBuyTool GameUIBuyTool.BuyThree", "wait 1",
				"click CoinsPanel/notEnoughPanel/btnOK", "wait 1");
			Coins(90);
			play.Do("click CoinsBuyPanel/canvas/btnClose", "wait 3");
			Assert.Equal(10, Coins());
			Assert.Equal(1, SpecialTool.GetNum(SpecialTool.Type.Cannon));
			Assert.Equal(1, SpecialTool.GetNum(SpecialTool.Type.UFO));
			Assert.Contains("v=80 resion=道具大礼包", play.Log);

			// The awake monsters die to the bricks' touches; before the next wave no tag can be
			// picked, so the Cannon is not fired and play runs on.
			play.Do(PlayRound);
			play.Do("wait 3");
			foreach (UITarget tag in GameObject.Find(UI + "/PanelTarget/Tags").GetComponentsInChildren<UITarget>().Where(t => t.IsAbleToDestroy()))
			{
				while (tag.Monster.Life > 0)
				{
					tag.Monster.BeenHurt();
				}
			}
			play.Do("wait 0.5", "call " + UI + " GameUIControl.DoSupportOne", "wait 2");
			Assert.True(GameControl.Instance.ground.IsPlaying);
			Assert.NotNull(GameObject.Find(UI + "/BtnGameStop"));
			Assert.Equal(1, SpecialTool.GetNum(SpecialTool.Type.Cannon));
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void ABrickTouchedAsItsLifetimeEndsGoesOnceAndHurtsNoMonster()
	{
		using (Play play = new Play())
		{
			play.Do(EnterLevel("normalParent/10001"));
			play.Do(PlayRound);
			play.Do("wait 3");
			Ground ground = GameControl.Instance.ground;
			Monster[] monsters = ground.ListTour.SelectMany(t => t.MonsterHolder.GetComponentsInChildren<Monster>()).ToArray();
			int lives = monsters.Sum(m => m.Life);
			int bricks = Ground.BrickCountOnGround;

			// Its lifetime ends as its Update calls Clear; the role's brick collider enters it
			// while it shrinks.
			Brick brick = ground.ObjectHolder.GetComponentInChildren<Brick>();
			brick.Clear();
			play.Do("wait 0.1");
			brick.OnTriggerEnter(ground.RoleSys.GetMyRole().transform.FindChild("BrickCrash").GetComponent<Collider>());
			Assert.Equal(bricks - 1, Ground.BrickCountOnGround);
			play.Do("wait 1");
			Assert.True(brick == null);
			Assert.Equal(lives, monsters.Sum(m => m.Life));
			Assert.DoesNotContain("Exception", play.Log);
		}
	}

	[Fact]
	public void ComingBackToTheGamePausesTheRoundWhoseMenuContinuesOrGoesBackToTheMap()
	{
		using (Play play = new Play())
		{
			play.Do(EnterLevel("normalParent/10001"));
			play.Do(PlayRound);
			play.Do("wait 3");
			Assert.Contains("GameUIStop/TextLevel: LEVEL 1", play.Do("focus false", "focus true", "wait 2", "texts"));
			Assert.False(GameControl.Instance.ground.IsPlaying);

			play.Do("call " + UI + " GameUIControl.GameContinue", "wait 2");
			Assert.True(GameControl.Instance.ground.IsPlaying);
			Assert.Null(GameObject.Find(Panels + "/GameUIStop"));

			play.Do("focus false", "focus true", "wait 2", "call " + UI + " GameUIControl.BackToLevelsPanelFromStop", "wait 1");
			play.Do("click " + UI + "/GameUIConfirm/BtnConfirm", "wait 4");
			Assert.True(GameObject.Find("LevelPage").activeInHierarchy);
			Assert.False(GameControl.Instance.ground.IsPlaying);
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void IceEndsOnEveryTowerThoughOneWasBetweenWaves()
	{
		using (Play play = new Play())
		{
			play.Do(EnterLevel("normalParent/10001"));
			play.Do(PlayRound);
			play.Do("wait 3");
			Ground ground = GameControl.Instance.ground;

			// The first tower's monster dies; the ice comes before its next wave, which comes out
			// frozen with no cubes.
			ground.ListTour[0].MonsterHolder.GetComponentInChildren<Monster>().Die();
			play.Do("wait 0.1");
			ground.IceWork();
			play.Do("wait 3");
			ground.IceFree();
			play.Do("wait 1");
			Assert.DoesNotContain(ground.ListTour, t => t.IsInIceState);
			Assert.DoesNotContain(ground.ListTour.SelectMany(t => t.MonsterHolder.GetComponentsInChildren<Monster>()), m => m.transform.FindChild("ice"));
			Assert.DoesNotContain("Exception", play.Log);
		}
	}

	[Fact]
	public void RevivalCostsSixtyCoinsElseTheLevelFails()
	{
		using (Play play = new Play())
		{
			play.Do(EnterLevel("normalParent/10001"));
			play.Do(PlayRound);
			Assert.Contains("GameUIRelife/BtnRelifeByGold/TextPrice: 60", UntilLifeRunsOut(play));

			string poor = play.Do("click " + Panels + "/GameUIRelife/BtnRelifeByGold", "wait 1", "texts");
			Assert.Contains("CoinsPanel/notEnoughPanel/txtNotEnough: Not enough coins", poor);
			Assert.Contains("CoinsBuyPanel/canvas/txtTitle: Coin Shop", play.Do("click CoinsPanel/notEnoughPanel/btnOK", "wait 1", "texts"));
			Assert.Contains("GameUIRelife/TextMiddle", play.Do("click CoinsBuyPanel/canvas/btnClose", "wait 2", "texts"));

			Coins(60);
			play.Do("click " + Panels + "/GameUIRelife/BtnRelifeByGold", "wait 5");
			Assert.Equal(0, Coins());
			Assert.Contains("coin.php user=" + User.ID + " level=1 v=60 resion=复活", play.Log);
			Assert.Equal(GameControl.STATE.PLAYING, GameControl.GameState);
			Assert.True(GameControl.Instance.ground.IsPlaying);

			UntilLifeRunsOut(play);
			string fail = play.Do("click " + Panels + "/GameUIRelife/BtnClose", "wait 2", "texts");
			Assert.Contains("GameUIFail/TextLevel: LEVEL 1", fail);
			Assert.Contains("level.php user=" + User.ID + " level=1 death=2", play.Log);
			Assert.Contains("result=0", play.Log);
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void SpecialLevelEndsAfterThirtySecondsAndPaysTheCoins()
	{
		using (Play play = new Play())
		{
			// The inspector's debug value: ten levels passed, so the special node 20001 is open.
			play.Find<PageController>("PageController").passLevel = 10;
			play.Do(EnterLevel("specialParent/20001"));
			Assert.Contains("GameUIStart/TextLevel: Special Level", play.Do("texts"));
			play.Do("call " + UI + " GameUIControl.GamePlay", "wait 3");
			Assert.Contains("PanelGameUI/TextSpecialTime: 30", play.Do("texts"));

			play.Do("wait 37");
			int gold = GameControl.Instance.ground.RoleSys.GetGold();
			Assert.Equal(gold, Coins());
			Assert.Contains("coin.php user=" + User.ID + " level=10001 v=" + gold + " resion=special_get", play.Log);
			Assert.True(SaveDataManager<LevelSaveInfoManager>.Instance.GetLevelInfo(20001).IsPass());

			string rate = play.Do("call " + UI + " GameUIControl.BackToLevelsPanelFromSpecial", "wait 2", "texts");
			Assert.Contains("GameUIConfirm/TextNotice: Enjoying the game? Please give us a good rating!", rate);
			play.Do("click " + UI + "/GameUIConfirm/BtnConfirm", "wait 4");
			Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", play.Log);
			Assert.Equal(1, PlayerPrefs.GetInt("GoodComment"));
			Assert.True(GameObject.Find("LevelPage").activeInHierarchy);

			// Rated once: the next special level's Next goes straight back to the map.
			play.Restart();
			play.Find<PageController>("PageController").passLevel = 10;
			play.Do(EnterLevel("specialParent/20001"));
			play.Do("call " + UI + " GameUIControl.GamePlay", "wait 40", "call " + UI + " GameUIControl.BackToLevelsPanelFromSpecial", "wait 2");
			Assert.False(GameObject.Find(UI + "/GameUIConfirm"));
			Assert.True(GameObject.Find("LevelPage").activeInHierarchy);
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}
}

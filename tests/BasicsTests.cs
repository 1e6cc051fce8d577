using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BasicsTests
{
	[Fact]
	public void SavedDataStartsFreshAndSurvivesARestart()
	{
		using (Play play = new Play())
		{
			PlayerDataManager player = SaveDataManager<PlayerDataManager>.Instance;
			EnergyManager energy = SaveDataManager<EnergyManager>.Instance;
			Assert.Equal(1000, player.GetUsingRoleId());
			Assert.Equal(0, player.GetPlayerCoins());
			Assert.True(energy.IsFull());
			Assert.Equal(10001, SaveDataManager<LevelSaveInfoManager>.Instance.GetLatestLevel().id);

			player.AddCoins(120);
			player.AddRole(1001);
			player.SetUsingRoleId(1001);
			energy.Cost(2);
			SaveDataManager<LevelSaveInfoManager>.Instance.SavePass(1, 2);

			play.Restart();
			player = SaveDataManager<PlayerDataManager>.Instance;
			Assert.Equal(120, player.GetPlayerCoins());
			Assert.True(player.FindRole(1001));
			Assert.Equal(1001, player.GetUsingRoleId());
			Assert.Equal(3, SaveDataManager<EnergyManager>.Instance.GetCurrentEnergy());
			LevelSaveInfoManager levels = SaveDataManager<LevelSaveInfoManager>.Instance;
			Assert.Equal(2, levels.GetLevelInfo(10001).star);
			Assert.Equal(1, levels.GetLevelInfo(10002).unlock);
		}
	}

	[Fact]
	public void APanelIgnoresClicksWhileItShowsAndItsCloseButtonHidesIt()
	{
		using (Play play = new Play())
		{
			// The welcome buttons hide in 0.4 s, then the settings panel scales in for 0.4 s.
			play.Do("wait 3", "click WelcomePage/Canvas/btnSettings", "wait 0.5", "click SettingsPanel/canvas/btnClose", "wait 1");
			Assert.NotNull(GameObject.Find("SettingsPanel"));

			play.Do("click SettingsPanel/canvas/btnClose", "wait 1");
			Assert.Null(GameObject.Find("SettingsPanel"));

			play.Do("click WelcomePage/Canvas/tap", "wait 3", "click CoinsPanel/parent/addCoins", "wait 1");
			Assert.Contains("CoinsBuyPanel/canvas/txtTitle: Coin Shop", play.Do("texts"));
			play.Do("click CoinsBuyPanel/canvas/btnClose", "wait 1");
			Assert.Null(GameObject.Find("CoinsBuyPanel"));
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void EveryLevelFileBuildsALevel()
	{
		using (Play play = new Play())
		{
			foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "LevelData", "levels")))
			{
				play.Restart();
				play.Do("call GameMain GameControl.InitLevel " + Path.GetFileNameWithoutExtension(file), "wait 2");
				Assert.Equal(2, play.Find<GroundEffect>("GameMain/Ground").ListOfDoors.Count);
				Assert.NotNull(GameObject.Find("GameMain/Ground/GroundAll/Cube99"));
			}
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	// Level 1: cells 72 and 77 raised by 4, a building of 2 on cell 95, doors on 90 and 9.
	[Fact]
	public void TheGridOfALevelFile()
	{
		using (Play play = new Play())
		{
			play.Do("call GameMain GameControl.InitLevel 1", "wait 2");
			GroundEffect ground = play.Find<GroundEffect>("GameMain/Ground");

			// index from position: x gives the column, z the row; off the grid the nearest cell
			Assert.Equal(0, ground.GetGroundIndex(-14.4f, -14.4f));
			Assert.Equal(72, ground.GetGroundIndex(-8f, 8f));
			Assert.Equal(99, ground.GetGroundIndex(15.9f, 15.9f));
			Assert.Equal(9, ground.GetGroundIndex(20f, -20f));

			// heights and effects
			Assert.Equal(4, ground.GetPositionHeight(new Vector3(-8f, 0, 8f)));
			Assert.Equal(2f, ground.GetHeight(72));
			Assert.Equal(3f, ground.GetNowBrickHeight(72));
			Assert.Equal(0f, Vector3.Distance(new Vector3(-8f, 3f, 8f), ground.GetBrickPosition(72)), 3);
			Assert.Equal(0, ground.GetPositionHeight(new Vector3(0, 0, 0)));
			Assert.Equal(GroundEffect.EFFECT.BUILDING, ground.GetInfo(new Vector3(1.6f, 0, 14.4f)).Effect);
			Assert.Equal(GroundEffect.EFFECT.DOOR, ground.GetInfo(new Vector3(-14.4f, 0, 14.4f)).Effect);
			Assert.Contains(31, ground.ListAbleToUse);

			// moves: a wall stops one axis only, a higher mover climbs on, down is always allowed
			Vector3 nextToWall = new Vector3(-11.2f, 1, 8f);
			Assert.Equal(new Vector3(0, 0, 1), ground.CheckAllowAreaToMove(nextToWall, new Vector3(2, 0, 1), 0));
			Assert.Equal(new Vector3(2, 0, 1), ground.CheckAllowAreaToMove(nextToWall, new Vector3(2, 0, 1), 4));
			Assert.Equal(new Vector3(-2, 0, 0), ground.CheckAllowAreaToMove(new Vector3(-8f, 3, 8f), new Vector3(-2, 0, 0), 4));
			// the grid's edge: a role's half width inside the border
			Vector3 edge = ground.CheckAllowAreaToMove(new Vector3(15f, 1, 0), new Vector3(1, 0, 0), 0);
			Assert.Equal(0.5f, edge.x, 3);

			// area numbers: the cells of the rectangle between two corner cells (column, row)
			Assert.Equal(new[] { 11, 12, 13, 21, 22, 23 }, GroundEffect.GetAreaNums(new[] { 3, 2, 1, 1 }));
		}
	}
}

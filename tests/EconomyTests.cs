using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EconomyTests
{
	static readonly string[] ToLevels = { "wait 4", "mouse down 100 100", "mouse up 100 100", "wait 4" };
	static readonly string[] PlayLevel1 = { "tap LevelPage/normalParent/10001", "wait 3",
		"call GameMain/GameUI GameUIControl.GamePlay", "wait 1", "call GameMain/GameUI/PanelGame/GameUIGuide GameUIGuide.Hide", "wait 3" };
	static readonly string[] StopToLevels = { "call GameMain/GameUI GameUIControl.GameStop", "wait 1",
		"call GameMain/GameUI GameUIControl.BackToLevelsPanelFromStop", "wait 1", "click GameMain/GameUI/GameUIConfirm/BtnConfirm", "wait 4" };

	static EnergyManager Energy { get { return SaveDataManager<EnergyManager>.Instance; } }

	static PlayerDataManager Player { get { return SaveDataManager<PlayerDataManager>.Instance; } }

	// The real clock moves on by t, as the energy manager sees it: its full-at time comes nearer;
	// the next frame's count and the save follow from it.
	static void Elapse(TimeSpan t)
	{
		FieldInfo f = typeof(EnergyManager).GetField("timestamp", BindingFlags.Instance | BindingFlags.NonPublic);
		f.SetValue(Energy, (long)f.GetValue(Energy) - t.Ticks);
		Energy.Update();
		Energy.SaveEnergy();
	}

	[Fact]
	public void EnergyIsSpentByPlayAndComesBackWithTheClockAcrossARestart()
	{
		using (Play play = new Play())
		{
			string texts = play.Do(ToLevels) + play.Do("texts");
			Assert.Contains("CoinsPanel/parent/txtEnergy: 5/5\n", texts);
			Assert.DoesNotContain("txtTime", texts);

			play.Do(PlayLevel1);
			Assert.Equal(4, Energy.GetCurrentEnergy());
			texts = play.Do(StopToLevels) + play.Do("texts");
			Assert.Contains("CoinsPanel/parent/txtEnergy: 4/5\n", texts);
			Assert.Contains("CoinsPanel/parent/txtTime: 29:", texts);

			Elapse(TimeSpan.FromMinutes(20));
			play.Restart();
			texts = play.Do(ToLevels) + play.Do("texts");
			Assert.Contains("CoinsPanel/parent/txtEnergy: 4/5\n", texts);
			Assert.Contains("CoinsPanel/parent/txtTime: 09:", texts);

			Elapse(TimeSpan.FromMinutes(10));
			texts = play.Do("wait 1", "texts");
			Assert.Contains("CoinsPanel/parent/txtEnergy: 5/5\n", texts);
			Assert.DoesNotContain("txtTime", texts);

			// An energy given while the rest comes back is kept by the next frame and the next start.
			Energy.Cost(3);
			Energy.ForceAdd();
			play.Do("wait 1");
			Assert.Equal(3, Energy.GetCurrentEnergy());
			play.Restart();
			Assert.Contains("CoinsPanel/parent/txtEnergy: 3/5\n", play.Do(ToLevels) + play.Do("texts"));
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void WithoutEnergyPlayIsRefusedAndARefillEndsUnpaidUnlessTheBillingAnswersPaid()
	{
		using (Play play = new Play())
		{
			play.Do(ToLevels);
			Energy.Cost(5);
			string texts = play.Do(PlayLevel1[0], PlayLevel1[1], "texts");
			Assert.Contains("EnergyPanel/canvas/txtNextTime: <color=#FFFFFFFF>Next energy in</color>: <color=#FFD600FF>29:", texts);
			Assert.Null(GameObject.Find("EnergyPanel/canvas/btnPlay"));
			Assert.Equal(0, Energy.GetCurrentEnergy());

			play.Do("wait 1", "click EnergyPanel/canvas/btnMore", "wait 1.5", "click EnergyBuyPanel/canvas/btnBuy1", "wait 1",
				"click EnergyBuyPanel/canvas/btnBuy2", "wait 1");
			Assert.Contains("item.04: unpaid", play.Log);
			Assert.Contains("item.06: unpaid", play.Log);
			Assert.Equal(0, Energy.GetCurrentEnergy());
			Assert.Equal(5, Energy.GetUpperLimit());

			// Paid, the refill fills the energy and the level's start screen comes back: Play spends one.
			AndroidActivity.AnswerPaid = true;
			texts = play.Do("click EnergyBuyPanel/canvas/btnBuy1", "wait 2", "texts");
			Assert.Equal(5, Energy.GetCurrentEnergy());
			Assert.Contains("GameUIStart/TextLevel: LEVEL 1", texts);
			play.Do(PlayLevel1[2..]);
			Assert.Equal(4, Energy.GetCurrentEnergy());
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void EnergyLimitGrowsByTwoOnceWhenPaid()
	{
		using (Play play = new Play())
		{
			AndroidActivity.AnswerPaid = true;
			string texts = play.Do(ToLevels) + play.Do("click CoinsPanel/parent/addEnergy", "wait 1.5",
				"click EnergyBuyPanel/canvas/btnBuy2", "wait 1", "texts");
			Assert.Equal(7, Energy.GetUpperLimit());
			Assert.Contains("CoinsPanel/parent/txtEnergy: 5/7\n", texts);
			play.Do("click EnergyBuyPanel/canvas/btnBuy2", "wait 1");
			Assert.Equal(7, Energy.GetUpperLimit());
			// The second is refused before it reaches the billing.
			Assert.Equal(2, play.Log.Split("Android Pay").Length);
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void CoinsRefusedWithoutCoinsOpenTheCoinShopWhosePackIsGrantedOnlyWhenPaid()
	{
		using (Play play = new Play())
		{
			play.Do(ToLevels);
			Energy.Cost(1);
			string texts = play.Do("click CoinsPanel/parent/addEnergy", "wait 1.5", "click EnergyBuyPanel/canvas/btnBuy0", "wait 1.5", "texts");
			Assert.Contains("CoinsPanel/notEnoughPanel/txtNotEnough: Not enough coins", texts);
			Assert.Equal(4, Energy.GetCurrentEnergy());

			texts = play.Do("click CoinsPanel/notEnoughPanel/btnOK", "wait 1.5", "click CoinsBuyPanel/canvas/btnBuy0", "wait 1", "texts");
			Assert.Contains("item.01: unpaid", play.Log);
			Assert.Contains("CoinsBuyPanel/canvas/txtTitle: Coin Shop", texts);
			Assert.Equal(0, Player.GetPlayerCoins());
			// Refused again, the notice that faded out as it closed fades back in.
			play.Do("click CoinsBuyPanel/canvas/btnClose", "wait 1.5", "click EnergyBuyPanel/canvas/btnBuy0", "wait 1.5");
			Assert.InRange(play.Find<Text>("CoinsPanel/notEnoughPanel/txtNotEnough").color.a, 0.99f, 1f);
			play.Do("click CoinsPanel/notEnoughPanel/btnOK", "wait 1.5");

			AndroidActivity.AnswerPaid = true;
			texts = play.Do("click CoinsBuyPanel/canvas/btnBuy0", "wait 3", "texts");
			Assert.Equal(100, Player.GetPlayerCoins());
			Assert.Contains("CoinsPanel/parent/txtCoins: 100\n", texts);

			// The coin shop closes back to the energy shop: one energy for 25 coins, refused when full.
			play.Do("click EnergyBuyPanel/canvas/btnBuy0", "wait 2", "click EnergyBuyPanel/canvas/btnBuy0", "wait 2");
			Assert.Equal(5, Energy.GetCurrentEnergy());
			Assert.Equal(75, Player.GetPlayerCoins());
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void A150StarWinAndTheTenthSharedLevelUnlockTheirRolesAndASharePaysCoinsOnce()
	{
		using (Play play = new Play())
		{
			// The scene's developer switch: fifty levels passed with three stars each.
			PageController.Instance.passLevel = 50;
			PlayerPrefs.SetString(GameStr.SharedLevels, "_2_3_4_5_6_7_8_9_10_");
			play.Do(ToLevels);
			play.Do(PlayLevel1);
			// The game's own win path, as the level's end calls it.
			play.Do("call GameMain GameControl.RoleWin", "wait 8");
			Assert.True(Player.FindRole(ConstSaveData.STAR_ROLE_ID));
			Assert.False(Player.FindRole(ConstSaveData.SHARE_ROLE_ID));
			// The user comes back from the share a minute and a second after it opened.
			play.Do("call GameMain/GameUI/PanelGame/GameUIGetRole GameUIGetRole.Close", "wait 2",
				"call GameMain/GameUI/PanelGame/GameUIWin GameUIWin.DoShare");
			for (int i = 0; i < 300 && !play.Log.Contains("Android ShareMsg"); i++) play.Do("wait 0.01");
			FieldInfo opened = typeof(InAppPurchase).GetField("WaitTime", BindingFlags.Instance | BindingFlags.NonPublic);
			opened.SetValue(InAppPurchase.Instance, ((DateTime)opened.GetValue(InAppPurchase.Instance)).AddSeconds(-58));
			play.Do("wait 6");
			int coins = Player.GetPlayerCoins();
			Assert.InRange(coins, 3, 7);
			Assert.True(Player.FindRole(ConstSaveData.SHARE_ROLE_ID));
			Assert.NotNull(GameObject.Find("GameMain/GameUI/PanelGame/GameUIGetRole"));

			play.Do("call GameMain/GameUI/PanelGame/GameUIGetRole GameUIGetRole.Close", "wait 3",
				"call GameMain/GameUI/PanelGame/GameUIWin GameUIWin.DoShare", "wait 6");
			Assert.Equal(coins, Player.GetPlayerCoins());
			Assert.NotNull(GameObject.Find("GameMain/GameUI/PanelGame/GameUIWin/Btns/BtnShare"));
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void CoinsPickedUpInAWonLevelAreAddedAndMoreThanTwoStarsGiveAnEnergy()
	{
		using (Play play = new Play())
		{
			play.Do(ToLevels);
			play.Do(PlayLevel1);
			// Level 1 shows three stars and three coins over 16 seconds: the role picks up each, as
			// the prop does on touch.
			Role role = GameControl.Instance.ground.RoleSys.GetMyRole();
			int golds = 0;
			for (int i = 0; i < 10 && (golds < 3 || GameControl.Instance.ground.RoleSys.GetStar() < 3); i++)
			{
				foreach (GameObject o in EngineHost.AllObjects())
				{
					Prop p = o.activeInHierarchy ? o.GetComponent<Prop>() : null;
					if (p is PorpGold || p is PorpStar)
					{
						golds += p is PorpGold ? 1 : 0;
						p.Work(role);
					}
				}
				play.Do("wait 2");
			}
			Assert.Equal(4, Energy.GetCurrentEnergy());
			string texts = play.Do("call GameMain GameControl.RoleWin", "wait 12", "texts");
			Assert.Contains("CoinsPanel/parent/txtCoins: 3\n", texts);
			Assert.Equal(3, Player.GetPlayerCoins());
			Assert.Contains("CoinsPanel/parent/txtEnergy: 5/5\n", texts);
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}
}

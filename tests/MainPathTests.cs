using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MainPathTests
{
	// The welcome page, then a tap below its buttons opens the level map.
	static readonly string[] ToMap = { "wait 4", "mouse down 640 100", "mouse up 640 100", "wait 3" };

	[Fact]
	public void Level1IsWonSavedAndOpensLevel2()
	{
		using (Play play = new Play())
		{
			play.Do(ToMap);
			play.Do("tap LevelPage/normalParent/10001", "wait 6");
			Assert.Contains("GameUIStart/TextLevel: LEVEL 1", play.Do("texts"));
			Assert.Contains("GameUIGuide/ImgBorder/TextNoticeInfo: ", play.Do("call GameMain/GameUI GameUIControl.GamePlay", "wait 1", "texts"));
			Assert.Contains("EnergyInfo: 4", play.Do("call GameMain/GameUI/PanelGame/GameUIGuide GameUIGuide.Hide", "wait 1", "texts"));

			int stars = SteerToWin(play);
			Assert.Equal(GameControl.STATE.WIN, GameControl.GameState);
			string win = play.Do("wait 10", "texts");
			Assert.Contains("GameUIWin/Title/TextLevel: LEVEL 1", win);
			// The fresh save is registered at the start: the win's post carries the id the server gave.
			int id = User.ID;
			Assert.True(id > 0);
			Match post = Regex.Match(play.Log, @"POST /test/test/level\.php user=" + id + @" level=1 death=0 .*result=1 hp=\d+ star=(\d+) gold=(\d+)");
			Assert.Equal(stars.ToString(), post.Groups[1].Value);
			// The coins picked up in the round (the post's gold) fly to the coin bar.
			Assert.Contains("txtCoins: " + post.Groups[2].Value + "\n", win);
			Assert.True(stars > 0);

			Assert.Contains("GameUIStart/TextLevel: LEVEL 2", play.Do("call GameMain/GameUI GameUIControl.GoToNextLevelFromWin", "wait 4", "texts"));
			play.Do("call GameMain/GameUI GameUIControl.BackToLevelsPanelFromStart", "wait 3");
			AssertMap(play, stars);

			play.Restart();
			play.Do(ToMap);
			AssertMap(play, stars);
			Assert.Matches(@"(?m)reg\.php .* id=" + id + "$", play.Log);
			Assert.Equal(id, User.ID);
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void LockedLevelDoesNothingAndTheEndSaysComingSoon()
	{
		using (Play play = new Play())
		{
			play.Do(ToMap);
			Assert.DoesNotContain("LEVEL", play.Do("tap LevelPage/normalParent/10002", "wait 6", "texts"));
			// The end lies past the screen's right edge: the map is dragged left to it first.
			play.Do("mouse down 1000 360", "mouse move 800 360", "mouse move 600 360", "mouse up 600 360", "wait 4");
			Assert.Contains("GameUIConfirm/TextNotice: More levels coming soon!", play.Do("tap LevelPage/brickParent/99999", "wait 2", "texts"));
		}
	}

	// Level 1 passed with its stars, level 2 open, level 3 still locked.
	static void AssertMap(Play play, int stars)
	{
		Level[] levels = new[] { "10001", "10002", "10003" }.Select(n => play.Find<Level>("LevelPage/normalParent/" + n)).ToArray();
		Assert.True(levels[0].pass);
		Assert.Equal(stars, levels[0].star);
		Assert.True(levels[1].unlock && !levels[1].pass);
		Assert.False(levels[2].unlock);
	}

	// Holds the mouse stick once the round plays and points it, ten times a second, at the nearest
	// brick or prop on the ground, as a player's finger would, until the round ends; gives the stars
	// the role collected.
	static int SteerToWin(Play play)
	{
		RoleSystem roles = play.Find<RoleSystem>("GameMain/RoleSystem");
		Transform holder = GameObject.Find("GameMain/Ground/ObjectHolder").transform;
		while (!roles.IsPlaying)
		{
			play.Do("wait 0.1");
		}
		play.Do("mouse down 640 360");
		for (int i = 0; i < 1200 && GameControl.GameState == GameControl.STATE.PLAYING; i++)
		{
			Vector3 at = roles.GetMyRole().transform.position;
			Transform near = holder.GetComponentsInChildren<Transform>()
				.Where(t => t.GetComponent<Brick>() != null || t.GetComponent<Prop>() != null)
				.OrderBy(t => Vector3.Distance(t.position, at)).FirstOrDefault();
			Vector3 d = near == null ? -at : near.position - at;
			d = new Vector3(d.x, 0, d.z).normalized * 50;
			play.Do("mouse move " + (640 + d.x) + " " + (360 + d.z), "wait 0.1");
		}
		play.Do("mouse up 640 360");
		return roles.GetStar();
	}
}

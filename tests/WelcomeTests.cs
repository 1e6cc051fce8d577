/*
 * Plays the welcome page, shop, settings, map and feedback panel through Play, with each script
 * written as one string of commands joined by '|'. AndroidActivity.AnswerPaid decides how a
 * purchase is answered. Restart checks what is kept between runs: a bought role, the chosen
 * language and cleared coins. SpriteOfMyTrail reads the sprite on the player's trail to show which
 * role a level uses.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class WelcomeTests
{
	/// <summary>
	/// This press and release at one point opens the map, and the wait lets it finish.
	/// </summary>
	const string ToMap = "mouse down 640 150|mouse up 640 150|wait 4";
	/// <summary>
	/// Drags 800 pixels leftward at one height. The feedback test uses it to reach the map's right
	/// edge, where the feedback panel appears.
	/// </summary>
	const string MapToRightEdge = "mouse down 1000 360|mouse move 800 360|mouse move 600 360|mouse move 400 360|mouse move 200 360|mouse up 200 360|wait 4";

	static string Do(Play play, string lines)
	{
		return play.Do(lines.Split('|'));
	}

	static string SpriteOfMyTrail(Play play)
	{
		// Called only after a level has been tapped and loaded, when my role and its trail exist.
		return play.Find<RoleSystem>("GameMain/RoleSystem").GetMyRole().Trail.GetComponent<SpriteRenderer>().sprite.name;
	}

	[Fact]
	public void UnpaidBuyGrantsNothingAndUseOnABoughtRoleKeepsItForTheNextLevel()
	{
		using (Play play = new Play())
		{
			string unpaid = Do(play, "wait 4|click WelcomePage/Canvas/btnShop|wait 3|tap WelcomePage/stage/sampleModel/1001|wait 2|click WelcomePage/Canvas/shopUI/btnBuy|wait 3|texts");
			// Before AnswerPaid is set to true, Buy must not turn into Use.
			Assert.DoesNotContain("txtBuy: Use", unpaid);

			// From here on the purchase is answered as paid, so the same Buy click now succeeds.
			AndroidActivity.AnswerPaid = true;
			Assert.Contains("txtBuy: Use", Do(play, "click WelcomePage/Canvas/shopUI/btnBuy|wait 3|texts"));
			Do(play, "click WelcomePage/Canvas/shopUI/btnBuy|wait 4");

			play.Restart();
			string shop = Do(play, "wait 4|click WelcomePage/Canvas/btnShop|wait 3|texts");
			Assert.Contains("txtName: Fox", shop);
			Assert.Contains("txtBuy: Play", shop);
			Do(play, "click WelcomePage/Canvas/shopUI/btnBuy|wait 4|tap LevelPage/normalParent/10001|wait 5");
			// The trail sprite's name equals the role tapped in the shop, 1001, so the bought role
			// was used in the level.
			Assert.Equal("1001", SpriteOfMyTrail(play));
		}
	}

	// A drag's end: the shop's carousel stops on a role and shows that role; the map's glide after
	// a drag is as long as any other.
	[Fact]
	public void ShopCarouselShowsTheRoleItStopsOnAndEveryMapGlideIsWhole()
	{
		using (Play play = new Play())
		{
			// Dragged slowly past the first role, then flicked back a little: it stops on that role.
			string drag = "mouse down 300 360|wait 0.3";
			// Seventeen moves of 50 pixels each, 0.3 s apart, take the pointer from 350 to 1150.
			for (int x = 350; x <= 1150; x += 50)
			{
				drag += "|mouse move " + x + " 360|wait 0.3";
			}
			Do(play, "wait 4|click WelcomePage/Canvas/btnShop|wait 3|" + drag + "|mouse move 1120 360|mouse up 1120 360|wait 3");
			Assert.Equal(10f, GameObject.Find("WelcomePage/stage/sampleModel").transform.localPosition.x, 2);
			Assert.Contains("txtName: Messenger", play.Do("texts"));

			// Two flings the same: the second starts while the one before still glides.
			string fling = "mouse down 900 360|mouse move 895 360|mouse move 890 360|mouse up 890 360|";
			Do(play, "click WelcomePage/Canvas/shopUI/btnBack|wait 3|" + ToMap);
			Transform cam = GameObject.Find("LevelPage/cam").transform;
			float x0 = cam.position.x;
			// The first fling runs alone for two seconds, long enough to finish, which gives the
			// length of one whole glide.
			Do(play, fling + "wait 2");
			float whole = cam.position.x - x0;
			// The second fling gets only half a second, so the third starts while it still glides
			// and must still travel the whole distance.
			Do(play, fling + "wait 0.5");
			x0 = cam.position.x;
			Do(play, fling + "wait 2");
			Assert.Equal(whole, cam.position.x - x0, 1);
		}
	}

	[Fact]
	public void ChosenLanguageChangesTheTextsAndIsKeptAfterARestart()
	{
		using (Play play = new Play())
		{
			Do(play, "wait 4|click WelcomePage/Canvas/btnSettings|wait 2|click SettingsPanel/canvas/language|wait 1|click SettingsPanel/lanPanel/French|click SettingsPanel/lanPanel/lanClose|wait 2");
			Assert.Contains("SettingsPanel/canvas/language/txtLanguage: Langue", play.Do("texts"));

			play.Restart();
			Assert.Contains("WelcomePage/Canvas/tap: Touchez pour commencer", play.Do("wait 4", "texts"));
		}
	}

	[Fact]
	public void FeedbackSendsTheTickedCountriesOnceAndNothingWhenNoneIsTicked()
	{
		using (Play play = new Play())
		{
			// OK is pressed here with no country ticked, so nothing must be posted.
			Do(play, "wait 4|" + ToMap + "|" + MapToRightEdge + "|click FeedbackPanel(Clone)/panel/btnOK|wait 2");
			Assert.DoesNotContain("love_countries", play.Log);

			Do(play, MapToRightEdge + "|click FeedbackPanel(Clone)/panel/content/2|click FeedbackPanel(Clone)/panel/content/9|click FeedbackPanel(Clone)/panel/btnOK|wait 1");
			// The ticked items 2 and 9 are sent joined by an underscore, along with the user's id.
			Assert.Contains("POST /test/test/love_countries.php user=" + User.ID + " info=2_9", play.Log);
			Assert.Contains("NoticePanel(Clone)/panel/text: Thank you for your feedback!", play.Do("texts"));

			// After one send, reaching the right edge again must not bring the panel back.
			Assert.DoesNotContain("FeedbackPanel", Do(play, "wait 3|" + MapToRightEdge + "|texts"));
		}
	}

	[Fact]
	public void SoundEffectsPlayOnlyWhileSoundIsOn()
	{
		using (Play play = new Play())
		{
			Do(play, "wait 4|click WelcomePage/Canvas/btnSettings|wait 2|click SettingsPanel/canvas/soundOn|click SettingsPanel/canvas/btnClose|wait 2|" + ToMap + "|tap LevelPage/normalParent/10001|wait 1");
			Assert.Contains("AudioSource.Play welcome", play.Log);
			Assert.DoesNotContain("AudioSource.Play btn_click", play.Log);

			play.Restart();
			Do(play, "wait 4|click WelcomePage/Canvas/btnSettings|wait 2|click SettingsPanel/canvas/soundOff|click SettingsPanel/canvas/btnClose|wait 2|" + ToMap + "|tap LevelPage/normalParent/10001|wait 1");
			// Single fails on zero matches and on several alike, so a missing or a doubled click
			// sound both fail.
			Assert.Single(Regex.Matches(play.Log, "AudioSource.Play btn_click"));
		}
	}

	[Fact]
	public void ClearTakesBackBoughtRolesAndCoinsAndTheMapStillOpens()
	{
		using (Play play = new Play())
		{
			AndroidActivity.AnswerPaid = true;
			Assert.Contains("txtBuy: Use", Do(play, "wait 4|click WelcomePage/Canvas/btnShop|wait 3|tap WelcomePage/stage/sampleModel/1001|wait 2|click WelcomePage/Canvas/shopUI/btnBuy|wait 3|texts"));
			// Buying the role also gave the 100 coins that the unlock text promises.
			Assert.Contains("txtCoins: 100", Do(play, "click WelcomePage/Canvas/shopUI/btnBack|wait 3|" + ToMap + "|texts"));

			string shop = Do(play, "click LevelPage/canvas/btnBack|wait 3|click WelcomePage/Canvas/btnClear|wait 2|click WelcomePage/Canvas/btnShop|wait 3|tap WelcomePage/stage/sampleModel/1001|wait 2|texts");
			Assert.Contains("txtUnlock: Buy this character and get 100 coins", shop);
			Assert.DoesNotContain("txtBuy: Use", shop);
			// After Clear the coins are back at zero, and the map still opens, since its texts can
			// be read.
			Assert.Contains("txtCoins: 0", Do(play, "click WelcomePage/Canvas/shopUI/btnBack|wait 3|" + ToMap + "|texts"));
		}
	}
}

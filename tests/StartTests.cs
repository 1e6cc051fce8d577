/*
 * Smoke tests that start the game, or a named scene, through Play, drive it with commands such as
 * wait and click, and check the listed texts and an error-free log.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void WelcomeSceneShowsTheWelcomePage()
	{
		using (Play play = new Play())
		{
			string texts = play.Do("wait 3", "texts");
			Assert.Contains("WelcomePage/Canvas/tap: ", texts);
			
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void StoryShowsSkipWhichGoesToTheWelcomePage()
	{
		using (Play play = new Play("Story"))
		{
			Assert.Contains("Story/Canvas/skip: Skip", play.Do("wait 2", "texts"));
			// The click, the wait and the texts run in one Do call, so the texts are read only
			// after the four-second wait.
			Assert.Contains("WelcomePage/Canvas/tap: ", play.Do("click Story/Canvas/skip", "wait 4", "texts"));
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}
}

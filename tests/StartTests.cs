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
}

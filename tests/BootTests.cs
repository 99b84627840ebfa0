/*
 * Boots the game and checks that the first level holds through a tap for a second, creates
 * GlobalGameData and AudioManager, then loads Logo.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstLevelLoadsTheMakerLogoAndATapCannotSkipItEarly()
	{
		TestGame.Boot();
		string log = TestGame.Run("tap", "wait 1");
		Assert.Equal("GARRIREXLogo", Application.loadedLevelName);
		Assert.DoesNotContain("Skip", log);
		Assert.NotNull(GameObject.Find("GlobalGameData"));
		Assert.NotNull(AudioManager.instance);
		Assert.Contains("LoadLevel Logo", TestGame.Run("wait 4"));
	}
}

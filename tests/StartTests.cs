/*
 * Checks the splash and the first keys: the timed fades into the tracks screen, R wiping the save,
 * Escape quitting and P toggling pause.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : Play
{
	[Fact]
	public void SplashFadesFromBlackOverTwoSecondsThenFadesToTracksAfterFour()
	{
		// The black screen is half faded at 1 s and clear by 2.1 s; the scene is still Main at 3.9
		// s and the tracks screen by 4.6 s.
		Run("wait 1");
		Assert.InRange(At("Black Screen").GetComponent<Image>().color.a, 0.45f, 0.55f);
		Run("wait 1.1");
		Assert.InRange(At("Black Screen").GetComponent<Image>().color.a, -0.01f, 0.01f);
		Run("wait 1.8");
		Assert.Equal("Main", Scene);
		Run("wait 0.7");
		Assert.Equal("UITracks", Scene);
	}

	[Fact]
	public void SpaceFadesTheOverlayInThenTheTracksSceneFadesItOut()
	{
		Run("key Space", "wait 0.25");
		Assert.Equal("Main", Scene);
		Assert.InRange(PlayerLoop.overlay, 0.4f, 0.6f);
		Run("wait 0.3");
		Assert.Equal("UITracks", Scene);
		Assert.InRange(PlayerLoop.overlay, 0.5f, 1f);
		Run("wait 0.5");
		Assert.Equal(-1, PlayerLoop.overlay);
	}

	[Fact]
	public void RWipesTheSave()
	{
		PlayerPrefs.SetInt("GlobalCoins", 500);
		PlayerPrefs.Save();
		Restart();
		Run("key R", "key Space", "wait 1");
		Assert.Equal("0", TextAt("Coins Panel/Text"));
	}

	[Fact]
	public void EscapeQuitsAfterHalfASecondAndPTogglesPause()
	{
		Run("key P");
		Assert.True(GameFlow.pause);
		// Quitting waits half a second: it has not happened at 0.4 s and has by 0.6 s.
		Run("key P", "key Escape", "wait 0.4");
		Assert.False(GameFlow.pause);
		Assert.False(PlayerLoop.quit);
		Run("wait 0.2");
		Assert.True(PlayerLoop.quit);
	}
}

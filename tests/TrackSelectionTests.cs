/*
 * Checks the track selection screen from a new save: the tutorial, browsing, records and medal
 * times, unlocking with coins, which modes can start, options, tutorial reset, the shop and
 * billing, and the exit screen. It also checks that progress and volumes are read back after
 * Restart.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrackSelectionTests : Play
{
	string Shown => At("Level Stats/Track/Actual").GetComponent<Image>().overrideSprite.name;

	[Fact]
	public void TutorialShowsOnANewSaveAndClosesForGood()
	{
		Tracks();
		Assert.True(At("TutorialScreen").activeSelf);
		Run("tap CloseTutorial");
		Assert.False(At("TutorialScreen").activeSelf);
		Restart();
		Tracks();
		Assert.False(At("TutorialScreen").activeSelf);
	}

	[Fact]
	public void SelectTrackSlidesClampsHidesArrowsAndSaves()
	{
		Tracks();
		Assert.False(At("Left Arrow").activeSelf);
		// The 1-based selection is saved at once, but the image changes only when the 0.5 s slide
		// ends; seven more steps from track 2 stop at track 8.
		Run("tap SelectTrack 1");
		Assert.Equal(2, PlayerPrefs.GetInt("TracksSelectedTrack"));
		Assert.Equal("Track1", Shown);
		Run("wait 0.5");
		Assert.Equal("Track2", Shown);
		Assert.True(At("Left Arrow").activeSelf);
		for (int i = 0; i < 7; i++) Run("tap SelectTrack 1", "wait 0.5");
		Assert.Equal("Track8", Shown);
		Assert.False(At("Right Arrow").activeSelf);
		Run("tap SelectTrack -1", "wait 0.5");
		Assert.Equal("Track7", Shown);
	}

	[Fact]
	public void UnlockedTrackShowsRecordAndTimesAndLockedOneItsPrice()
	{
		// A record of 65 s shows as 01 : 05, the bronze time as 02 : 00 and the gold as 01 : 15; a
		// locked track shows its 1000 price and empty stats.
		PlayerPrefs.SetInt("ChallengeRecord0", 65);
		Tracks();
		Assert.Equal("Personal Time:  01 : 05", TextAt("Level Stats/Record"));
		Assert.Equal("Bronze Time:  02 : 00", TextAt("Level Stats/Bronze"));
		Assert.Equal("Gold Time:  01 : 15", TextAt("Level Stats/Gold"));
		Assert.False(At("Black Panel").activeSelf);
		Run("tap SelectTrack 1");
		Assert.True(At("Black Panel/Unlock").activeInHierarchy);
		Assert.Equal("Unlock - 1000", TextAt("Black Panel/Unlock/Button/Text"));
		Assert.Equal("", TextAt("Level Stats/Record"));
		Assert.Equal("", TextAt("Level Stats/Silver"));
	}

	[Fact]
	public void UnlockTakesThePriceOnlyWhenTheCoinsCoverIt()
	{
		// 1500 coins pay the 1000 for the second track, leaving 500, which do not unlock the
		// third.
		Tracks(1500);
		Run("tap SelectTrack 1", "wait 0.5", "tap UnlockTrack");
		Assert.Equal(1, GameGlobals.unlockedTrack[1]);
		Assert.Equal(500, GameGlobals.coins);
		Assert.Equal("No record yet", TextAt("Level Stats/Record"));
		Run("tap SelectTrack 1", "wait 0.5", "tap UnlockTrack");
		Assert.Equal(0, GameGlobals.unlockedTrack[2]);
		Assert.Equal(500, GameGlobals.coins);
	}

	[Fact]
	public void PlayFadesOutOnlyWhereTheModeIsUnlocked()
	{
		Tracks();
		// An overlay of -1 means no fade started: challenge is locked on a new save, and story is
		// locked on the locked second track. Once the challenge is unlocked, the fade starts.
		Run("tap PlayChallenge", "wait 0.2");
		Assert.Equal(-1, PlayerLoop.overlay);
		Run("tap SelectTrack 1", "wait 0.5", "tap PlayStory", "wait 0.2");
		Assert.Equal(-1, PlayerLoop.overlay);
		GameGlobals.unlockedTrackChallenge[1] = 1;
		Run("tap PlayChallenge", "wait 0.2");
		Assert.Equal(GameFlow.StageType.Challenge, GameFlow.stageType);
		Assert.InRange(PlayerLoop.overlay, 0.3f, 0.5f);
	}

	[Fact]
	public void OptionsMuteAndSlideSetTheVolumesWhichAreReadBackAtTheNextStart()
	{
		Tracks();
		// Muting sound sets 0 and shows its mark; the slid 0.4 applies through MusicScroll, and
		// both come back after Restart.
		Run("tap OpenOptions", "tap Mute Sound");
		Assert.Equal(0, GameMusic.soundVolume);
		Assert.True(At("Black Panel/Options/Mute Sound/Image").activeSelf);
		Run("slide \"Black Panel/Options/Music Bar\" 0.4", "tap MusicScroll Music", "tap CloseOptions");
		Assert.Equal(0.4f, GameMusic.musicVolume);
		Assert.False(At("Black Panel/Options").activeSelf);
		Restart();
		Tracks();
		Assert.Equal(0.4f, At("Black Panel/Options/Music Bar").GetComponent<Scrollbar>().value);
		Assert.True(At("Black Panel/Options/Mute Sound/Image").activeSelf);
		Assert.False(At("Black Panel/Options/Mute Music/Image").activeSelf);
	}

	[Fact]
	public void ResetTutorialsBringsEveryTutorialBack()
	{
		Tracks();
		Run("tap CloseTutorial", "tap ResetTutorials");
		Assert.Equal(0, PlayerPrefs.GetInt("TutorialTracks"));
		Assert.Equal(0, GameGlobals.tutorialGarage + GameGlobals.tutorialRace + GameGlobals.tutorialUpgradeVehicle);
	}

	[Fact]
	public void ShopPricesScaleWithVehiclesTheVideoPaysAndBillingAnswersUnpaid()
	{
		// With a second vehicle unlocked, the first pack costs 7000 against the garage's 3500. The
		// video pays 2000, while packs 1 and 3 print no billing purchase and add no coins.
		PlayerPrefs.SetInt("GlobalUnlockedVehicle1", 1);
		Tracks();
		Run("tap OpenPurchases");
		Assert.Equal("2000", TextAt("Black Panel/Purchases/Video/Coins"));
		Assert.Equal("7000", TextAt("Black Panel/Purchases/Buy1/Coins"));
		Assert.Equal("60000", TextAt("Black Panel/Purchases/Buy3/Coins"));
		Run("tap BuyCoins 0", "tap BuyCoins 1", "tap BuyCoins 3", "tap ClosePurchases");
		Assert.Contains("advertisement shown", output.ToString());
		Assert.DoesNotContain("billing: purchase", output.ToString());
		Assert.Equal(2000, GameGlobals.coins);
		Assert.False(At("Black Panel/Purchases").activeSelf);
	}

	[Fact]
	public void APurchaseThatSucceedsIsConsumedAndPaysItsCoins()
	{
		Tracks();
		((System.Action)Field("billingSupportedEvent")).Invoke();
		Run("tap BuyCoins 2");
		((System.Action<Prime31.GooglePurchase>)Field("purchaseSucceededEvent")).Invoke(new Prime31.GooglePurchase());
		((System.Action<string>)Field("billingNotSupportedEvent")).Invoke("test over");
		Assert.Contains("billing: purchase coinstype2", output.ToString());
		Assert.Contains("billing: consume coinstype2", output.ToString());
		Assert.Equal(10000, GameGlobals.coins);
	}

	/// <summary>
	/// Reads a non-public static field of GoogleIABManager by name through reflection.
	/// </summary>
	static object Field(string name) =>
		typeof(Prime31.GoogleIABManager).GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);

	[Fact]
	public void ExitScreenClosesOnDenyAndASecondCallQuits()
	{
		Tracks();
		// Deny closes the exit screen without quitting; calling SetExitScreen while it is open
		// quits.
		Run("tap SetExitScreen");
		Assert.True(At("Black Panel/Exit Screen").activeInHierarchy);
		Run("tap AcceptDenyExit false");
		Assert.False(At("Black Panel/Exit Screen").activeSelf);
		Assert.False(PlayerLoop.quit);
		Run("tap SetExitScreen", "tap SetExitScreen");
		Assert.True(PlayerLoop.quit);
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		// Records and medals set straight into GameGlobals are saved along with the unlock. After
		// Restart the second track stays selected with 500 coins, and the first track shows 01 :
		// 10.
		Tracks(1500);
		GameGlobals.challengeRecords[0] = 70;
		GameGlobals.challengeMedals[0] = 2;
		Run("tap CloseTutorial", "tap SelectTrack 1", "wait 0.5", "tap UnlockTrack");
		Restart();
		Tracks();
		Assert.Equal("500", TextAt("Coins Panel/Text"));
		Assert.Equal("Track2", Shown);
		Assert.Equal("No record yet", TextAt("Level Stats/Record"));
		Assert.False(At("TutorialScreen").activeSelf);
		Run("tap SelectTrack -1", "wait 0.5");
		Assert.Equal("Personal Time:  01 : 10", TextAt("Level Stats/Record"));
		Assert.Equal(2, GameGlobals.challengeMedals[0]);
	}

	[Fact]
	public void MusicStartsTheMainMenuClipAndFadesItInToTheMusicVolume()
	{
		// The music fades up to a saved volume of 0.5 by the time the tracks screen is checked.
		PlayerPrefs.SetFloat("MusicVolume", 0.5f);
		Tracks();
		var music = Source("Music");
		Assert.Equal("MainMenu", music.clip.name);
		Assert.InRange(music.volume, 0.4f, 0.6f);
	}
}

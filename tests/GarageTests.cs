/*
 * Enters the garage from the track selection and drives it with typed taps, waits and keys. It
 * then reads back widget state, PlayerPrefs and GameGlobals, finding objects by path under UI. The
 * cases cover browsing vehicles, component costs and upgrades, medal counts, queued events,
 * tutorials, options and shop, and leaving to a track.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : Play
{
	/// <summary>
	/// Coins of -1 keep the saved amount; the one-second wait lets the scene change finish.
	/// </summary>
	void Garage(int coins = -1)
	{
		Tracks(coins);
		Run("tap PlayStory", "wait 1");
	}

	string Image(string path) => At(path).GetComponent<Image>().overrideSprite.name;
	string Cost(string component) => TextAt("Vehicle/Components/" + component + "/Coins Bar/Text");
	/// <summary>
	/// A stat bar's length is its width; the stats case expects 40 × level ÷ 5 for the battery and
	/// 40 × level ÷ 3 for the wings.
	/// </summary>
	float Bar(string name) => At("Stats Panel/Front Panel/" + name).GetComponent<RectTransform>().sizeDelta.x;

	[Fact]
	public void BrowsingAnimatesTheSwapShowsLocksHidesArrowsAndSaves()
	{
		Garage();
		Assert.False(At("Left Arrow").activeSelf);
		// At 0.1 s the swap is mid-animation, with the components part scaled and the old vehicle
		// still shown; 1.5 s more completes it.
		Run("tap SelectVehicle 1", "wait 0.1");
		Assert.InRange(At("Vehicle/Components").transform.localScale.x, 0.01f, 0.99f);
		Assert.Equal("GarageVehicle1", Image("Vehicle"));
		Run("wait 1.5");
		Assert.Equal("GarageVehicle2", Image("Vehicle"));
		Assert.Equal(0, At("Vehicle").transform.localPosition.x);
		Assert.Equal(1, At("Vehicle/Components").transform.localScale.x);
		Assert.True(At("Black Panel/Lock").activeInHierarchy);
		Assert.Equal("Complete track 1 To unlock", TextAt("Black Panel/Lock/Text"));
		Assert.Equal(2, PlayerPrefs.GetInt("GarageSelectedVehicle"));
		// The selection is saved 1-based. Seven more taps from the second vehicle would pass the
		// eighth, so it stops there with the right arrow hidden.
		for (int i = 0; i < 7; i++) Run("tap SelectVehicle 1");
		Run("wait 2");
		Assert.Equal("GarageVehicle8", Image("Vehicle"));
		Assert.False(At("Right Arrow").activeSelf);
		Assert.Equal("Get 7 Silver Medals To unlock", TextAt("Black Panel/Lock/Text"));
	}

	[Fact]
	public void StatsShowCostsBarsAndScrollingStrips()
	{
		Garage();
		Assert.Equal("100", Cost("Battery"));
		Assert.Equal("350", Cost("Wings"));
		// At level 1 these give 40 × 1 ÷ 5 = 8 and 40 × 1 ÷ 3 ≈ 13.3.
		Assert.Equal(40 * 1 / 5f, Bar("Battery White Bar"));
		Assert.Equal(40 * 1 / 3f, Bar("Wings White Bar"));
		Assert.Equal(60, Bar("Wings Black Bar"));
		var strip = At("Stats Panel/Stats Panel Distortion Mask/Stats Panel Distortion1").transform;
		float y = strip.localPosition.y;
		Run("wait 1");
		// The strip is expected to move down 30 units per second.
		Assert.Equal(y - 30, strip.localPosition.y, 2);
	}

	[Fact]
	public void UpgradeOpensOnlyWhenAffordableAndAcceptRaisesTheLevelForLaterVisits()
	{
		// 120 coins cover the battery's 100 but not component 2, so only the battery opens the
		// panel.
		Garage(120);
		Run("tap UpgradeComponent 2");
		Assert.False(At("Black Panel").activeSelf);
		Run("tap UpgradeComponent 1");
		Assert.True(At("Black Panel/Components Upgrade Panel").activeInHierarchy);
		Assert.Equal("Battery", TextAt("Black Panel/Components Upgrade Panel/Title"));
		Assert.Equal("GarageBattery", Image("Black Panel/Components Upgrade Panel/Component"));
		Run("tap ComponentsBarAcceptDeny false");
		Assert.False(At("Black Panel").activeSelf);
		Assert.Equal(120, GameGlobals.coins);
		// Accepting takes 100, leaving 20, saves level 2 and refreshes the cost and the bar (40 ×
		// 2 ÷ 5 = 16) at once; after Restart the garage reads the same values back.
		Run("tap UpgradeComponent 1", "tap ComponentsBarAcceptDeny true");
		Assert.False(At("Black Panel").activeSelf);
		Assert.Equal(20, GameGlobals.coins);
		Assert.Equal(2, PlayerPrefs.GetInt("BasicBattery"));
		Assert.Equal("250", Cost("Battery"));
		Assert.Equal(40 * 2 / 5f, Bar("Battery White Bar"));
		Restart();
		Garage();
		Assert.Equal("250", Cost("Battery"));
		Assert.Equal("20", TextAt("Coins Panel/Text"));
	}

	[Fact]
	public void AMaxedComponentShowsMaxedAndDoesNotOpen()
	{
		// Level 3 is the wings' maximum, so the label reads MAXED and tapping opens nothing, even
		// with ample coins.
		PlayerPrefs.SetInt("BasicWings", 3);
		Garage(100000);
		Assert.Equal("MAXED", Cost("Wings"));
		Run("tap UpgradeComponent 6");
		Assert.False(At("Black Panel").activeSelf);
	}

	[Fact]
	public void MedalsCountCumulativelyAndUnlockVehiclesOnEntry()
	{
		// Medals count cumulatively: values 3, 2 and 1 give 1 gold, 2 silver and 3 bronze. On
		// entry, these counts set the third and fourth entries of unlockedVehicle.
		PlayerPrefs.SetInt("ChallengeMedal0", 3);
		PlayerPrefs.SetInt("ChallengeMedal1", 2);
		PlayerPrefs.SetInt("ChallengeMedal2", 1);
		Garage();
		Assert.Equal("1", TextAt("Medals/Gold/Number"));
		Assert.Equal("2", TextAt("Medals/Silver/Number"));
		Assert.Equal("3", TextAt("Medals/Bronze/Number"));
		Assert.Equal(new[] { 1, 0, 1, 1, 0, 0, 0, 0 }, GameGlobals.unlockedVehicle);
	}

	[Fact]
	public void EventsShowOneAtATimeAndThePanelClosesAfterTheLast()
	{
		// Queued events show in the order added, one per close; closing the last hides the panel
		// and empties the pool.
		GameEventsPool.Add(Resources.Load("UI/Garage/GarageVehicle2") as Texture2D, "Bike unlocked!");
		GameEventsPool.Add(Resources.Load("UI/Generic/MedalGold") as Texture2D, "You won a gold medal!");
		Garage();
		Assert.Equal("Bike unlocked!", TextAt("Black Panel/Events Pannel/Text"));
		Assert.Equal("GarageVehicle2", Image("Black Panel/Events Pannel/Image"));
		Run("tap CloseEventPannel");
		Assert.Equal("You won a gold medal!", TextAt("Black Panel/Events Pannel/Text"));
		Assert.True(At("Black Panel").activeSelf);
		Run("tap CloseEventPannel");
		Assert.False(At("Black Panel").activeSelf);
		Assert.False(GameEventsPool.IsEventPending());
	}

	[Fact]
	public void TutorialsShowInTurnOnLaterVisitsAndReset()
	{
		Garage();
		Assert.True(At("TutorialScreen1").activeSelf);
		Assert.False(At("TutorialScreen2").activeSelf);
		// Each close is saved, so the next visit shows the upgrades tutorial and the third shows
		// neither.
		Run("tap CloseBasicTutorial", "tap BackToTracks", "wait 1", "tap PlayStory", "wait 1");
		Assert.False(At("TutorialScreen1").activeSelf);
		Assert.True(At("TutorialScreen2").activeSelf);
		Run("tap CloseUpgradesTutorial", "tap BackToTracks", "wait 1", "tap PlayStory", "wait 1");
		Assert.False(At("TutorialScreen2").activeSelf);
		Run("tap ResetTutorials");
		Assert.Equal(0, PlayerPrefs.GetInt("TutorialGarage") + PlayerPrefs.GetInt("TutorialUpgradeVehicle"));
	}

	[Fact]
	public void OptionsAndShopWorkAsOnTheTracksScreenAndTheLockComesBack()
	{
		Garage();
		// Options hide a locked vehicle's lock until they are closed. With one vehicle unlocked
		// the shop's first pack shows 3500, the video pays 1000 and pack 2 adds nothing.
		Run("tap SelectVehicle 1", "wait 1.5", "tap OpenOptions");
		Assert.False(At("Black Panel/Lock").activeSelf);
		Run("tap Mute Music", "tap CloseOptions");
		Assert.Equal(0, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.True(At("Black Panel/Lock").activeInHierarchy);
		Run("tap OpenPurchases");
		Assert.Equal("3500", TextAt("Black Panel/Purchases/Buy1/Coins"));
		Run("tap BuyCoins 0", "tap BuyCoins 2", "tap ClosePurchases");
		Assert.Equal(1000, GameGlobals.coins);
		Assert.True(At("Black Panel/Lock").activeInHierarchy);
	}

	[Fact]
	public void TheEditorsDebugKeysChangeNothingInPlay()
	{
		Garage();
		// These keys leave coins, costs, vehicles and medals at their new-save values.
		Run("key C", "key M", "key U", "wait 0.1");
		Assert.Equal("0", TextAt("Coins Panel/Text"));
		Assert.Equal("150", Cost("Engine"));
		Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0, 0 }, GameGlobals.unlockedVehicle);
		Assert.Equal(0, GameGlobals.challengeMedals[7]);
	}

	[Fact]
	public void PlayOffersTheVideoAndFadesToTheSelectedTrack()
	{
		Garage();
		Run("tap Play");
		Assert.True(At("Black Panel/PlayVideo").activeInHierarchy);
		Run("tap PlayVideoAcceptDeny true");
		Assert.True(GameGlobals.doubleCoins);
		Assert.Contains("advertisement shown", output.ToString());
		Run("wait 1");
		Assert.Equal("Track1", Scene);
	}

	[Fact]
	public void PlayDoesNothingOnALockedVehicleAndBackReturnsToTracks()
	{
		Garage();
		Run("tap SelectVehicle 1", "wait 1.5", "tap Play");
		Assert.False(At("Black Panel/PlayVideo").activeSelf);
		// Play opens nothing on a locked vehicle; Escape starts the overlay fade, and the tracks
		// screen loads within 0.7 s.
		Run("key Escape", "wait 0.2");
		Assert.True(PlayerLoop.overlay > 0);
		Run("wait 0.5");
		Assert.Equal("UITracks", Scene);
	}
}

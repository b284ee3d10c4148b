/*
 * Enters Track1 through the garage and checks driving, traction, braking, coasting, battery and
 * stall endings, challenge records and medals, coin doubling, pause, coins and trigger zones.
 * Finish ends a race by setting the elapsed time and moving the vehicle far right, so records can
 * be checked without driving. Coins, zones and ground are built in the test and their trigger
 * messages sent by hand, with a BoxCollider2D on the vehicle as the player.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : Play
{
	VehicleMovement2D Vehicle => GameTrack.trackVehicle;
	TrackUI UI => GameObject.FindGameObjectWithTag("UI").GetComponent<TrackUI>();
	float Spin(int wheel) => Vehicle.wheel[wheel].GetComponent<Rigidbody2D>().angularVelocity;
	float X => Vehicle.transform.position.x;

	/// <summary>From the splash through the garage into Track1, past the race tutorial.</summary>
	void Race(string mode = "PlayStory", bool video = false)
	{
		Tracks();
		// The video answer is typed from the bool as True or False; the last wait lets the scene
		// change finish before the race tutorial is closed.
		Run("tap " + mode, "wait 1", "tap Play", "tap PlayVideoAcceptDeny " + video, "wait 1", "tap CloseTutorial");
		Assert.Equal("Track1", Scene);
	}

	[Fact]
	public void AStoryRaceHoldingTheAcceleratorFinishesTrack1AndItsRewardsShowInTheGarage()
	{
		Race();
		Assert.Contains("analytics: Track Start Track Played=1, Used Car=Basic, Mode Played=Story", output.ToString());
		Assert.Equal(0, X);
		// Ninety seconds of full acceleration should reach the finish; the first story finish
		// unlocks the second vehicle and the first track's challenge.
		Run("tap Acceleration", "wait 90");
		Assert.Equal("Track Finished", TextAt("Black Screen/Circumstance"));
		Assert.True(At("Black Screen/Ending Screen").activeInHierarchy);
		Assert.StartsWith("10", TextAt("Black Screen/Ending Screen/Meters"));
		Assert.Equal(new[] { 1, 1 }, new[] { GameGlobals.unlockedVehicle[1], GameGlobals.unlockedTrackChallenge[0] });
		// Coins are set just before accepting, and the garage then shows 40 and the two unlock
		// events in turn.
		Vehicle.coinsCollected = 40;
		Run("tap AcceptEndingScreen", "wait 1");
		Assert.Contains("analytics: Track Finish Track Played=1", output.ToString());
		Assert.Equal("UIGarage", Scene);
		Assert.Equal("40", TextAt("Coins Panel/Text"));
		Assert.Equal("Bike unlocked!", TextAt("Black Panel/Events Pannel/Text"));
		Run("tap CloseEventPannel");
		Assert.StartsWith("Unlocked challenge mode", TextAt("Black Panel/Events Pannel/Text"));
	}

	[Fact]
	public void TheVehicleSpawnsWithItsSavedStatsTheTutorialNearlyStopsTimeAndTheStoryMusicPlays()
	{
		// Battery level 2 gives 122 in total. While the race tutorial is open the vehicle barely
		// moves under acceleration; once it is closed, the vehicle covers more than 0.3 in a
		// second.
		PlayerPrefs.SetInt("BasicBattery", 2);
		Tracks();
		Run("tap PlayStory", "wait 1", "tap Play", "tap PlayVideoAcceptDeny false", "wait 1", "tap Acceleration", "wait 1");
		Assert.Equal(122, Vehicle.totalBattery, 3);
		Assert.True(At("TutorialScreen").activeSelf);
		Assert.True(X < 0.01f);
		Run("tap CloseTutorial", "wait 1");
		Assert.True(X > 0.3f);
		var music = Source("Music");
		Assert.Equal("Story", music.clip.name);
	}

	/// <summary>
	/// Passes when actual is within 10% of expected either way, so an expected 0 allows only
	/// exactly 0.
	/// </summary>
	static void Near(float expected, float actual) => Assert.InRange(actual - expected, -0.1f * System.Math.Abs(expected), 0.1f * System.Math.Abs(expected));

	[Fact]
	public void TractionDrivesTheFrontTheRearOrEveryWheelWithHalfTheDriveEach()
	{
		Race();
		// Traction is set on the live vehicle, and key R resets the stage between runs; a negative
		// spin is the forward drive. After the last reset the test sets no traction, and each
		// wheel should get half the frontal spin.
		Vehicle.traction = VehicleMovement2D.TractionType.Frontal;
		Run("tap Acceleration", "wait 0.5");
		Assert.True(Spin(0) < 0);
		Assert.Equal(0, Spin(1));
		float front = Spin(0);
		Run("key R", "wait 0.1");
		Vehicle.traction = VehicleMovement2D.TractionType.Rear;
		Run("tap Acceleration", "wait 0.5");
		Assert.Equal(0, Spin(0));
		Near(front, Spin(1));
		Run("key R", "wait 0.1", "tap Acceleration", "wait 0.5");
		Near(front / 2, Spin(0));
		Near(front / 2, Spin(1));
	}

	[Fact]
	public void DrivingStopsAtTheMaxSpeedBrakingBeatsTheSpinThenReversesAndReleasingCoasts()
	{
		Race();
		Run("tap Acceleration", "wait 0.5");
		float drive = Spin(0);
		// After 20 s the speed should be near maxSpeed, with batteryLeft near 80. The battery bar
		// is batteryLeft ÷ totalBattery × 300 and the speed bar is speed ÷ maxSpeed × 150.
		Run("wait 19.5");
		Near(Vehicle.maxSpeed, Vehicle.currentSpeedInKmph);
		Assert.InRange(Vehicle.batteryLeft, 79.5f, 80.5f);
		Assert.Equal(Vehicle.batteryLeft / Vehicle.totalBattery * 300, At("Battery/BatteryMask/Bar").GetComponent<RectTransform>().sizeDelta.x);
		Near(Vehicle.currentSpeedInKmph / Vehicle.maxSpeed * 150, At("Battery/SpeedMask/Bar").GetComponent<RectTransform>().sizeDelta.x);
		// Once released, the spin is multiplied by 1 − deceleration ÷ 1000 fifty times in one
		// second, and no battery is used.
		Run("tap ReleaseInputs");
		float spin = Spin(0);
		Run("wait 1");
		Near(spin * System.MathF.Pow(1 - Vehicle.deceleration / 1000, 50), Spin(0));
		Assert.InRange(Vehicle.batteryLeft, 79.5f, 80.5f);
		spin = Spin(0);
		// Half a second of braking changes the spin by about −2 times what half a second of
		// driving gave. Ten seconds later the wheel spins the other way and the body moves left.
		Run("tap Brake", "wait 0.5");
		Near(-2 * drive, Spin(0) - spin);
		Run("wait 10");
		Assert.True(Spin(0) > 0);
		Assert.True(Vehicle.GetComponent<Rigidbody2D>().velocity.x < 0);
	}

	[Fact]
	public void AnEmptyBatteryAndFourStillSecondsEndTheRace()
	{
		Race();
		// 0.5 of battery runs out within 3 s. After the reset the vehicle stands still: 3.9 s does
		// not end the race, but 4.1 s does, with 0 meters, and the coins text fades in over the
		// next 4 s.
		Vehicle.batteryLeft = 0.5f;
		Run("tap Acceleration", "wait 3");
		Assert.Equal("Out Of Battery", TextAt("Black Screen/Circumstance"));
		Run("key R", "wait 3.9");
		Assert.False(Vehicle.isEnded);
		Run("wait 0.2");
		Assert.Equal("Vehicle Stopped", TextAt("Black Screen/Circumstance"));
		Assert.Equal("0MTS", TextAt("Black Screen/Ending Screen/Meters"));
		Run("wait 4");
		Assert.InRange(At("Black Screen/Ending Screen/Coins").GetComponent<Text>().color.a, 0.95f, 1.1f);
	}

	/// <summary>Puts the vehicle past the finish line with that race time, as a frame's finish check sees it.</summary>
	void Finish(float seconds)
	{
		// x 1000 counts as past the finish line; the 0.1 s wait gives a frame to see it.
		UI.elapsedTime = seconds;
		Vehicle.transform.position = new Vector3(1000, 0, 0);
		Run("wait 0.1");
	}

	[Fact]
	public void AChallengeTimeBetterThanTheRecordBecomesTheRecordWithTheMedalOfItsThreshold()
	{
		PlayerPrefs.SetInt("GlobalUnlockedTrackChallenge0", 1);
		Race("PlayChallenge");
		Run("wait 2.1");
		Assert.Equal("00 : 02", TextAt("Time"));
		Assert.Equal("Challenge", Source("Music").clip.name);
		// Each row holds the time, the saved record, the saved medal and the medal image. Records
		// keep whole seconds (119.9 → 119). 120 sets a record with no medal, 125 is slower and
		// changes nothing, 95 is a new record still in bronze, 94.9 reaches silver and 74.9 gold.
		foreach (var (time, record, medal, image) in new[] { (120f, 120, 0, ""), (119.9f, 119, 1, "MedalBronze"), (125f, 119, 1, ""),
			(95f, 95, 1, "MedalBronze"), (94.9f, 94, 2, "MedalSilver"), (74.9f, 74, 3, "MedalGold") })
		{
			Run("key R", "wait 0.1");
			Finish(time);
			Assert.Equal(record, PlayerPrefs.GetInt("ChallengeRecord0"));
			Assert.Equal(medal, PlayerPrefs.GetInt("ChallengeMedal0"));
			Assert.Equal(image != "", At("Black Screen/Medals").activeSelf);
			if (image != "") Assert.Equal(image, At("Black Screen/Medals").GetComponent<Image>().overrideSprite.name);
		}
		// Both bronze records queue a bronze event, though the saved medal does not rise the
		// second time.
		Assert.Equal(new[] { "You won a bronze medal!", "You won a bronze medal!", "You won a silver medal!", "You won a gold medal!" },
			GameEventsPool.TextList.FindAll(t => t.Contains("medal")));
	}

	[Fact]
	public void ChallengeMedalsUnlockVehiclesWithAnEventAndAnalytics()
	{
		// Bronze on tracks 1 to 4, plus this 100 s finish in bronze, unlocks the vehicle saved as
		// GlobalUnlockedVehicle4, reported as car 5, but not the next one.
		for (int track = 1; track < 5; track++) PlayerPrefs.SetInt("ChallengeMedal" + track, 1);
		PlayerPrefs.SetInt("GlobalUnlockedTrackChallenge0", 1);
		Race("PlayChallenge");
		Finish(100);
		Assert.Contains("4x4 unlocked!", GameEventsPool.TextList);
		Assert.DoesNotContain("Eco car unlocked!", GameEventsPool.TextList);
		Assert.Contains("analytics: Unlocked Car Car Number=5", output.ToString());
		Assert.Equal(1, PlayerPrefs.GetInt("GlobalUnlockedVehicle4"));
		Assert.Equal(0, PlayerPrefs.GetInt("GlobalUnlockedVehicle5"));
	}

	[Fact]
	public void TheDoubleCoinsOfferDoublesTheBankedCoinsOnce()
	{
		// With the video accepted, 15 coins show as 30(x2), 30 are banked and the flag clears, so
		// the doubling applies once.
		Race(video: true);
		Finish(30);
		Vehicle.coinsCollected = 15;
		Run("wait 0.1");
		Assert.Equal("30(x2)", TextAt("Black Screen/Ending Screen/Coins"));
		Run("tap AcceptEndingScreen", "wait 1");
		Assert.Equal(30, GameGlobals.coins);
		Assert.False(GameGlobals.doubleCoins);
	}

	[Fact]
	public void TheEndingScreenAdDoublesTheRaceCoins()
	{
		Race();
		Finish(30);
		Vehicle.coinsCollected = 15;
		// The ad doubles the same 15 coins to 30 and hides the x2 button.
		Run("tap LaunchAdd");
		Assert.Contains("advertisement shown", output.ToString());
		Assert.False(At("Black Screen/Ending Screen/x2").activeSelf);
		Run("tap AcceptEndingScreen", "wait 1");
		Assert.Equal(30, PlayerPrefs.GetInt("GlobalCoins"));
		Assert.Equal("UIGarage", Scene);
	}

	[Fact]
	public void PauseNearlyStopsTimeItsOptionsApplyAtOnceAndTheStageResetsOrLeaves()
	{
		Race();
		// Open options hold the vehicle still to 2 decimals. The slid volume and the mute apply
		// when tapped, driving resumes on close, and ResetStage returns the vehicle near x 0.
		Run("tap Acceleration", "wait 1", "tap OpenOptions");
		float x = X;
		Run("wait 1");
		Assert.Equal(x, X, 2);
		Run("slide \"Pause Screen/Options/Music Bar\" 0.3", "tap MusicScroll Music", "tap Mute Sound", "tap CloseOptions", "wait 1");
		Assert.True(X > x + 0.5f);
		Assert.Equal(0.3f, Source("Music").volume, 1);
		Assert.Equal(0, PlayerPrefs.GetFloat("SoundVolume"));
		Run("tap ResetStage", "wait 0.1");
		Assert.True(X < 0.1f);
		Run("tap ToGarage", "wait 1");
		Assert.Equal("UIGarage", Scene);
	}

	[Fact]
	public void ACoinTouchedByThePlayerCountsOnceHidesAndPlaysTheCoinSound()
	{
		Race();
		// The Collectible-tagged parent exists before the coin, and a frame runs before the touch;
		// two trigger messages count its 5 coins once.
		new GameObject("Collectibles") { tag = "Collectible" };
		var coin = new GameObject("Coin");
		coin.AddComponent<Rigidbody2D>();
		coin.AddComponent<CoinCollectible>().coinValue = 5;
		Run("wait 0.1");
		var player = Vehicle.gameObject.AddComponent<BoxCollider2D>();
		coin.SendMessage("OnTriggerEnter2D", player);
		coin.SendMessage("OnTriggerEnter2D", player);
		Assert.Equal(5, Vehicle.coinsCollected);
		Assert.False(coin.activeSelf);
		Assert.Equal("Coin", Source("Sound").clip.name);
	}

	[Fact]
	public void BoosterAndGravityZonesActOnThePlayerInside()
	{
		Race();
		var player = Vehicle.gameObject.AddComponent<BoxCollider2D>();
		var zone = new GameObject("Zone").AddComponent<TriggerZone>();
		zone.gravityDirection = new Vector3(2, 0, 0);
		zone.zoneType = TriggerZone.ZoneType.Gravity;
		// A gravity direction of length 2 yields gravity x 9.81, so only the direction counts. A
		// booster held through 25 s of driving takes the speed more than 5 over maxSpeed, and
		// exiting the zone ends it.
		zone.gameObject.SendMessage("OnTriggerStay2D", player);
		Assert.Equal(9.81f, Physics2D.gravity.x, 3);
		Assert.False(Vehicle.isBoosting);
		zone.zoneType = TriggerZone.ZoneType.Booster;
		zone.gameObject.SendMessage("OnTriggerStay2D", player);
		Run("tap Acceleration", "wait 25");
		Assert.True(Vehicle.currentSpeedInKmph > Vehicle.maxSpeed + 5);
		zone.gameObject.SendMessage("OnTriggerExit2D", player);
		Assert.False(Vehicle.isBoosting);
	}

	[Fact]
	public void AGlideZoneStartsAGlideAtMostOnceASecondThatLevelsSinksAndEndsAtAContactThatRestoresTheMasses()
	{
		// With weight redistribution at level 3, the glide levels the 45° tilt and sinks. A wheel
		// contact does not end it, but the ground does, restoring masses 1.2 and 0.25; re-entry at
		// once is ignored, while 1.1 s after the start a new glide begins.
		PlayerPrefs.SetInt("BasicWeightRedist", 3);
		Race();
		var player = Vehicle.gameObject.AddComponent<BoxCollider2D>();
		var wheel = Vehicle.wheel[0].AddComponent<CircleCollider2D>();
		var ground = new GameObject("Ground").AddComponent<BoxCollider2D>();
		var zone = new GameObject("Zone").AddComponent<TriggerZone>();
		zone.zoneType = TriggerZone.ZoneType.Glide;
		Vehicle.transform.eulerAngles = new Vector3(0, 0, 45);
		Run("wait 0.1");
		zone.gameObject.SendMessage("OnTriggerEnter2D", player);
		Assert.True(Vehicle.isGliding);
		float y = Vehicle.transform.position.y;
		Run("wait 0.5");
		Assert.True(Vehicle.transform.eulerAngles.z < 45);
		Assert.True(Vehicle.transform.position.y < y - 0.1f);
		Vehicle.gameObject.SendMessage("OnTriggerEnter2D", wheel);
		Assert.True(Vehicle.isGliding);
		Vehicle.gameObject.SendMessage("OnTriggerEnter2D", ground);
		Assert.False(Vehicle.isGliding);
		Assert.Equal(1.2f, Vehicle.GetComponent<Rigidbody2D>().mass, 3);
		Assert.Equal(0.25f, Vehicle.wheel[0].GetComponent<Rigidbody2D>().mass);
		zone.gameObject.SendMessage("OnTriggerEnter2D", player);
		Assert.False(Vehicle.isGliding);
		Run("wait 0.6");
		zone.gameObject.SendMessage("OnTriggerEnter2D", player);
		Assert.True(Vehicle.isGliding);
	}
}

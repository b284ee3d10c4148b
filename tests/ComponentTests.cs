/*
 * Loads component assets, or builds one directly, sets their saved levels in PlayerPrefs and calls
 * Init to check the level-based values. It then checks that IncreaseLevel takes coins only when
 * they cover the cost and stops at the maximum level.
 */
using UnityEngine;
using Xunit;

/// <summary>The component formulas and the upgrade checks that the garage and the race rest on.</summary>
public class ComponentTests : Play
{
	[Fact]
	public void FormulasGrowWithTheSavedLevel()
	{
		var battery = Resources.Load<Battery>("Scriptable/Battery/BasicBattery");
		battery.Init("Basic");
		Assert.Equal((1, 100f, 100), (battery.level, battery.capacity, battery.cost));
		PlayerPrefs.SetInt("BasicBattery", 3);
		battery.Init("Basic");
		// Level 3 is two steps above level 1, so the capacity should be 100 + 2 × 20 × 1.2 = 148
		// and the cost 100 + 2 × 100 × 2 = 500.
		Assert.Equal(100 + 2 * 20 * 1.2f, battery.capacity, 3);
		Assert.Equal(100 + 2 * 100 * 2, battery.cost);
		var transmission = Resources.Load<Transmission>("Scriptable/Transmission/BasicTransmission");
		PlayerPrefs.SetInt("BasicTransmission", 5);
		transmission.Init("Basic");
		Assert.Equal(100, transmission.performance);
	}

	[Fact]
	public void WheelsDecelerationStopsAtZero()
	{
		var wheels = new Wheels { initialDeceleration = 5, decelerationArithInc = 10, maxLevel = 4 };
		PlayerPrefs.SetInt("TestWheels", 2);
		wheels.Init("Test");
		Assert.Equal(0, wheels.deceleration);
	}

	[Fact]
	public void IncreaseLevelNeedsCoinsAndStopsAtMaxLevel()
	{
		var wings = Resources.Load<Wings>("Scriptable/Wings/BasicWings");
		wings.Init("Basic");
		// 349 is one coin short of the 350 upgrade, so the level stays 1.
		GameGlobals.coins = 349;
		wings.IncreaseLevel("Basic");
		Assert.Equal(1, wings.level);
		GameGlobals.coins = 100000;
		for (int i = 0; i < 4; i++) wings.IncreaseLevel("Basic");
		Assert.Equal(3, wings.level);
		Assert.Equal(3, PlayerPrefs.GetInt("BasicWings"));
		Assert.Equal(100000 - 350 - 500, GameGlobals.coins);
	}
}

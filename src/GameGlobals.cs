/*
 * Static save-game state and fixed per-track tables. Each array has eight entries, indexed by
 * track number minus one or by vehicle index.
 */
using UnityEngine;

public static class GameGlobals
{
	public static int coins;
	public static bool doubleCoins;
	public static int[] unlockedVehicle = new int[8];
	public static int[] unlockedTrack = new int[8];
	public static int[] unlockedTrackChallenge = new int[8];
	/// <summary>
	/// Records are whole seconds, compared in TrackLogic against the floored race time.
	/// </summary>
	public static int[] challengeRecords = new int[8];
	/// <summary>
	/// Medal codes are 0 none, 1 bronze, 2 silver, 3 gold.
	/// </summary>
	public static int[] challengeMedals = new int[8];
	public static readonly int[] unlockTrackPrices = new int[8]{0, 1000, 2400, 3600, 4800, 7777, 8999, 10000};
	/// <summary>
	/// TrackLogic counts a track as finished once the vehicle's x position passes this value.
	/// </summary>
	public static readonly int[] trackFinishPosition = new int[8]{995, 1590, 1510, 1325, 1520, 1590, 2015, 1425};
	/// <summary>
	/// These medal limits are in seconds. A medal is awarded only when the record is strictly below
	/// the limit.
	/// </summary>
	public static readonly int[] bronzeTimes = new int[8]{120, 185, 180, 210, 130, 150, 165, 275};
	public static readonly int[] silverTimes = new int[8]{95, 165, 160, 185, 145, 125, 145, 245};
	public static readonly int[] goldTimes = new int[8]{75, 135, 140, 165, 125, 110, 125, 225};
	public static int tutorialTracks = 0;
	public static int tutorialGarage = 0;
	public static int tutorialRace = 0;
	public static int tutorialUpgradeVehicle = 0;
}

/*
 * Sends Unity Analytics custom events for track start and finish, car unlocks and purchases, each
 * with a small dictionary of parameters.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class UnityAnalyticsIntegration : MonoBehaviour 
{
	void Start () 
	{
	}

	public void SetStartTrack(string mode, int trackNumber)
	{
		// The car name comes from GameTrack.trackVehicle, which a track scene's Awake must already
		// have set. If it is null, reading displayedName throws.
		var startParameters = new Dictionary<string, object>()
		{
			{ "Track Played", trackNumber },
			{ "Used Car", GameTrack.trackVehicle.displayedName },
			{ "Mode Played", mode }
		};

		Analytics.CustomEvent("Track Start", startParameters);
	}

	public void SetFinishTrack(string mode, int trackNumber)
	{
		// This takes the same parameters as the start event, so a start and a finish can be paired
		// by track, car and mode.
		var finishParameters = new Dictionary<string, object>()
		{
			{ "Track Played", trackNumber },
			{ "Used Car", GameTrack.trackVehicle.displayedName },
			{ "Mode Played", mode }
		};

		Analytics.CustomEvent("Track Finish", finishParameters);
	}

	/// <summary>
	/// num is one-based: TrackLogic passes the unlocked array index plus one.
	/// </summary>
	public void CarUnlocked(int num)
	{
		var unlockParameters = new Dictionary<string, object>()
		{
			{ "Car Number", num }
		};

		Analytics.CustomEvent("Unlocked Car", unlockParameters);
	}

	public void IAPPurchased(string purchase)
	{
		var iapParameters = new Dictionary<string, object>()
		{
			{ "Purchased", purchase }
		};

		Analytics.CustomEvent("InAddPurchases", iapParameters);
	}
}

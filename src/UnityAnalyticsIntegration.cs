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
		var start = "Track Start";
		var startParameters = new Dictionary<string, object>()
		{
			{ "Track Played", trackNumber },
			{ "Used Car", GameTrack.trackVehicle.displayedName },
			{ "Mode Played", mode }
		};

		Analytics.CustomEvent(start, startParameters);
	}

	public void SetFinishTrack(string mode, int trackNumber)
	{
		var finish = "Track Finish";
		var finishParameters = new Dictionary<string, object>()
		{
			{ "Track Played", trackNumber },
			{ "Used Car", GameTrack.trackVehicle.displayedName },
			{ "Mode Played", mode }
		};

		Analytics.CustomEvent(finish, finishParameters);
	}

	public void CarUnlocked(int num)
	{
		var unlock = "Unlocked Car";
		var unlockParameters = new Dictionary<string, object>()
		{
			{ "Car Number", num }
		};

		Analytics.CustomEvent(unlock, unlockParameters);
	}

	public void IAPPurchased(string purchase)
	{
		var iap = "InAddPurchases";
		var iapParameters = new Dictionary<string, object>()
		{
			{ "Purchased", purchase }
		};

		Analytics.CustomEvent(iap, iapParameters);
	}
}

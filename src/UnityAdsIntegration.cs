/*
 * Wraps Unity Ads: reports whether an ad is ready and shows the default ad.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsIntegration : MonoBehaviour 
{
	public bool IsAdReady()
	{
		return Advertisement.IsReady();
	}

	public void LaunchAdvertisement()
	{
		Advertisement.Show();
	}
}

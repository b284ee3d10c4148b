// Stand-ins for the services the game calls: Unity Ads (an ad is always ready here and showing it prints a line),
// Unity Analytics (events are printed) and the Prime31 Google billing plug-in, which answers unpaid: there is no
// store here, so init reports billing as not supported and nothing is ever bought.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool IsReady() => true;
		public static void Show() { Console.WriteLine("advertisement shown"); }
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine("analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
		}
	}
}

namespace Prime31
{
	public class GooglePurchase { }

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;

		internal static void NotSupported(string error) { billingNotSupportedEvent?.Invoke(error); }
	}

	public static class GoogleIAB
	{
		public static void init(string publicKey) { GoogleIABManager.NotSupported("no billing service here"); }
		public static void queryInventory(string[] skus) { Console.WriteLine("billing: query inventory " + string.Join(", ", skus)); }
		public static void purchaseProduct(string sku) { Console.WriteLine("billing: purchase " + sku); }
		public static void consumeProduct(string sku) { Console.WriteLine("billing: consume " + sku); }
	}
}

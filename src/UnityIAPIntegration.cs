/*
 * Sells coin packs through the Prime31 GoogleIAB plugin. Start subscribes to billing events and
 * queries three products. billingSupportedEvent enables LaunchIAP, which stores the coin amount
 * and product in static fields. purchaseSucceededEvent reads them back to consume the product, add
 * the coins and save. OnDisable removes the handlers that Start added.
 */
using UnityEngine;
using Prime31;

public class UnityIAPIntegration : MonoBehaviour 
{
	/// <summary>
	/// These fields are static because purchaseSucceededEvent gets neither the coin amount nor the
	/// pack from its argument.
	/// </summary>
	private static int goldFromPurchase;
	private static bool validBilling;

	private static string purchasedPack = null;

	void Start()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		
		string key = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
		GoogleIAB.init(key);

		string[] skus = new string[] { "coinstype1", "coinstype2", "coinstype3"};
		GoogleIAB.queryInventory(skus);
	}

	public void LaunchIAP(int num, int gold)
	{
		// LaunchIAP does nothing until billingSupportedEvent has fired.
		if(validBilling)
		{
			goldFromPurchase = gold;
			switch(num)
			{
			case 1:
				purchasedPack = "coinstype1";
				break;
			case 2:
				purchasedPack = "coinstype2";
				break;
			case 3:
				purchasedPack = "coinstype3";
				break;
			// Any num other than 1 to 3 leaves purchasedPack as it was, which is null before the
			// first purchase.
			default:
				break;
			}
			GoogleIAB.purchaseProduct(purchasedPack);
		}
	}

	#region events



	void billingSupportedEvent()
	{
		validBilling = true;
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		validBilling = false;
	}

	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// Consuming the product lets the same pack be bought again. The purchase argument is never
		// read; the coin amount comes from goldFromPurchase.
		GoogleIAB.consumeProduct(purchasedPack);
		GameGlobals.coins += goldFromPurchase;
		GameSerializer.SaveGlobals();
	}

	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
	}

	#endregion
}

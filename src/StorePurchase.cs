/*
 * Persistent singleton that starts store purchases and applies successful transactions. A
 * non-consumable product sets the "IsAds" stat to false; a consumable adds its mValue to "Coins"
 * and asks the hub to redraw. The static purchase methods do nothing until an instance has run
 * Awake.
 */
using UnityEngine;

public class StorePurchase : MonoBehaviour
{
	static StorePurchase sInstance;

	void Awake()
	{
		sInstance = this;
		DontDestroyOnLoad( gameObject );
		NoStore.sInstance.HandleTransactionSuccess += OnTransactionSuccess;
	}

	void OnTransactionSuccess( ProductInfo inProductInfo )
	{
		// The non-consumable product is the one that removes the ads.
		if (!inProductInfo.mIsConsumable)
		{
			NoStats.Instance().GetBoolStat( "IsAds" ).SetStat( false, true );
			return;
		}

		NoStatInt coinStat = NoStats.Instance().GetIntStat( "Coins" );
		coinStat.SetStat( coinStat.value + inProductInfo.mValue );

		// The coin total is saved either way; the display is refreshed only when a hub is in the
		// scene.
		Hub hub = FindObjectOfType<Hub>();
		if (hub != null)
		{
			hub.FireUpdateCoins();
		}
	}

	public static void PurchaseCoins( int inId )
	{
		if (sInstance == null)
		{
			return;
		}

		NoStore.sInstance.Purchase( inId );
	}

	/// <summary>
	/// Buys the store's non-consumable product.
	/// </summary>
	public static void PurchaseNoAds()
	{
		if (sInstance == null)
		{
			return;
		}

		// Buys the first non-consumable in the list; if there is none, nothing happens.
		for (int i = 0; i < NoStore.sInstance.mProductInfos.Count; i++)
		{
			if (!NoStore.sInstance.mProductInfos[i].mIsConsumable)
			{
				NoStore.sInstance.Purchase( NoStore.sInstance.mProductInfos[i].mProductId );
				return;
			}
		}
	}
}

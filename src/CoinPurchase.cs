using UnityEngine;

public class CoinPurchase : MonoBehaviour
{
	static CoinPurchase sInstance;

	void Awake()
	{
		// Set before the early-return guard in PurchaseCoins can pass; purchases are ignored until
		// this object has woken.
		sInstance = this;
		DontDestroyOnLoad( gameObject );
		NoStore.sInstance.HandleTransactionSuccess += OnTransactionSuccess;
	}

	void OnTransactionSuccess( ProductInfo inProductInfo )
	{
		NoStatInt coint_stat = NoStats.Instance().GetIntStat( "Coins" );
		// Credits the purchased product's value onto the saved "Coins" stat; the menu redraws only
		// if a Hub exists.
		coint_stat.SetStat( coint_stat.value + inProductInfo.mValue );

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
}

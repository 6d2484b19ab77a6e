/*
 * Keeps the hub's coin display in step with the "Coins" int stat. Awake wires this component to
 * the hub's button, spend, count and update events and to reward-video completion. Start draws the
 * starting total, then after a delay credits coins earned in the last game. Each change writes the
 * stat and then calls OnUpdateCoins, which rebuilds the digit objects held in mCoinNumbers and
 * plays the sparkles and a sound.
 */
using UnityEngine;
using System.Collections;

public class HubCoins : MonoBehaviour
{
	/// <summary>
	/// Digit objects for the shown count, filled through ref by RequestNumbers and replaced on
	/// every redraw; OnUpdateCoins loops over it, so Start must have filled it first.
	/// </summary>
	GameObject[] mCoinNumbers;
	Hub mHub;

	ParticleSystem mCoinPS;
	/// <summary>
	/// Saved once so each sparkle offset starts from this point rather than adding to the last one.
	/// </summary>
	Vector3 mCoinPSPos;

	void Awake()
	{
		mHub = GetComponent<Hub>();

		mCoinPS = transform.FindChild( "Coins/CoinParticles" ).GetComponent<ParticleSystem>();
		mCoinPSPos = mCoinPS.transform.position;

		mHub.HandleHitButtonCoinsFree += OnCoinButtonFree;
		mHub.HandleHitButtonCoins0 += OnCoinButton0;
		mHub.HandleHitButtonCoins1 += OnCoinButton1;
		mHub.HandleHitButtonCoins2 += OnCoinButton2;
		mHub.HandleHitButtonCoins3 += OnCoinButton3;
		mHub.HandleCoinCountRequest += OnCoinCountRequest;
		mHub.HandleSpendCoins += OnSpendCoins;

		mHub.HandleUpdateCoins += OnUpdateCoins;

		// Only subscribes if the ad singleton exists; OnDestroy removes the handler the same way.
		if (NoAdsChartboost.sInstance != null)
		{
			NoAdsChartboost.sInstance.HandleRewardVideoCompleted += OnRewardVideoCompleted;
		}
	}

	IEnumerator Start()
	{
		float width = 0.0f;
		NoStatInt coinStat = NoStats.Instance().GetIntStat( "Coins" );
		Vector3 coinPos = transform.FindChild( "Coins/Amount" ).position;
		mHub.RequestNumbers( HubNumbers.Type.kCoin, coinStat.value.ToString(), coinPos, ref width, ref mCoinNumbers );

		// Waits 3.5 seconds before crediting the last game's coins.
		yield return new WaitForSeconds( 3.5f );

		if (GameResult.sIsPlayed)
		{
			NoStatBool isFirstGamePlayedStat = NoStats.Instance().GetBoolStat( "IsFirstGamePlayed" );
			// A first finished game always pays at least one coin: sCoinsEarned of 0 becomes 1 and
			// is then added below.
			if (isFirstGamePlayedStat.value == false)
			{
				isFirstGamePlayedStat.SetStat( true );
				mHub.FireFirstGamePlayed();

				if (GameResult.sCoinsEarned == 0)
				{
					GameResult.sCoinsEarned = 1;
				}
			}

			if (GameResult.sCoinsEarned > 0)
			{
				coinStat.SetStat( coinStat.value + GameResult.sCoinsEarned );
				// Cleared after crediting so the same earnings are not added again on a later
				// Start.
				GameResult.sCoinsEarned = 0;
				OnUpdateCoins();
			}
		}
	}

	void OnCoinButtonFree()
	{
		NoAdsChartboost.ShowRewardVideo();
	}

	void OnCoinButton0()
	{
		StorePurchase.PurchaseCoins( 0 );
	}

	void OnCoinButton1()
	{
		StorePurchase.PurchaseCoins( 1 );
	}

	void OnCoinButton2()
	{
		StorePurchase.PurchaseCoins( 2 );
	}

	void OnCoinButton3()
	{
		StorePurchase.PurchaseCoins( 3 );
	}

	void OnCoinCountRequest( ref int inT )
	{
		// Answers the hub's request by writing the stored total into the caller's ref variable.
		inT = NoStats.Instance().GetIntStat( "Coins" ).value;
	}

	void OnDestroy()
	{
		if (NoAdsChartboost.sInstance != null)
		{
			NoAdsChartboost.sInstance.HandleRewardVideoCompleted -= OnRewardVideoCompleted;
		}
	}

	void OnRewardVideoCompleted( int inT )
	{
		NoStatInt coinStat = NoStats.Instance().GetIntStat( "Coins" );
		// inT is the reward amount passed by the video event and is added to the saved total.
		coinStat.SetStat( coinStat.value + inT );

		OnUpdateCoins();
	}

	void OnSpendCoins( int inT )
	{
		NoStatInt coinStat = NoStats.Instance().GetIntStat( "Coins" );
		int c = coinStat.value;
		c -= inT;
		// The total never goes below zero: with 5 coins, spending 8 leaves 0.
		if (c < 0)
		{
			c = 0;
		}
		coinStat.SetStat( c );

		OnUpdateCoins();
	}

	void OnUpdateCoins()
	{
		float width = 0.0f;
		NoStatInt coinStat = NoStats.Instance().GetIntStat( "Coins" );
		Vector3 pos = transform.FindChild( "Coins/Amount" ).position;

		// Hides and destroys the previous digits before new ones are requested, so a shorter number
		// leaves no stale digits behind.
		for (int i = 0; i < mCoinNumbers.Length; ++i)
		{
			mCoinNumbers[i].SetActive( false );
			Destroy( mCoinNumbers[i] );
		}

		mHub.RequestNumbers( HubNumbers.Type.kCoin, coinStat.value.ToString(), pos, ref width, ref mCoinNumbers );

		for (int i = 0; i < mCoinNumbers.Length; ++i)
		{
			mCoinNumbers[i].SetActive( true );
		}


		// Sparkles
		mCoinPS.transform.position = mCoinPSPos;
		// Moves the sparkles right by half the width that RequestNumbers reported for the new
		// digits.
		mCoinPS.transform.Translate( width * 0.5f, 0.0f, 0.0f );
		mCoinPS.Play();

		NoSound.sInstance.Play( "CoinsBanked" );
	}
}

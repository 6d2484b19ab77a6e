/*
 * Manages the hub's coin balance and its on-screen digits. It routes coin-pack and no-ads buttons
 * to StorePurchase and the free-coin button to a reward video. It also answers coin-count
 * requests, applies spending clamped at zero, and credits rewarded videos and coins earned in the
 * last game. Every change to the balance ends in OnUpdateCoins. That method rebuilds the digits
 * through Hub.RequestNumbers, then plays the coin particles and sound centred over the new number.
 */
using System.Collections;
using UnityEngine;

public class HubPurchase : MonoBehaviour
{
    GameObject[] mCoinNumbers;
    Hub mHub;
    ParticleSystem mCoinPS;
    Vector3 mCoinPSPos;

    void Awake()
    {
        mHub = GetComponent<Hub>();

        mCoinPS = transform.FindChild( "Coins/CoinParticles" ).
            GetComponent<ParticleSystem>();

        // The original particle position is stored so each update offsets from it, instead of
        // adding to the last offset.
        mCoinPSPos = mCoinPS.transform.position;

        mHub.HandleHitButtonCoinsFree += OnCoinButtonFree;
        mHub.HandleHitButtonCoins0 += OnCoinButton0;
        mHub.HandleHitButtonCoins1 += OnCoinButton1;
        mHub.HandleHitButtonCoins2 += OnCoinButton2;
        mHub.HandleHitButtonCoins3 += OnCoinButton3;
        mHub.HandleCoinCountRequest += OnCoinCountRequest;
        mHub.HandleHitButtonNoAds += OnNoAdsButton;
        mHub.HandleSpendCoins += OnSpendCoins;
        mHub.HandleUpdateCoins += OnUpdateCoins;

        // The reward callback is subscribed only if the ad instance exists during Awake, and
        // OnDestroy removes it again.
        if ( NoAdsChartboost.sInstance != null )
        {
            NoAdsChartboost.sInstance.HandleRewardVideoCompleted +=
                OnRewardVideoCompleted;
        }
    }

    IEnumerator Start()
    {
        float width = 0.0f;
        NoStatInt coinStat = NoStats.Instance().GetIntStat( "Coins" );
        Vector3 coinPos = transform.FindChild( "Coins/Amount" ).position;
        // The first digits are built here. OnUpdateCoins later destroys and replaces this array.
        mHub.RequestNumbers( HubNumbers.Type.kCoin, coinStat.value.ToString(), coinPos,
                             ref width, ref mCoinNumbers );

        // Coins from the last game are credited 3.5 seconds after the hub starts.
        yield return new WaitForSeconds( 3.5f );

        if ( GameResult.sIsPlayed )
        {
            NoStatBool isFirstGamePlayed = NoStats.Instance().GetBoolStat( "IsFirstGamePlayed" );

            // The first finished game always gives at least one coin, even when none were earned.
            if ( !isFirstGamePlayed.value )
            {
                isFirstGamePlayed.SetStat( true, true );
                mHub.FireFirstGamePlayed();

                if ( GameResult.sCoinsEarned == 0 )
                    GameResult.sCoinsEarned = 1;
            }

            if ( GameResult.sCoinsEarned > 0 )
            {
                coinStat.SetStat( coinStat.value + GameResult.sCoinsEarned, true );
                // Clearing the earned count keeps the same coins from being credited again on a
                // later hub visit.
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
        // This writes the caller's variable through Hub.RequestCoinCount.
        inT = NoStats.Instance().GetIntStat( "Coins" ).value;
    }

    void OnDestroy()
    {
        if ( NoAdsChartboost.sInstance != null )
        {
            NoAdsChartboost.sInstance.HandleRewardVideoCompleted -=
                OnRewardVideoCompleted;
        }
    }

    void OnNoAdsButton()
    {
        StorePurchase.PurchaseNoAds();
    }

    void OnRewardVideoCompleted( int inT )
    {
        NoStatInt stat = NoStats.Instance().GetIntStat( "Coins" );
        // inT is the number of coins the completed reward video grants.
        stat.SetStat( stat.value + inT, true );

        OnUpdateCoins();
    }

    void OnSpendCoins( int inT )
    {
        NoStatInt stat = NoStats.Instance().GetIntStat( "Coins" );
        int value = stat.value;

        value -= inT;

        // Overspending clamps to zero. Spending 80 with 50 coins leaves 0.
        if ( value < 0 )
            value = 0;

        stat.SetStat( value, true );
        OnUpdateCoins();
    }

    void OnUpdateCoins()
    {
        float width = 0.0f;
        NoStatInt coinStat = NoStats.Instance().GetIntStat( "Coins" );
        Vector3 coinPos = transform.FindChild( "Coins/Amount" ).position;

        // Old digits are hidden and destroyed before new ones replace the array reference.
        for ( int i = 0; i < mCoinNumbers.Length; ++i )
        {
            mCoinNumbers[i].SetActive( false );
            Destroy( mCoinNumbers[i] );
        }

        mHub.RequestNumbers( HubNumbers.Type.kCoin, coinStat.value.ToString(), coinPos,
                             ref width, ref mCoinNumbers );

        for ( int i = 0; i < mCoinNumbers.Length; ++i )
        {
            mCoinNumbers[i].SetActive( true );
        }

        mCoinPS.transform.position = mCoinPSPos;
        // Half the width moves the particles along their local x to the middle of the number. A
        // width of 0.95 shifts them 0.475 from the stored position.
        mCoinPS.transform.Translate( width * 0.5f, 0.0f, 0.0f );
        mCoinPS.Play();

        NoSound.sInstance.Play( "CoinsBanked" );
    }

}

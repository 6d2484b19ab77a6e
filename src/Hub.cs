/*
 * Acts as a central event hub. Other hub components on the same object subscribe here, and callers
 * reach them through the Fire and Request methods. Each Fire method invokes its event only when it
 * has a handler, so firing with no subscribers does nothing. The Request methods pass ref
 * parameters through the event, so a subscriber writes its answer into the caller's variable. If
 * nobody is subscribed, the variable keeps the value it came in with.
 */
using UnityEngine;

public class Hub : MonoBehaviour
{
    #region Delegates

    public delegate void OnAction();

    public delegate void OnAction<T>(
                T inT );

    /// <summary>
    /// The last two parameters are ref so the handler can return results. RequestNumbers uses them
    /// to hand back a width and the created objects.
    /// </summary>
    public delegate void OnAction<T, U, V, W, X>(
                T inT,
                U inU,
                V inV,
                ref W inW,
                ref X inX );

    /// <summary>
    /// A request carries only its result slot. The caller sets a default and a handler overwrites
    /// it.
    /// </summary>
    public delegate void OnRequest<T>(
                ref T inT );

    #endregion

    #region Events

    public event OnAction HandleFirstGamePlayed;
    public event OnAction HandleHitButtonCoinsFree;
    /// <summary>
    /// HubButtons fires these from buttons whose names are offset by one: Coins0Button fires
    /// HandleHitButtonCoinsFree, Coins1Button fires HandleHitButtonCoins0, and so on up to
    /// Coins4Button firing HandleHitButtonCoins3.
    /// </summary>
    public event OnAction HandleHitButtonCoins0;
    public event OnAction HandleHitButtonCoins1;
    public event OnAction HandleHitButtonCoins2;
    public event OnAction HandleHitButtonCoins3;
    public event OnAction HandleHitButtonNoAds;
    public event OnAction HandleHitButtonUnlock;
    public event OnAction HandleHitButtonPlay;
    public event OnAction HandleShowSwipeTutorial;
    public event OnAction HandleShowUnlockTutorial;
    public event OnAction HandleShowNewVehicle;
    public event OnAction HandleShowRate;
    public event OnAction HandleUpdateCoins;
    /// <summary>
    /// A false value tells listeners to ignore taps, for example while the new-vehicle popup is
    /// showing.
    /// </summary>
    public event OnAction<bool> HandleIsButtonsClickable;
    public event OnAction<int> HandleSpendCoins;
    public event OnAction<HubNumbers.Type,
        string,
        Vector3,
        float,
        GameObject[]> HandleRequestNumbers;
    /// <summary>
    /// HubPurchase answers this with the stored Coins stat.
    /// </summary>
    public event OnRequest<int> HandleCoinCountRequest;

    #endregion

    #region Methods

    public void FireFirstGamePlayed()
    {
        if ( HandleFirstGamePlayed != null )
            HandleFirstGamePlayed();
    }

    public void FireHitButtonCoinsFree()
    {
        if ( HandleHitButtonCoinsFree != null )
            HandleHitButtonCoinsFree();
    }

    public void FireHitButtonCoins0()
    {
        if ( HandleHitButtonCoins0 != null )
            HandleHitButtonCoins0();
    }

    public void FireHitButtonCoins1()
    {
        if ( HandleHitButtonCoins1 != null )
            HandleHitButtonCoins1();
    }

    public void FireHitButtonCoins2()
    {
        if ( HandleHitButtonCoins2 != null )
            HandleHitButtonCoins2();
    }

    public void FireHitButtonCoins3()
    {
        if ( HandleHitButtonCoins3 != null )
            HandleHitButtonCoins3();
    }

    public void FireHitButtonNoAds()
    {
        if ( HandleHitButtonNoAds != null )
            HandleHitButtonNoAds();
    }

    public void FireHitButtonUnlock()
    {
        if ( HandleHitButtonUnlock != null )
            HandleHitButtonUnlock();
    }

    public void FireHitButtonPlay()
    {
        if ( HandleHitButtonPlay != null )
            HandleHitButtonPlay();
    }

    public void FireIsButtonsClickable( bool inIsClickable )
    {
        if ( HandleIsButtonsClickable != null )
            HandleIsButtonsClickable( inIsClickable );
    }

    public void FireShowNewVehicle()
    {
        if ( HandleShowNewVehicle != null )
            HandleShowNewVehicle();
    }

    public void FireShowRate()
    {
        if ( HandleShowRate != null )
            HandleShowRate();
    }

    public void FireShowSwipeTutorial()
    {
        if ( HandleShowSwipeTutorial != null )
            HandleShowSwipeTutorial();
    }

    public void FireShowUnlockTutorial()
    {
        if ( HandleShowUnlockTutorial != null )
            HandleShowUnlockTutorial();
    }

    public void FireSpendCoins( int inAmount )
    {
        if ( HandleSpendCoins != null )
            HandleSpendCoins( inAmount );
    }

    public void FireUpdateCoins()
    {
        if ( HandleUpdateCoins != null )
            HandleUpdateCoins();
    }

    /// <summary>
    /// With several subscribers, each writes to the same variable in turn, so the last handler's
    /// value is the one the caller sees.
    /// </summary>
    public void RequestCoinCount( ref int inCoinCount )
    {
        if ( HandleCoinCountRequest != null )
            HandleCoinCountRequest( ref inCoinCount );
    }

    /// <summary>
    /// inType picks the digit set, inNumber holds the characters to build, and inPos is the left
    /// edge. The total width and the created objects come back through the two ref arguments.
    /// </summary>
    public void RequestNumbers( HubNumbers.Type inType,
                                string inNumber,
                                Vector3 inPos,
                                ref float inWidth,
                                ref GameObject[] inNumbers )
    {
        if ( HandleRequestNumbers != null )
            HandleRequestNumbers( inType, inNumber, inPos, ref inWidth, ref inNumbers );
    }
    #endregion
}

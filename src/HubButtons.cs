/*
 * Handles taps on the hub's 3D buttons. Every click arrives through one NoButtonEvents on the
 * canvas. It is cast from the hub camera against the Hub layer, and the button that was hit plays
 * a bounce driven by mCurve. Only after the bounce ends does the button's name pick the action:
 * Hub Fire calls for coins, unlock and no-ads, or local handling for leaderboard, play, more
 * games, share, music and restoring purchases. Clicks are ignored while Hub reports buttons as not
 * clickable. The music toggle is saved in the IsMusic stat and also mutes or unmutes sound effects
 * through a mixer.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class HubButtons : MonoBehaviour
{
    /// <summary>
    /// The time of the curve's last key sets how long the bounce lasts. Curve values are added to
    /// 1, so a value of 0.2 scales the button to 120%.
    /// </summary>
    public AnimationCurve mCurve;
    public GameObject mMusicOn;
    public GameObject mMusicOff;
    bool mIsClickable;
    /// <summary>
    /// Holds the buttons that are mid-bounce, so a repeat tap on one is rejected until its action
    /// has run.
    /// </summary>
    List<Transform> mAnimatedButtons = new List<Transform>();
    Camera mCamera;
    Hub mHub;
    int mHubLayer;

    void Awake()
    {
        mIsClickable = true;
        mHub = GetComponent<Hub>();
        // GetMask returns a bit mask, which the raycast uses to ignore every other layer.
        mHubLayer = LayerMask.GetMask( "Hub" );
        mCamera = transform.FindChild( "Camera/Root/Camera" ).
            GetComponent<Camera>();

        NoButtonEvents buttons = transform.FindChild( "Canvas/Button" ).
            GetComponent<NoButtonEvents>();

        buttons.HandlePointerClick += OnClick;
        mHub.HandleIsButtonsClickable += OnIsButtonsClickable;
    }

    void Start()
    {
        // Start applies the saved music state without flipping it.
        SetMusic( false );
    }

    IEnumerator AnimateButton( Transform inTrans )
    {
        NoSound.sInstance.Play( "Button" );
        mAnimatedButtons.Add( inTrans );

        Vector3 scale = inTrans.localScale;
        Vector3 startScale = inTrans.localScale;
        float time = 0.0f;

        while ( time < mCurve.keys[ mCurve.length - 1 ].time )
        {
            time += Time.deltaTime;
            scale = startScale * ( 1.0f + mCurve.Evaluate( time ) );
            inTrans.localScale = scale;

            yield return null;
        }

        // The scale is reset exactly to its start, because the curve's value on the last frame may
        // not be zero.
        inTrans.localScale = startScale;
        mAnimatedButtons.Remove( inTrans );

        // Matching is by the GameObject's name, so renaming a button in the scene silently drops
        // its action.
        switch ( inTrans.name )
        {
            case "Coins0Button":
                mHub.FireHitButtonCoinsFree();
                break;
            case "Coins1Button":
                mHub.FireHitButtonCoins0();
                break;
            case "Coins2Button":
                mHub.FireHitButtonCoins1();
                break;
            case "Coins3Button":
                mHub.FireHitButtonCoins2();
                break;
            case "Coins4Button":
                mHub.FireHitButtonCoins3();
                break;
            case "UnlockButton":
                mHub.FireHitButtonUnlock();
                break;
            case "Leaderboard":
                Leaderboard();
                break;
            case "Play":
                Music.Stop();
                // The flag is set before the scene load so it is already in place when the Loader
                // scene starts.
                Loader.sIsGame = true;
                NoUtil.LoadScene( "Loader" );
                break;
            case "More":
                MoreGames();
                break;
            case "Share":
                Share();
                break;
            case "Music":
                SetMusic( true );
                break;
            case "NoAdsButton":
                mHub.FireHitButtonNoAds();
                break;
            case "RestoreButton":
                if ( NoStore.sInstance != null )
                    NoStore.sInstance.RestorePurchases();
                break;
        }
    }

    void Leaderboard()
    {
        string id = string.Empty;
 
        // Only iPhone and Android players get a leaderboard id. The leaderboard opens only if
        // NoGameCenter.sInstance exists.
        if ( Application.platform == RuntimePlatform.IPhonePlayer )
            id = "world.highscore";
        else if ( Application.platform == RuntimePlatform.Android )
            id = "YOUR_ANDROID_LEADERBOARD_ID";

        if ( NoGameCenter.sInstance != null )
            NoGameCenter.sInstance.OpenLeaderboard( id, LeaderboardTimeScope.AllTime );
    }

    void MoreGames()
    {
        Application.OpenURL( "market://search?q=pub:Prisavio" );
    }

    void OnClick( PointerEventData inT )
    {
        if ( !mIsClickable )
            return;

        Vector3 pos = mCamera.ScreenToWorldPoint( inT.position );
        RaycastHit hit;

        // Only colliders on the Hub layer within 100 units count; a tap elsewhere, or on a button
        // still bouncing, does nothing, so the bounce keeps its start scale and acts once.
        if ( Physics.Raycast( pos,
                              mCamera.transform.forward,
                              out hit,
                              100.0f,
                              mHubLayer ) && !mAnimatedButtons.Contains( hit.transform ) )
        {
            StartCoroutine( AnimateButton( hit.transform ) );
        }
    }

    void OnIsButtonsClickable( bool inIsClickable )
    {
        // Set through the Hub event, which lets other components block taps while they show
        // something.
        mIsClickable = inIsClickable;
    }

    /// <summary>
    /// With inIsToggle false, this only shows the indicator and applies the audio for the stored
    /// state. With true, it flips the state, saves it and starts or stops music. Both indicators
    /// are hidden first, so exactly one ends up active.
    /// </summary>
    void SetMusic( bool inIsToggle )

    {
        NoStatBool music = NoStats.Instance().GetBoolStat( "IsMusic" );

        // The mixer is loaded from Resources on every call. A volume of -80 dB silences sound
        // effects and 0 dB restores them, so turning music off also mutes effects.
        AudioMixer mixer = Resources.Load( "Sound/Sfx" ) as AudioMixer;
        mMusicOff.SetActive( false );
        mMusicOn.SetActive( false );

        if ( inIsToggle )
        {
            if ( music.value )
            {
                music.SetStat( false );
                mMusicOff.SetActive( true );
                Music.Stop();

                mixer.SetFloat( "SfxVolume", -80.0F );
            }
            else
            {
                music.SetStat( true );
                mMusicOn.SetActive( true );
                Music.PlayRandom();

                mixer.SetFloat( "SfxVolume", 0.0f );
            }
        }
        else
        {
            if ( music.value )
            {
                mMusicOn.SetActive( true );
                Music.PlayRandom();

                mixer.SetFloat( "SfxVolume", 0.0f );
            }
            else
            {
                mMusicOff.SetActive( true );
                mixer.SetFloat( "SfxVolume", -80.0F );
            }
        }
    }

    void Share()
    {
        // The share text embeds the current HighScore stat. Nothing is shared unless
        // NoShare.sInstance exists.
        string shareString = "My high in #cubedrallyworld is " +
            NoStats.Instance().GetIntStat( "HighScore" ).value.ToString() + "! Can you beat that!?!";

        string appUrl = "www.prisavio.com";
        string caption = "Cubed Rally World!!!";
        string appId = "com.prisavio.world";

        appUrl = "https://play.google.com/store/apps/details?id=" + appId;

        if ( NoShare.sInstance != null )
            NoShare.sInstance.Share( shareString, appUrl, caption, true );
    }
}   

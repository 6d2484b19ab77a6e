/*
 * Shows a new-vehicle popup when Hub fires HandleShowNewVehicle. Hub buttons are disabled, the
 * panel scales in over 0.2 s, and 3 seconds after the show starts it scales out over 0.2 s. After
 * that the popup object is hidden and the buttons are enabled again.
 */
using UnityEngine;

public class HubNewVehicle : MonoBehaviour
{
    public const int kNewVehicleId = 1;
    GameObject mGameObject;
    
    void Awake()
    {
        mGameObject = transform.FindChild( "NewVehicle" ).gameObject;
        // The popup stays hidden until the event arrives.
        mGameObject.SetActive( false );
        GetComponent<Hub>().HandleShowNewVehicle += OnShowNewVehicle;
    }

    System.Collections.IEnumerator AnimateIn( Transform inTransform )
    {
        inTransform.gameObject.SetActive( true );

        float t = 0.0f;
        float time = 0.0f;
        float totalTime = 0.2f;
        Vector3 scale = inTransform.localScale;

        while ( t < 1.0f )
        {
            time += Time.deltaTime;
            t = time / totalTime;
            // Clamping makes the last frame land exactly on t = 1, so the loop ends with the panel
            // at its full stored scale.
            t = Mathf.Clamp( t, 0.0f, 1.0f );

            inTransform.localScale = scale * NoMathFx.Berp( 0.0f, 1.0f, t );

            yield return null;
        }

        NoSound.sInstance.Play( "CoinsBanked" );
    }

    System.Collections.IEnumerator AnimateOut( Transform inTransform )
    {
        float t = 0.0f;
        float time = 0.0f;
        float totalTime = 0.2f;
        Vector3 scale = inTransform.localScale;

        while ( t < 1.0f )
        {
            time += Time.deltaTime;
            t = time / totalTime;
            t = Mathf.Clamp( t, 0.0f, 1.0f );

            inTransform.localScale = scale * NoMathFx.Sinerp( 1.0f, 0.0f, t );

            yield return null;
        }

        mGameObject.SetActive( false );
        // AnimateIn takes the current scale as its target. Restoring the original here keeps the
        // next show from scaling toward zero.
        inTransform.localScale = scale;

        GetComponent<Hub>().FireIsButtonsClickable( true );
    }

    System.Collections.IEnumerator Delay()
    {
        yield return new WaitForSeconds( 3.0f );

        // The 3 seconds count from when the show starts, so the popup holds for about 2.8 s after
        // its 0.2 s scale-in.
        StartCoroutine( AnimateOut(
            mGameObject.transform.FindChild( "Canvas/Panel" ) ) );
    }

    void OnShowNewVehicle()
    {
        GetComponent<Hub>().FireIsButtonsClickable( false );
        mGameObject.SetActive( true );
        StartCoroutine( AnimateIn(
            mGameObject.transform.FindChild( "Canvas/Panel" ) ) );

        StartCoroutine( Delay() );
    }
}

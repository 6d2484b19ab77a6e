/*
 * Plays a loading screen. Each letter slides in from 20 units to the right, starting two frames
 * after the previous one. After NoUtil.Cleanup and a 1.5 second wait, the "Game" scene loads if
 * sIsGame is set and the "Hub" scene loads otherwise.
 */
using System.Collections;
using UnityEngine;

public class Loader : MonoBehaviour
{
  /// <summary>
  /// Chooses the destination scene. Being static, it keeps its value across scene loads.
  /// </summary>
  public static bool sIsGame;
  public Transform[] mLetterTransforms;

  IEnumerator Start() 
  {
    for ( int i = 0; i < mLetterTransforms.Length; ++i )
    {
      StartCoroutine( AnimateLetter( mLetterTransforms[i], i ) );
    }

    NoUtil.Cleanup();
    // The letter coroutines keep animating during this wait.
    yield return new WaitForSeconds( 1.5f );
    if ( sIsGame == true )
    {
      NoUtil.LoadScene( "Game" );
    }
    else
    {
      NoUtil.LoadScene( "Hub" );
    }
  }

  IEnumerator AnimateLetter( Transform inTransform, int inCount )
  {
    float t       = 0.0f;
    float time    = 0.0f;
    float animTime = 0.0f;
    Vector3 goalPos   = inTransform.position;
    Vector3 startPos  = inTransform.position;
    startPos.x       += 20;
    animTime          =  0.5f;
    inTransform.position   = startPos;

    // Letter i waits 2*i frames, so the fourth letter (index 3) starts six frames after the first.
    for ( int i = 0; i < inCount * 2; ++i )
    {
      yield return null;
    }

    while ( time < animTime )
    {
      time                  += Time.deltaTime;
      t                      = Mathf.Clamp( time / animTime, 0.0f, 1.0f );
      // Each letter moves from its offset start to its placed position, eased by Sinerp, over half
      // a second.
      inTransform.position   = Vector3.Lerp( startPos, goalPos, NoMathFx.Sinerp( 0.0f, 1.0f, t ) );
      yield return null;
    }

    // The letter snaps to the exact goal position however the eased last step landed.
    inTransform.position = goalPos;
  }
}

/*
 * Fades the left and right tutorial images from opaque to clear over five seconds, then hides the
 * tutorial panel. Along the way, after 1.5 seconds, it tells the game to start its countdown once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HudTutorial : MonoBehaviour
{
  IEnumerator Start() 
  {
    bool isCountdownStarted = false;
    Color c                 = new Color( 1, 1, 1, 1 );
    float t                 = 0.0f;
    float time              = 0.0f;
    float totalTime         = 5.0f;
    GameObject tutGO        = transform.FindChild( "Canvas/Tutorial" ).gameObject;
    Image lImage            = tutGO.transform.FindChild( "Left" ).GetComponent<Image>();
    Image rImage            = tutGO.transform.FindChild( "Right" ).GetComponent<Image>();

    while ( time < totalTime )
    {
      time  += Time.deltaTime;
      // For example, at 2.5 s t is 0.5 and both images are at half alpha.
      t      = Mathf.Clamp( time / totalTime, 0.0f, 1.0f );
      c.a    = 1.0f - t;
      lImage.color = c;
      rImage.color = c;

      // The flag makes FireStartCountdown fire on only the first frame past 1.5 s, not on every
      // frame after it.
      if ( time > 1.5f && isCountdownStarted == false )
      {
        isCountdownStarted = true;
        Game.sInstance.FireStartCountdown();
      }
      yield return null;
    }

    tutGO.SetActive( false );
  }
}

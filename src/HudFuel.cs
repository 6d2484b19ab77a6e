/*
 * Polls the Player's fuel ten times a second and sets the width of the Canvas/Fuel bar to match,
 * for as long as this component stays enabled.
 */
using System.Collections;
using UnityEngine;

public class HudFuel : MonoBehaviour
{
  void Awake()
  {
    StartCoroutine( UpdateFuel() );
  }
  IEnumerator UpdateFuel() 
  {
    float fuel             = 1.0f;
    Player p               = FindObjectOfType<Player>();
    RectTransform rt       = transform.FindChild( "Canvas/Fuel" ).GetComponent<RectTransform>();
    WaitForSeconds wait    = new WaitForSeconds( 0.1f );

    // The coroutine ends once the component is disabled.
    while ( enabled )
    {
      p.RequestFuel( ref fuel );
      // A fuel value of 0.5 gives a bar 568 units wide.
      rt.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, fuel * 1136 );
      yield return wait;
    }
  }
}

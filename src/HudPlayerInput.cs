/*
 * Turns presses on Canvas/TapButton into steering. A press left of the screen's middle fires Hud's
 * left input and any other press fires right, with a "Turn" sound each time.
 */
using UnityEngine;

public class HudPlayerInput : MonoBehaviour
{
  private float   mCenterX;
  private Hud     mHud;

  void Awake()
  {
    // The centre is measured once, here in Awake.
    mCenterX = Screen.width * 0.5f;
    mHud     = GetComponent<Hud>();

    NoButtonEvents nbe = transform.FindChild( "Canvas/TapButton" ).GetComponent<NoButtonEvents>();
    nbe.HandlePointerDown += OnPointClickDown;
  }
  
  void OnPointClickDown( UnityEngine.EventSystems.PointerEventData inT )
  {
    NoSound.sInstance.Play( "Turn" );

    // A press exactly on the centre counts as right.
    if ( inT.position.x < mCenterX )
    {
      mHud.FireInputLeft();
    }
    else
    {
      mHud.FireInputRight();
    }
  }
}

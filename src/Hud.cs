/*
 * Relays HUD input to listeners: other components call the Fire methods, and each one raises its
 * matching parameterless event only when at least one handler is subscribed, so firing with no
 * listeners does nothing.
 */
using UnityEngine;

public class Hud : MonoBehaviour
{
  public delegate void OnAction();
  public delegate void OnAction<T>( T inT );

  public event OnAction HandleInputLeft;
  public event OnAction HandleInputRight;
  public event OnAction HandleShowHeart;
  public event OnAction HandleTap;

  public void FireInputLeft()
  {
    if ( HandleInputLeft != null )
    {
      HandleInputLeft();
    }
  }
  public void FireInputRight()
  {
    if ( HandleInputRight != null )
    {
      HandleInputRight();
    }
  }
  public void FireShowHeart()
  {
    if ( HandleShowHeart != null )
    {
      HandleShowHeart();
    }
  }
  public void FireTap()
  {
    if ( HandleTap != null )
    {
      HandleTap();
    }
  }
}

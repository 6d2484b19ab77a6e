/*
 * Marks a spot where an item may be placed, with a kind, optional transforms and a probability
 * from 0.01 to 1. Its children are deactivated on Awake, and GetName falls back to the object's
 * name when there is no override.
 */
using UnityEngine;

public class ItemLocator : MonoBehaviour
{
  public enum Type
  {
    kDefault,
    kVehicle,
    kDrift
  }

  public Type         mType;
  public Transform[]  mRandomTransforms;
  [Range( 0.01f, 1.0f )]
  public float        mProbability  = 1.0f;
  public string       mNameOverride = string.Empty;

  public string GetName()
  {
    // An override left empty means the GameObject's own name is used.
    if ( mNameOverride == string.Empty )
    {
      return name;
    }
    return mNameOverride;
  }

  void Awake()
  {
    for ( int i = 0; i < transform.childCount; ++i )
    {
      transform.GetChild( i ).gameObject.SetActive( false );
    }
  }
}

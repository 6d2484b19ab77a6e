/*
 * Sets up a placed level item from inspector settings. Randomize varies its look: it turns the
 * "Vis" child, shuffles the given transforms among their own positions and picks a random
 * material. Hit can deactivate the item, and Update spins the listed transforms. The mIsVehicle
 * flags and mCoins are only data here.
 */
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
  public bool       mIsDeactivateOnHit;
  public bool       mIsRandomRotate;
  public bool       mIsRandomRotateNon90;
  public bool       mIsVehicleDeath;
  public bool       mIsVehicleDrift;
  public bool       mIsVehicleFinish;
  public bool       mIsVehicleFuel;
  public bool       mIsVehicleLaneOff;
  public bool       mIsVehicleLaneOn;
  public bool       mIsVehicleSpin;
  public bool       mIsVehicleTime;
  public int        mCoins;
  public float      mSpinSpeed;
  public Transform[] mSpinTransforms;
  public Transform[] mShuffleTransforms;
  public Material[] mRandomMaterials;
  public MeshRenderer mRandomMaterialRenderer;
  private List<Vector3> mShufflePositions = null;

  void Awake()
  {
    // The scratch list exists only when there is something to shuffle, and Randomize checks the
    // same length before it uses the list.
    if ( mShuffleTransforms.Length > 0 )
    {
      mShufflePositions = new List<Vector3>();
    }

    // With zero spin speed, Update is turned off because it would only rotate by zero each frame.
    if ( mSpinSpeed == 0 )
    {
      enabled = false;
    }
  }

  public void Hit()
  {
    if ( mIsDeactivateOnHit )
    {
      gameObject.SetActive( false );
    }
  }

  public void Randomize() 
  {
    if ( mIsRandomRotate )
    {
      Transform t = transform.FindChild( "Vis" );
      // The integer Range excludes its maximum, so the choice is 0 to 2. It always adds a quarter,
      // half or three-quarter turn to the child's current rotation.
      switch ( Random.Range( 0, 3 ) )
      {
        case 0: t.Rotate( 0.0f, 90.0f, 0.0f ); break;
        case 1: t.Rotate( 0.0f, 180.0f, 0.0f ); break;
        case 2: t.Rotate( 0.0f, 270.0f, 0.0f ); break;
      }
    }

    if ( mIsRandomRotateNon90 )
    {
      Transform t = transform.FindChild( "Vis" );
      // This adds a whole-degree turn from 0 to 359 on top of the current rotation.
      t.Rotate( 0.0f, Random.Range( 0, 360 ), 0.0f );
    }

    int index;

    if ( mShuffleTransforms.Length > 0 )
    {
      // The current positions are copied first, so each transform receives one of the original
      // spots.
      mShufflePositions.Clear();
      for ( int i = 0; i < mShuffleTransforms.Length; ++i )
      {
        mShufflePositions.Add( mShuffleTransforms[i].position );
      }

      for ( int i = 0; i < mShuffleTransforms.Length; ++i )
      {
        // Each pick removes its position, which makes the result a random permutation. With three
        // transforms the first draws from three spots, the next from two, and the last takes the
        // one left.
        index = Random.Range( 0, mShufflePositions.Count );
        mShuffleTransforms[i].position = mShufflePositions[index];
        mShufflePositions.RemoveAt( index );
      }
    }

    if ( mRandomMaterials.Length > 0 )
    {
      // The integer Range excludes Length, so the index is always valid.
      index = Random.Range( 0, mRandomMaterials.Length );
      mRandomMaterialRenderer.material = mRandomMaterials[index];
    }
  }

  public void Update()
  {
    for ( int i = 0; i < mSpinTransforms.Length; ++i )
    {
      mSpinTransforms[i].Rotate( 0.0f, mSpinSpeed * Time.deltaTime, 0.0f, Space.Self );
    }
  }
}

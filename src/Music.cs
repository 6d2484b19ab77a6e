/*
 * Holds a set of music tracks, one AudioSource per child object, that persists across scenes and
 * is reached through static methods. PlayRandom plays tracks in shuffled order without repeats: it
 * draws from a pool of remaining indexes and refills the pool once it is empty. Stop halts every
 * source. Both methods do nothing if no Music object has woken.
 */
using UnityEngine;
using System.Collections.Generic;

public class Music : MonoBehaviour
{
  private static     Music                        sInstance;
  private            int                          mMusicCount;
  private            List<int>                    mMusicIndexes;
  private            List<AudioSource>            mAudioSources;
    
  void Awake()
  {
    // The most recent Awake becomes the shared instance, and DontDestroyOnLoad keeps it across
    // scene changes.
    sInstance                             = this;
    DontDestroyOnLoad( gameObject );
    mMusicIndexes                         = new List<int>();
    mAudioSources                         = new List<AudioSource>();
    AudioSource audioSource;

    for ( int i = 0; i < transform.childCount; ++i )
    {
      audioSource = transform.GetChild( i ).GetComponent<AudioSource>();
      mAudioSources.Add( audioSource );
      mMusicCount++;
    }

  }

  public static void PlayRandom()
  {
    if ( sInstance == null )
    {
      return;
    }

    // For example, with three tracks the pool goes from [0,1,2] to two, then one, then empty, and
    // the next call refills it.
    if ( sInstance.mMusicIndexes.Count == 0 )
    {
      for ( int i = 0; i < sInstance.mAudioSources.Count; ++i )
      {
        sInstance.mMusicIndexes.Add( i );
      }
    }

    int index = UnityEngine.Random.Range( 0, sInstance.mMusicIndexes.Count );
    // Tracks already playing are not stopped here.
    sInstance.mAudioSources[sInstance.mMusicIndexes[index]].Play();
    // Removal is by value, and each index is in the pool once, so exactly the chosen entry goes.
    sInstance.mMusicIndexes.Remove( sInstance.mMusicIndexes[index] );
  }

  public static void Stop()
  {
    if ( sInstance == null )
    {
      return;
    }
    for ( int i = 0; i < sInstance.mAudioSources.Count; ++i )
    {
      sInstance.mAudioSources[i].Stop();
    }
  }
}

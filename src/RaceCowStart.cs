/*
 * Acts as a scene-wide singleton race trigger. When a collider whose root has a Player enters, it
 * asks that player for its speed and broadcasts the speed through HandleStart. It also deals out
 * stop distances from a fixed set of five values, removing each drawn value so that no two callers
 * receive the same one.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceCowStart : MonoBehaviour 
{
  public delegate void OnRequest<T>(ref T inT);
  public delegate void OnAction<T>(T inT);

  public static RaceCowStart sInstance;

  List<float> mStopDistances;

  public event OnAction<float> HandleStart;

  void Awake()
  {
    // Set in Awake so that cows reading sInstance in their Start find it.
    sInstance = this;
    mStopDistances = new List<float>();
    mStopDistances.Add(5.0f);
    mStopDistances.Add(10.0f);
    mStopDistances.Add(15.0f);
    mStopDistances.Add(20.0f);
    mStopDistances.Add(25.0f);
  }

  public void FireStart(float inSpeed)
  {
    if (HandleStart != null)
    {
      HandleStart(inSpeed);
    }
  }

  void OnDestroy()
  {
    sInstance = null;
  }

  public float RequestStopDistance()
  {
    int index = Random.Range(0, mStopDistances.Count);
    float distance = mStopDistances[index];
    mStopDistances.RemoveAt(index);
    return distance;
  }

  void OnTriggerEnter(Collider inCol)
  {
    // Checking the root lets any child collider of the player start the race.
    Player player = inCol.transform.root.GetComponent<Player>();
    if (player != null)
    {
      float curSpeed = 0.0f;
      player.RequestSpeed(ref curSpeed);
      FireStart(curSpeed);
    }
  }
}

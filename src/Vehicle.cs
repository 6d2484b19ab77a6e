/*
 * Holds a vehicle prefab's section type, price and type, and exposes three events that other
 * components raise through the Fire methods. They signal a bounce with three floats, a death with
 * a velocity, and a transform update that carries a drift direction. Each Fire method does nothing
 * when no handler is subscribed.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour 
{
  public delegate void OnAction<T>(T inT);
  public delegate void OnAction<T, U>(T inT, U inU);
  public delegate void OnAction<T, U, V>(T inT, U inU, V inV);

  public event OnAction<float, float, float> HandleBounce;
  public event OnAction<Vector3> HandleDeath;
  public event OnAction<Vector3, Quaternion, Section.Dir> HandleUpdateTransform;
  /// <summary>
  /// TrackBuilder uses this value to choose the pool that sections are built from while this
  /// vehicle is current.
  /// </summary>
  public Vehicles.Section mSection;
  public Vehicles.Price mPrice = Vehicles.Price.k100;
  public Vehicles.Type mType;

  public void FireBounce(float inX, float inY, float inZ)
  {
    if (HandleBounce != null)
    {
      HandleBounce(inX, inY, inZ);
    }
  }

  public void FireDeath(Vector3 inVel)
  {
    if (HandleDeath != null)
    {
      HandleDeath(inVel);
    }
  }

  public void FireUpdateTransform(Vector3 inPos, Quaternion inRot, Section.Dir inDriftDir)
  {
    if (HandleUpdateTransform != null)
    {
      HandleUpdateTransform(inPos, inRot, inDriftDir);
    }
  }
}

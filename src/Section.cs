/*
 * Serves as the hub of a track section. Other components on the section subscribe to its events,
 * and callers use the Fire and Request methods to reach them without direct references. Each
 * Request method passes a ref slot that subscribers fill in; with no subscriber, the slot keeps
 * the caller's value.
 */
using UnityEngine;

public class Section : MonoBehaviour
{
  public enum Dir
  {
    kNeutral,
    kLeft,
    kRight
  };

  public delegate void OnRequest<T>(ref T inT);
  public delegate void OnAction();

  /// <summary>
  /// The way this section turns. TrackBuilder sorts prefabs into neutral, left and right lists by
  /// this value and uses it to alternate turns.
  /// </summary>
  public Dir mDir;

  public event OnAction HandleActivate;
  public event OnAction HandleDeactivate;
  public event OnAction HandleSpawnDrift;
  public event OnRequest<GameObject> HandleVehicleGameObjectRequest;
  public event OnRequest<NoLine> HandleCameraLineRequest;
  public event OnRequest<NoLine[]> HandleLaneLinesRequest;

  public void FireActivate()
  {
    if (HandleActivate != null)
    {
      HandleActivate();
    }
  }

  public void FireDeactivate()
  {
    if (HandleDeactivate != null)
    {
      HandleDeactivate();
    }
  }

  public void FireSpawnDrift()
  {
    if (HandleSpawnDrift != null)
    {
      HandleSpawnDrift();
    }
  }

  public void RequestCameraLine(ref NoLine inLine)
  {
    if (HandleCameraLineRequest != null)
    {
      HandleCameraLineRequest(ref inLine);
    }
  }

  public void RequestLaneLines(ref NoLine[] inLines)
  {
    if (HandleLaneLinesRequest != null)
    {
      HandleLaneLinesRequest(ref inLines);
    }
  }

  /// <summary>
  /// Filled by SectionItems with the vehicle spawned for this section, if any.
  /// </summary>
  public void RequestVehicleGameObject(ref GameObject inGameObject)
  {
    if (HandleVehicleGameObjectRequest != null)
    {
      HandleVehicleGameObjectRequest(ref inGameObject);
    }
  }
}

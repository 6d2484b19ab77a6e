/*
 * Relays track messages between the builder and other components: it announces the start section
 * and carries ref-based queries for the next section or a section change. When no handler is
 * subscribed, each request leaves its ref argument untouched.
 */
using UnityEngine;

public class Track : MonoBehaviour 
{
  public delegate void OnRequest<T, U>(ref T inT, U inU);
  public delegate void OnAction<T>(T inT);

  public event OnAction<Section> HandleStartSectionBuilt;
  /// <summary>
  /// TrackBuilder's handler for this request goes further than the next-section lookup: it also
  /// retires passed sections and builds more track.
  /// </summary>
  public event OnRequest<Section, Section> HandleSectionChangeRequest;
  public event OnRequest<Section, Section> HandleNextSectionRequest;

  public void FireStartSectionBuilt(Section inStartSection)
  {
    if (HandleStartSectionBuilt != null)
    {
      HandleStartSectionBuilt(inStartSection);
    }
  }

  public void RequestNextSection(ref Section inNextSection, Section inCurrentSection)
  {
    if (HandleNextSectionRequest != null)
    {
      HandleNextSectionRequest(ref inNextSection, inCurrentSection);
    }
  }

  public void RequestSectionChange(ref Section inSection, Section inCurrentSection)
  {
    if (HandleSectionChangeRequest != null)
    {
      HandleSectionChangeRequest(ref inSection, inCurrentSection);
    }
  }
}

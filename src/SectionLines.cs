/*
 * Answers the section's camera-line and lane-line requests with the lines stored on the first
 * child that has a SubSection.
 */
using UnityEngine;

public class SectionLines : MonoBehaviour 
{
  SubSection mSubSection;    

  void Awake()
  {
    // The loop stops at the first child with a SubSection; if no child has one, mSubSection ends
    // up null.
    for (int idx = 0; idx < transform.childCount; ++idx)
    {
      mSubSection = transform.GetChild(idx).GetComponent<SubSection>();
      if (mSubSection != null)
      {
        break;
      }
    }

    Section section = GetComponent<Section>();
    section.HandleCameraLineRequest += OnCameraLineRequest;
    section.HandleLaneLinesRequest += OnLaneLinesRequest;
  }

  void OnCameraLineRequest(ref NoLine inT)
  {
    inT = mSubSection.mCameraLine;
  }

  void OnLaneLinesRequest(ref NoLine[] inT)
  {
    inT = mSubSection.mLaneLines;
  }
}

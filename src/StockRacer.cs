/*
 * Drives this object along a section's lane lines at 5 units per second. On enable it raycasts
 * down to find the section it stands on. It then attaches a helper line point to the lane whose
 * first point is nearest. Each frame it copies the helper's position and rotation, and when the
 * helper reaches the end of its line it asks the track for the next section.
 */
using UnityEngine;

public class StockRacer : MonoBehaviour 
{
  int mGroundMask;
  NoLinePoint mLinePoint;
  NoLine[] mLines;
  Section mSection;
  Track mTrack;

  void Awake()
  {
    mGroundMask = LayerMask.GetMask("Ground");
    mTrack = GameObject.FindObjectOfType<Track>();

    // The helper is a separate scene object, so its transform carries the smoothed orientation
    // that Update reads back.
    GameObject lineGameObject = new GameObject("StockRacerLinePoint");
    mLinePoint = lineGameObject.AddComponent<NoLinePoint>();
    mLinePoint.mIsOrientSmoothed = true;
    mLinePoint.mIsOrientToLine = true;
    mLinePoint.mIsTransformTranslated = true;
  }

  void AttachToSectionLine()
  {
    if (mSection == null)
    {
      return;
    }

    float dis = 0.0f;
    float shortestDis = float.MaxValue;
    int lineIdx = 0;
    mSection.RequestLaneLines(ref mLines);
    
    // Picks the lane by the distance to its start point, not by the distance to the whole line.
    for (int idx = 0; idx < mLines.Length; ++idx)
    {
      dis = Vector3.Distance(transform.position, mLines[idx].firstPoint);

      if (dis < shortestDis)
      {
        shortestDis = dis;
        lineIdx = idx;
      }
    }

    NoLine.GetClosestPoint(mLines[lineIdx], transform.position, out dis);
    mLinePoint.line = mLines[lineIdx];
    mLinePoint.TranslateAlongLine(dis);
  }

  void SetupSection()
  {
    RaycastHit loc;
    // Casts from one unit above the origin and 1.5 units down, so ground up to half a unit below
    // the origin is found.
    if (Physics.Raycast(transform.position + transform.up, -transform.up, 
      out loc, 1.5f, mGroundMask))
    {
      mSection = loc.collider.transform.root.GetComponent<Section>();

      if (mSection != null)
      {
        AttachToSectionLine();
      }
    }
  }

  void OnEnable()
  {
    SetupSection();
  }

  void Update()
  {
    if (mSection == null)
    {
      return;
    }

    mLinePoint.TranslateAlongLine(5.0f * Time.deltaTime);
    transform.position = mLinePoint.pos;
    transform.rotation = mLinePoint.transform.rotation;

    if (mLinePoint.isAtEnd)
    {
      // Replaces mSection with the following active section, or with null at the last one. A null
      // section halts movement until the object is enabled again.
      mTrack.RequestNextSection(ref mSection, mSection);
      if (mSection != null)
      {
        AttachToSectionLine();
      }
    }
  }
}

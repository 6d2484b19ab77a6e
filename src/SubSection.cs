/*
 * Stores the camera line and lane lines that SectionLines hands out for its section.
 */
using UnityEngine;

public class SubSection : MonoBehaviour
{
  public NoLine mCameraLine;
  public NoLine[] mLaneLines;
}

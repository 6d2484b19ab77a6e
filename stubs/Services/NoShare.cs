// Stand-in for the share sheet (not the service): it logs what it would share.
using UnityEngine;

public class NoShare : MonoBehaviour
{
  public static NoShare sInstance;

  void Awake()
  {
    sInstance = this;
    DontDestroyOnLoad(gameObject);
  }

  public void Share(string inText, string inUrl, string inCaption, bool inIsScreenshot)
  {
    Debug.Log("NoShare: " + inCaption + ": " + inText + " " + inUrl);
  }
}

// Stand-in for the ad service (not the service): there is never an ad or a reward video to show.
// Only a test's own call may complete a reward video.
using UnityEngine;

public class NoAdsChartboost : MonoBehaviour
{
  public delegate void OnAction<T>(T inT);

  public event OnAction<int> HandleRewardVideoCompleted;

  public static NoAdsChartboost sInstance;

  void Awake()
  {
    sInstance = this;
    DontDestroyOnLoad(gameObject);
  }

  /// <summary>
  /// False: there is no ad to show.
  /// </summary>
  public static bool ShowInterstitial()
  {
    Debug.Log("NoAdsChartboost: no interstitial to show");
    return false;
  }

  /// <summary>
  /// There is no video, so no reward follows.
  /// </summary>
  public static void ShowRewardVideo()
  {
    Debug.Log("NoAdsChartboost: no reward video to show");
  }

  /// <summary>
  /// For tests only: a reward video was watched to the end.
  /// </summary>
  public void CompleteRewardVideo(int inCoins)
  {
    if (HandleRewardVideoCompleted != null)
    {
      HandleRewardVideoCompleted(inCoins);
    }
  }
}

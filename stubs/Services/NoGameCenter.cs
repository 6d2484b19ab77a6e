// Stand-in for the leaderboard service (not the service): it keeps the best score per board and
// logs what it would show.
using System.Collections.Generic;
using UnityEngine;

public class NoGameCenter : MonoBehaviour
{
  public static NoGameCenter sInstance;

  Dictionary<string, long> mBestScores = new Dictionary<string, long>();

  void Awake()
  {
    sInstance = this;
    DontDestroyOnLoad(gameObject);
  }

  public void ReportScore(long inScore, string inLeaderboardId)
  {
    long best;
    if (!mBestScores.TryGetValue(inLeaderboardId, out best) || inScore > best)
    {
      mBestScores[inLeaderboardId] = inScore;
    }
    Debug.Log("NoGameCenter: score " + inScore + " reported to " + inLeaderboardId);
  }

  public void OpenLeaderboard(string inLeaderboardId, LeaderboardTimeScope inTimeScope)
  {
    long best;
    mBestScores.TryGetValue(inLeaderboardId, out best);
    Debug.Log("NoGameCenter: leaderboard " + inLeaderboardId + " (" + inTimeScope + "), best " + best);
  }
}

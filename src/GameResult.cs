/*
 * Static fields keep the finished game's played flag, score and coins across scene loads.
 */
using UnityEngine;

public class GameResult : MonoBehaviour {
	public static bool sIsPlayed;
	public static int sScore;
	public static int sCoinsEarned;
}

/*
 * Shows the score in Canvas/ScoreText, starting at "0" and rewriting the text each time
 * Game.sInstance raises HandleScoreChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudScore : MonoBehaviour
{
  private Text mScoreText;

  void Awake()
  {
    mScoreText       = transform.FindChild( "Canvas/ScoreText" ).GetComponent<Text>();
    mScoreText.text  = "0";

    Game.sInstance.HandleScoreChanged += OnScoreChanged;
  }

  void OnScoreChanged( int inT )
  {
    mScoreText.text = inT.ToString();
  }
}

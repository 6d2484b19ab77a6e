using UnityEngine;
using UnityEngine.UI;

public class HudScore : MonoBehaviour
{
  private Text mScoreText;

  void Awake()
  {
    mScoreText       = transform.FindChild( "Canvas/ScoreText" ).GetComponent<Text>();
    mScoreText.text  = "0";

    Game g                     = FindObjectOfType<Game>();
    // The handler is added through the static instance, not the object that was just looked up.
    Game.sInstance.HandleScoreChanged += OnScoreChanged;
  }

  void OnScoreChanged( int inT )
  {
    mScoreText.text = inT.ToString();
  }
}

/*
 * Runs the offer panel that opens when Game raises HandleHeartRequest. Yes hides both buttons and
 * shows the text "Ad" for two seconds, then reports a heart earned. No reports none at once.
 * Either way the panel closes before Game.sInstance.FireHeartEarned receives the result.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HudHeart : MonoBehaviour
{
  private Button  mYesButton      = null;
  private Button  mNoButton       = null;
  private GameObject mGameObject  = null;
  private Text    mText;
  private string  mQuestion;
    
  void Awake()
  {
    mGameObject  = transform.FindChild( "Canvas/Heart" ).gameObject;
    mYesButton   = mGameObject.transform.FindChild( "YesButton" ).GetComponent<Button>();
    mNoButton    = mGameObject.transform.FindChild( "NoButton" ).GetComponent<Button>();
    mText        = mGameObject.transform.FindChild( "Text" ).GetComponent<Text>();
    // The starting question is kept because DebugAd overwrites the text with "Ad", and
    // OnHeartRequest must put the question back.
    mQuestion    = mText.text;

    Game g = FindObjectOfType<Game>();
    g.HandleHeartRequest += OnHeartRequest;

    // The panel starts hidden and appears only when a request arrives.
    mGameObject.SetActive( false );
  }
  
  /// <summary>
  /// The panel is only reopened here, with the question and buttons an earlier ad replaced; the
  /// button handlers close it.
  /// </summary>
  void OnHeartRequest()
  {
    mText.text = mQuestion;
    mYesButton.gameObject.SetActive( true );
    mNoButton.gameObject.SetActive( true );
    mGameObject.SetActive( true );
  }

  void AdFinished()
  {
    // The panel is closed before the result is reported.
    mGameObject.SetActive( false );
    Game.sInstance.FireHeartEarned( true );
  }

  IEnumerator DebugAd()
  {
    mText.text = "Ad";
    yield return new WaitForSeconds( 2 );
    AdFinished();
  }

  public void OnButtonYes() 
  { 
    ShowAd();
  }

  public void OnButtonNo() 
  { 
    mGameObject.SetActive( false );
    Game.sInstance.FireHeartEarned( false );
  }

  void ShowAd() 
  {      
    // The buttons are hidden during the ad, so neither can be pressed again while DebugAd runs.
    mYesButton.gameObject.SetActive( false );
    mNoButton.gameObject.SetActive( false );

    StartCoroutine( DebugAd() );
  }
}

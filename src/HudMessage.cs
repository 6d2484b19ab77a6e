/*
 * Pops up a message whenever Game raises HandleShowMessage. The message grows from zero scale,
 * stays up, and is hidden after about one second. Each message resets the timer and re-enables the
 * component, and Update switches the component off once the timer runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudMessage : MonoBehaviour
{
  private const float kTime = 0.5f;
  private float mT = 0.0f;
  private Text mMessageText;
  private Vector3 mMessageScale;

  void Awake()
  {
    mMessageText = transform.FindChild( "Canvas/MessageText" ).GetComponent<Text>();
    mMessageText.gameObject.SetActive( false );

    Game g = FindObjectOfType<Game>();
    g.HandleShowMessage += OnShowMessage;
  }
  
  void OnShowMessage( string inText )
  {
    mMessageText.text                = inText;
    mMessageText.rectTransform.localScale = Vector3.zero;
    mT                               = 0.0f;
    mMessageText.gameObject.SetActive( true );
    enabled                          = true;
  }

  void Update()
  {
    // mT advances at half the real-time rate, so it reaches kTime (0.5) after one second.
    mT          += kTime * Time.deltaTime;
    // t reaches 1 when mT is 1/15, about 0.13 s in. For example, mT 0.033 gives t 0.5, so the
    // pop-in takes a small part of the display time.
    float t = ( ( mT * 7.5f ) / kTime );
    t       = Mathf.Clamp( t, 0.0f, 1.0f );
    mMessageScale.x = NoMathFx.Berp( 0.0f, 1.0f, t );
    mMessageScale.y = NoMathFx.Berp( 0.0f, 1.0f, t );
    mMessageScale.z = 1.0f;
    mMessageText.rectTransform.localScale = mMessageScale;

    if ( mT >= kTime )
    {
      mMessageText.gameObject.SetActive( false );
      enabled          = false;
    }
  }
}

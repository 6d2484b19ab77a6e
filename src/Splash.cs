/*
 * Plays the intro. Each letter slides in from 20 units to its right over half a second, and each
 * later letter starts two frames after the one before it. The Hub scene loads 1.5 seconds after
 * the animations begin.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour 
{
  public Transform[] mLetterTransforms;

  IEnumerator Start()
  {
    for (int idx = 0; idx < mLetterTransforms.Length; ++idx)
    {
      StartCoroutine(AnimateLetter(mLetterTransforms[idx], idx));
    }

    NoUtil.MobileDefaults(60);
    yield return new WaitForSeconds(1.5f);

    NoUtil.LoadScene("Hub");
  } 

  IEnumerator AnimateLetter(Transform inTransform, int inCount)
  {
    float t = 0.0f;
    float time = 0.0f;
    float animTime = 0.0f;

    Vector3 goalPos = inTransform.position;
    Vector3 startPos = inTransform.position;
    startPos.x += 20.0f;
    animTime = 0.5f;

    inTransform.position = startPos;

    // The stagger counts frames, not time: letter index 3 waits 6 frames before it moves.
    for (int i = 0; i < inCount * 2; ++i)
    {
      yield return null;
    }

    while (time < animTime)
    {
      time += Time.deltaTime;
      // Clamping keeps t within 0 to 1 on the last frame, and the assignment after the loop snaps
      // the letter exactly onto its goal.
      t = Mathf.Clamp(time / animTime, 0.0f, 1.0f);
      inTransform.position = Vector3.Lerp(startPos, goalPos, NoMathFx.Sinerp(0.0f, 1.0f, t));
      yield return null;
    }

    inTransform.position = goalPos;
  }
}

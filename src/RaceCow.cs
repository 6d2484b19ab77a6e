/*
 * Moves this object forward along its local z axis at 90% of the speed the race start reports,
 * stopping after a distance drawn from that start's pool.
 */
using UnityEngine;

public class RaceCow : MonoBehaviour
{
  float mDis;
  float mSpeed;
  float mStopDis;

  void Start()
  {
    RaceCowStart.sInstance.HandleStart += OnStart;
    // Each cow draws a different distance, because the start removes each value it hands out.
    mStopDis = RaceCowStart.sInstance.RequestStopDistance();
  }

  void OnStart(float inT)
  {
    mSpeed = inT * 0.9f;
    mDis = 0.0f;
    enabled = true;
  }

  void Update()
  {
    float dis = mSpeed * Time.deltaTime;
    mDis += dis;

    // The step that would cross the limit is not applied, so the cow never passes its stop
    // distance.
    if (mDis >= mStopDis)
    {
      enabled = false;
    }
    else
    {
      transform.Translate(0.0f, 0.0f, dis, Space.Self);
    }
  }
}

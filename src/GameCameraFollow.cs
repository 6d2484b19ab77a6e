/*
 * Keeps the camera rig following the player's camera line, slides its base sideways with the
 * steering direction, and shakes the camera when the player dies. Awake subscribes to two Player
 * events. Each vehicle transform update fetches the player's section and that section's camera
 * line, pulls the rig toward the line's closest point to the vehicle, then eases the base's local
 * x toward -3, 0 or 3. Once the death handler sets mIsDead, later updates return at once and leave
 * the shake coroutine alone.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameCameraFollow : MonoBehaviour
{
    bool  mIsDead;
    Player mPlayer;
    Transform mBaseTrans;
    Transform mCameraTrans;
    Vector3 mLastPos;
    Vector3 mVel;

    void Awake()
    {
        // The base is the first child and only has its local x changed; the shake moves the deeper
        // Base/Camera transform instead.
        mBaseTrans = transform.GetChild(0);
        mCameraTrans = transform.FindChild("Base/Camera");

        mPlayer = FindObjectOfType<Player>();
        // Awake needs a Player in the scene before it can subscribe to these events.
        mPlayer.HandleDeath += OnPlayerDeath;
        mPlayer.HandleVehicleTransformUpdated += OnPlayerVehicleTransformUpdated;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere( mLastPos, 0.1f );
    }

    void OnPlayerVehicleTransformUpdated( Vector3 inPos,
                                          Quaternion inRot )
    {
        if ( mIsDead )
            return;

        float distFromCenter = 0.0f;
        NoLine line = null;
        Section section = null;
        Vector3 closestPt = new Vector3();

        // If the player gives no section, or the section gives no camera line, the rig does not
        // move this frame.
        mPlayer.RequestSection( ref section );
        if ( section == null )
            return;

        section.RequestCameraLine( ref line );
        if ( line == null )
            return;

        closestPt = NoLine.GetClosestPoint( line, inPos );
        distFromCenter = Vector3.Distance( transform.position, closestPt );
        // The step grows with distance, so the rig catches up quickly from far away and slows as
        // it closes in. At 2 units away and 60 fps it moves 2 × 10 / 60 ≈ 0.33 units. When the rig
        // is already on the point, normalizing the zero vector gives zero and nothing moves.
        transform.position += Vector3.Normalize( closestPt - transform.position ) *
                    ( distFromCenter * 10.0f * Time.deltaTime );

        Section.Dir dir = Section.Dir.kNeutral;
        mPlayer.RequestDirection( ref dir );
        float x = 0.0f;
        Vector3 pos = mBaseTrans.localPosition;

        // kNeutral and any other direction leave x at 0, so the base drifts back to centre.
        switch ( dir )
        {
            case Section.Dir.kLeft:
                x = -3.0f;
                break;
            case Section.Dir.kRight:
                x = 3.0f;
                break;
        }

        // At 60 fps t is 0.025, so each frame closes 2.5% of the remaining gap to the target x.
        float t = 1.5f * Time.deltaTime;
        pos.x = Mathf.Lerp( pos.x, x, t );
        mBaseTrans.localPosition = pos;
    }

    void OnPlayerDeath( Vector3 inVel )
    {
        mIsDead = true;
        StartCoroutine( ShakeCamera() );

        if ( NoStats.Instance().GetBoolStat( "IsMusic" ).value )
            Music.Stop();
    }

    IEnumerator ShakeCamera()
    {
        float t = 0.0f;
        float time = 0.0f;
        float maxTime = 0.4f;
        Vector3 basePos = Camera.main.transform.localPosition;

        while ( time < maxTime )
        {
            time += Time.deltaTime;
            // t runs from 0 toward 1 over 0.4 s. Because time is checked before it is incremented,
            // the last frame's t can be slightly above 1.
            t = time / maxTime;

            NoUtil.Shake( 1.0f, 2.0f, 0.0f, t, mCameraTrans, basePos, Space.Self );

            yield return null;
        }
    }
}

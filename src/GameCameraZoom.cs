/*
 * Sets the orthographic size through NoUtil against a 16:9 reference ratio, starting at 4.5. Each
 * boost adds 0.05, up to a cap of 5.0.
 */
using UnityEngine;

public class GameCameraZoom : MonoBehaviour
{
    const float kMinSize = 4.5f;
    const float kMaxSize = 5.0f;
    const float kStep = 0.05f;
    Camera mCamera;
    float mSize = kMinSize;

    void Awake()
    {
        mCamera = transform.FindChild( "Base/Camera" ).
            GetComponent<Camera>();

        mCamera.orthographicSize =
            NoUtil.GetOrthoCamSizeForConstantWidth( 1.7777778f, kMinSize, mCamera.aspect );

        Player player = FindObjectOfType<Player>();
        player.HandleBoost += OnBoost;
    }

    void OnBoost()
    {
        mSize += kStep;
        // Ten boosts reach 5.0, and any further boost stays there.
        if ( mSize > kMaxSize )
            mSize = kMaxSize;

        mCamera.orthographicSize =
            NoUtil.GetOrthoCamSizeForConstantWidth( 1.7777778f, mSize, mCamera.aspect );
    }
}

/*
 * Spins this object about its local Y axis at 1500 degrees per second.
 */
using UnityEngine;

public class HelicopterBlade : MonoBehaviour
{
    void Update()
    {
        transform.Rotate( 0.0f, 1500.0f * Time.deltaTime, 0.0f );
    }
}

/*
 * Generates random wind values each frame for other components to read: force and noise are
 * resampled every frame, while a horizontal target heading is redrawn every 2 or 3 seconds and
 * direction eases toward it.
 */
using UnityEngine;

public class ClothController : MonoBehaviour
{
    public Vector3 windDirection = Vector3.zero;
    private Vector3 _direction = Vector3.zero;

    [HideInInspector]
    public float force;

    [HideInInspector]
    public float noise;
    [HideInInspector]
    public Vector3 direction;
    public float WindSpeed = 10, noisePower = 1;

    /// <summary>
    /// The negative start makes the first Update pick a heading immediately.
    /// </summary>
    private float nextWind = -10;

    void Update()
    {
        if (WindSpeed == 0)
        {
            return;
        }
        force = Random.Range(WindSpeed / 3, WindSpeed);
        noise = Random.Range(0, noisePower);

        if (Time.timeSinceLevelLoad >= nextWind)
        {
            _direction = Random.onUnitSphere;
            _direction.y = 0;
            // The integer overload excludes 4, so the wait is 2 or 3 seconds.
            nextWind = Time.timeSinceLevelLoad + Random.Range(2, 4);
        }

        // The target is the halved random heading plus windDirection, approached slowly.
        direction = Vector3.Lerp(direction, _direction / 2 + windDirection, Time.deltaTime * 0.3f);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "ClothC.tif");
    }
}

/*
 * A plain record for one trail point: its position, up direction and time.
 */
using UnityEngine;

internal class TronTrailSection
{
    public Vector3 point;
    public Vector3 upDir;
    public float time;

    public TronTrailSection()
    {

    }

    /// <summary>
    /// This constructor leaves upDir at Vector3.zero.
    /// </summary>
    public TronTrailSection(Vector3 p, float t)
    {
        point = p;
        time = t;
    }
}

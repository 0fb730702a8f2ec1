using UnityEngine;

/// <summary>
/// Small 2D geometry helpers.
/// </summary>
public static class CalroTro
{
    /// <summary>
    /// The angle of a vector from the x axis, in radians.
    /// </summary>
    public static float VectorAngle2D(Vector3 vector)
    {
        return Mathf.Atan2(vector.y, vector.x);
    }

    /// <summary>
    /// A random point inside the unit circle (z is 0).
    /// </summary>
    public static Vector3 RandomCirclePoint()
    {
        Vector2 point = Random.insideUnitCircle;
        return new Vector3(point.x, point.y, 0);
    }
}

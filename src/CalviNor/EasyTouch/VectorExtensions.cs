using UnityEngine;

namespace CalviNor.EasyTouch
{
    /// <summary>
    /// Vector helpers for touch positions: a screen point with its depth cleared, a 2D offset as a 3D one.
    /// </summary>
    public static class VectorExtensions
    {
        public static Vector3 ClearZ(this Vector3 vector)
        {
            return new Vector3(vector.x, vector.y, 0);
        }

        public static Vector3 ToVector3(this Vector2 vector)
        {
            return new Vector3(vector.x, vector.y, 0);
        }
    }
}

using UnityEngine;

namespace Obrebex
{
    public static class Vector2Extensions
    {
        /// <summary>
        /// Returns this direction from the axis of this vector (up = 0 degrees).
        /// </summary>
        public static float GetAngleXY( this Vector2 a, Vector2 b)
        {
            Vector2 direction = b - a;
            // Angle is unsigned 0..180; when b lies right of a it becomes 360 minus that, so
            // angles run anticlockwise from up: left gives 90, right 270.
            float retAngle = Vector2.Angle(direction, Vector3.up);
            if (b.x > a.x)
                retAngle = 360 - retAngle;
            return retAngle;
        }
    }
}// end namespace

using System;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace Obrebex
{
    public static class Vector3Extensions
    {
        public static Vector2 ToVector2XY( this Vector3 vector )
        {
            return new Vector2( vector.x, vector.y );
        }
        
        /// <summary>
        /// Returns this vector with the y set to zero, essentially in the top-down perspective. Useful for finding the XZ angle between vectors.
        /// </summary>
        public static Vector3 ToXZ( this Vector3 vector )
        {
            vector.y = 0;
            return vector;
        }
        
        public static string ToVerboseString( this Vector3 vector )
        {
            // string.Format prints the full float rather than the rounded default Vector3 text,
            // using the current culture's number format.
            return string.Format( "({0}, {1}, {2})", vector.x, vector.y, vector.z );
        }
        /// <summary>
        /// https://docs.unity3d.com/Documentation/ScriptReference/Mathf.Clamp.html
        /// This is a static method so we call with a class name...
        /// this method doesn't usually make sense for xyz;
        /// </summary>
        public static Vector3 ClampAll( this Vector3 vector, float minValue, float maxValue )
        {
            // Mathf.Clamp expects minValue no greater than maxValue.
            vector.x = Mathf.Clamp( vector.x, minValue, maxValue );
            vector.y = Mathf.Clamp( vector.y, minValue, maxValue );
            vector.z = Mathf.Clamp( vector.z, minValue, maxValue );
            return vector;
        }
        /// <summary>
        /// https://docs.unity3d.com/Documentation/ScriptReference/Mathf.Clamp.html
        /// clamps x and z of a vector
        /// this method doesn't usually make sense for xyz;
        /// </summary>
        public static Vector3 ClampXZ( this Vector3 vector, float minValue, float maxValue )
        {
            vector.x = Mathf.Clamp( vector.x, minValue, maxValue );
            vector.z = Mathf.Clamp( vector.z, minValue, maxValue );
            return vector;
        }
        /// <summary>
        /// Returns the average origin position of all supplied vectors.
        /// Useful for determining a group's origin, such as a group of units.
        /// </summary>
        public static Vector3 AveragePosition( this List<Vector3> vectors )
        {
            // A null or empty list logs an error and gives Vector3.zero.
            if(vectors.IsNullOrEmpty())
            {
                Debug.LogError("Attempted to average empty or null list of vector3s!");
                return Vector3.zero;
            }
            
            Vector3 retPos = vectors[0];
            if (vectors.Count == 1)
            {
                return retPos;
            }
            
            for (int i = 1; i < vectors.Count; ++i)
            {
                retPos += vectors[i];
            }
            
            // (0,0,0) and (2,4,6) average to (1,2,3).
            return retPos / vectors.Count;
        }
        /// <summary>
        /// Returns the distance no the XY Plane between a and b.  This means the Z axis is ignored.
        /// </summary>
        public static float DistanceXY( this Vector3 a, Vector3 b)
        {
            // a is a copy, so giving it b's z removes the z difference: (0,0,5) to (3,4,-1) gives
            // 5.
            a.z = b.z;
            return Vector3.Distance(a, b);
        }
        /// <summary>
        /// Returns the distance on the XY Plane of a to the closest in b.  This means the Z axis is ignored.
        /// </summary>
        public static float DistanceXY( this Vector3 a, GameObject[] gos)
        {
            // Null or empty input gives float.MaxValue, so any real distance compares lower; every
            // element must be non-null.
            if (gos == null || gos.Length == 0)
                return float.MaxValue;
            
            float minDist = float.MaxValue;
            foreach(GameObject go in gos)
            {
                minDist = Mathf.Min(minDist, a.DistanceXY(go.transform.position));
            }
            
            return minDist;
        }
        /// <summary>
        /// Returns the distance no the XZ Plane between a and b.  This means the Y axis is ignored.
        /// </summary>

        public static float DistanceXZ( this Vector3 a, Vector3 b)
        {
            // a is a copy; (0,5,0) to (3,-1,4) gives 5.
            a.y = b.y;
            return Vector3.Distance(a, b);
        }
        /// <summary>
        /// Returns the distance on the XZ Plane of a to the closest in b.  This means the Y axis is ignored.
        /// </summary>

        public static float DistanceXZ( this Vector3 a, GameObject[] gos)
        {
            if (gos == null || gos.Length == 0)
                return float.MaxValue;
            
            float minDist = float.MaxValue;
            foreach(GameObject go in gos)
            {
                minDist = Mathf.Min(minDist, a.DistanceXZ(go.transform.position));
            }
            
            return minDist;
        }

        /// <summary>
        /// Returns this direction from the axis of this vector (up = 0 degrees).
        /// </summary>
        public static float GetAngleXY( this Vector3 a, Vector3 b)
        {
            // Moving b onto a's z keeps the angle in the XY plane; results run 0..360
            // anticlockwise from up, as in the Vector2 version.
            b.z = a.z;

            Vector3 direction = b - a;
            float retAngle = Vector3.Angle(direction, Vector3.up);
            if (b.x > a.x)
                retAngle = 360 - retAngle;
            return retAngle;
        }
        
        /// <summary>
        /// Returns +/-/0 representing views/target dir is left/right/on
        /// </summary>
        /// <param name="fwd">Forward Dir</param>
        /// <param name="targetDir">Target Dir</param>
        /// <param name="up">Usually the standard Transform.up</param>
        public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
            // Only the sign of the dot product is kept: with fwd (0,0,1) and up (0,1,0), target
            // (1,0,0) gives 1, (-1,0,0) gives -1, and a parallel target gives 0.
            Vector3 perp = Vector3.Cross(fwd, targetDir);
            float dir = Vector3.Dot(perp, up);
            
            if (dir > 0f) {
                return 1f;
            } else if (dir < 0f) {
                return -1f;
            } else {
                return 0f;
            }
        }

        public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
        {
            // Atan2 gives -180..180 degrees; the size is exact when n is unit length and v1 and v2
            // lie in the plane normal to n.
            return Mathf.Atan2(
                Vector3.Dot(n, Vector3.Cross(v1, v2)),
                Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
        }
        
        // https://forum.unity3d.com/threads/angle-between-2-vector3-with-respect-to-axis.200131/
        public static float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
        {
            // angle in [0,180]
            float angle = Vector3.Angle(a,b);
            // Mathf.Sign returns 1 for zero, so parallel or opposite vectors come out as 0 or
            // +180, never -180.
            float sign = Mathf.Sign(Vector3.Dot(n,Vector3.Cross(a,b)));
            
            // angle in [-180,180]
            return angle * sign;
        }
        
        public static float AngleXZ( Vector3 a, Vector3 b )
        {
            // Now do . / pi * 180
            return Mathf.Atan2( a.z - b.z, ( b.x - a.x ) ) * Mathf.Rad2Deg;
        }
        
        /// <summary>
        /// Parses a string "(x, y, z)", "#x,y,z" etc which is not case-specific
        /// </summary>
        public static Vector3 Parse( string str )
        {
            if(StringExtensions.IsNullOrWhitespace(str))
            {
                Debug.LogError("Cannot parse null string into a Vector3");
                return Vector3.zero;
            }
            
            // Brackets, spaces and # are removed before splitting, so "(1, 2, 3)" and "#1,2,3"
            // both give three parts.
            str = str.Replace("(", string.Empty)
                .Replace(")", string.Empty)
                    .Replace(" ", string.Empty)
                        .Replace("#", string.Empty);

            string[] coordStrings = str.Split(',');
            
            // Any other number of parts logs an error and gives Vector3.zero.
            if( coordStrings.Length == 3 )
            {
                return new Vector3( ParseFloat(coordStrings[0]), ParseFloat(coordStrings[1]), ParseFloat(coordStrings[2]) );
            }
            else
            {
                Debug.LogError("Attemped to parse erroneous string as Vector3 " + str);
            }
            
            return Vector3.zero;
        }
        
        private static float ParseFloat( string str )
        {
            float retval = 0f;
            
            // Parts read with the invariant culture (a dot decimal point); a part that fails logs an
            // error and becomes 0 while the other parts are kept.
            if(!float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out retval))
            {
                Debug.LogError("Error parsing float, malform string: " + str);
            }
            
            return retval;
        }
    }
}//EON

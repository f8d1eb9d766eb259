/*
 * Plane helpers that project a point onto a plane by casting a ray along the normal toward it, and
 * test whether a point or an axis-aligned box lies within a set of planes.
 */
using UnityEngine;

namespace Obrebex
{
    public static class PlaneExtensions
    {
        /// <summary>
        /// This point is only "close" in relation to how the closest point is distant externally
        /// </summary>
        public static Vector3 GetNearestPointOnPlane (this Plane plane, Vector3 pointToCompare)
        {
            // GetSide is true on the normal's positive side, so the ray points against the normal
            // there and along it otherwise.
            int sideToProjectOn = plane.GetSide(pointToCompare) ? -1 : 1;
            
            Ray r = new Ray(pointToCompare, plane.normal * sideToProjectOn);
            
            float enter = 1.0f;
            
            if (plane.Raycast (r, out enter))
            {
                return r.GetPoint(enter);
            }
            
            Debug.LogError("Point does not intersect with plane, algorithm most likely incorrect! " + enter);
            return pointToCompare;
        }
        
        public static bool Contains( this Plane[] planes, Vector3 point )
        {
            // A point counts as contained only if it is on the positive side of every plane; an
            // empty array returns true.
            foreach( Plane plane in planes)
            {
                if (plane.GetSide(point) == false)
                {
                    return false;
                }
            }
            
            return true;
        }
        
        public static bool Contains( this Plane[] planes, Bounds bounds )
        {
            // TestPlanesAABB also returns true for a box that only partly overlaps the planes.
            return GeometryUtility.TestPlanesAABB(planes, bounds);
        }
    }
}

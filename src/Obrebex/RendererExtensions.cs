/*
 * Merges every renderer's bounds, each passed through RelativeTo with a position, into one
 * enclosing box; an empty array gives a zero-size box there.
 */
using UnityEngine;

namespace Obrebex
{
    public static class RendererExtensions
    {
        public static Bounds GetRelativeBounds( this Renderer[] renderers, Vector3 position )
        {
            // Nullable so the first renderer seeds the box instead of growing from an arbitrary
            // start.
            Bounds? bounds = null;
            foreach( Renderer renderer in renderers )
            {
                if( !bounds.HasValue )
                {
                    bounds = renderer.bounds.RelativeTo(position);
                }
                else
                {
                    // Bounds is a struct, so Encapsulate runs on a copy that is stored back.
                    Bounds boundstemp = bounds.Value;
                    boundstemp.Encapsulate(renderer.bounds.RelativeTo(position));
                    bounds = boundstemp;
                }
            }
            
            if( bounds.HasValue )
            {
                return bounds.Value;
            }
            
            return new Bounds(position, Vector3.zero);
        }
    }//eoc
}// eon

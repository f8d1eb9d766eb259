using System;
using UnityEngine;

namespace Obrebex
{
	public static class BoundsExtensions
	{
		public static Rect ToScreenSpace(this Bounds bounds, Camera camera)
		{
			var worldspaceMin = bounds.min;
			var worldspaceMax = bounds.max;

			// Screen points are in pixels with origin at bottom-left; z depth is ignored. All eight
			// corners are projected, since under rotation or perspective any of them can lie outermost.
			var minInScreenSpace = camera.WorldToScreenPoint(worldspaceMin);
			var maxInScreenSpace = minInScreenSpace;
			for (int i = 1; i < 8; i++)
			{
				var corner = camera.WorldToScreenPoint(new Vector3(
					(i & 1) == 0 ? worldspaceMin.x : worldspaceMax.x,
					(i & 2) == 0 ? worldspaceMin.y : worldspaceMax.y,
					(i & 4) == 0 ? worldspaceMin.z : worldspaceMax.z));
				minInScreenSpace = Vector3.Min(minInScreenSpace, corner);
				maxInScreenSpace = Vector3.Max(maxInScreenSpace, corner);
			}

			// Flip right/left
			if (minInScreenSpace.x > maxInScreenSpace.x)
			{
				float tmp = minInScreenSpace.x;
				minInScreenSpace.x = maxInScreenSpace.x;
				maxInScreenSpace.x = tmp;
			}

			// Flip top/bottom
			if (minInScreenSpace.y > maxInScreenSpace.y)
			{
				float tmp = minInScreenSpace.y;
				minInScreenSpace.y = maxInScreenSpace.y;
				maxInScreenSpace.y = tmp;
			}

			// Convert to full-width rect.
			return new Rect(minInScreenSpace.x, minInScreenSpace.y, maxInScreenSpace.x - minInScreenSpace.x, maxInScreenSpace.y - minInScreenSpace.y);
		}

		/// <summary>
		/// Given some type of "Parent" bounding box (like the screen, or some other patient zero), get the bounds relative to that "Parent".
		/// </summary>
		/// <param name="bounds"></param>
		/// <param name="point"></param>
		/// <returns></returns>
		public static Bounds RelativeTo(this Bounds bounds, Vector3 point)
		{
			// Bounds is a struct, so only this copy moves; size is unchanged.
			bounds.center = (bounds.center - point);
			return bounds;
		}
	}
}

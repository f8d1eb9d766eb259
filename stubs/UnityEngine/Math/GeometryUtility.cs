// Stand-in for Unity's GeometryUtility (UnityEngine is not on this machine): frustum planes and box tests.

namespace UnityEngine
{
	public static class GeometryUtility
	{
		// Six planes in Unity's order: left, right, bottom, top, near, far, each normal pointing
		// into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 position = t.position;
			Quaternion rotation = t.rotation;
			Vector3 forward = rotation * Vector3.forward;
			Vector3 up = rotation * Vector3.up;
			Vector3 right = rotation * Vector3.right;

			Plane[] planes = new Plane[6];
			if (camera.orthographic)
			{
				float halfHeight = camera.orthographicSize;
				float halfWidth = halfHeight * camera.aspect;
				planes[0] = new Plane(right, position - right * halfWidth);
				planes[1] = new Plane(-right, position + right * halfWidth);
				planes[2] = new Plane(up, position - up * halfHeight);
				planes[3] = new Plane(-up, position + up * halfHeight);
			}
			else
			{
				float tanHalfHeight = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
				float tanHalfWidth = tanHalfHeight * camera.aspect;
				planes[0] = new Plane(Vector3.Cross(up, forward - right * tanHalfWidth), position);
				planes[1] = new Plane(Vector3.Cross(forward + right * tanHalfWidth, up), position);
				planes[2] = new Plane(Vector3.Cross(forward - up * tanHalfHeight, right), position);
				planes[3] = new Plane(Vector3.Cross(right, forward + up * tanHalfHeight), position);
			}
			planes[4] = new Plane(forward, position + forward * camera.nearClipPlane);
			planes[5] = new Plane(-forward, position + forward * camera.farClipPlane);
			return planes;
		}

		// True when the box is inside or crosses every plane (it is outside none of them).
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 center = bounds.center;
			Vector3 extents = bounds.extents;
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				float radius = extents.x * Mathf.Abs(n.x) + extents.y * Mathf.Abs(n.y) + extents.z * Mathf.Abs(n.z);
				if (plane.GetDistanceToPoint(center) + radius < 0f)
					return false;
			}
			return true;
		}
	}
}

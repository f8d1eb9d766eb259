// Stand-in for Unity's Camera (UnityEngine is not on this machine): projection maths from the
// transform and the screen size; nothing is rendered.

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_Aspect = -1f;

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// Width over height of the screen until set.
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f)
					return m_Aspect;
				return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
			}
			set { m_Aspect = value; }
		}

		public void ResetAspect()
		{
			m_Aspect = -1f;
		}

		// Pixels from the bottom left; z is the distance in front of the camera in world units.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight;
			if (orthographic)
				halfHeight = orthographicSize;
			else
				halfHeight = local.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float halfWidth = halfHeight * aspect;
			return new Vector3((local.x / halfWidth + 1f) * 0.5f, (local.y / halfHeight + 1f) * 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		// z is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight;
			if (orthographic)
				halfHeight = orthographicSize;
			else
				halfHeight = position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic)
				return new Ray(near, transform.rotation * Vector3.forward);
			return new Ray(near, near - transform.position);
		}
	}
}

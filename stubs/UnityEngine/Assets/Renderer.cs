// Stand-in for Unity's Renderer (UnityEngine is not on this machine): bounds and the enabled switch; nothing is drawn.

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;

		// World-space box; a renderer without geometry sits at the transform with zero size.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// Box of a local-space box after the transform's scale, rotation and position.
		protected Bounds TransformBounds(Bounds local)
		{
			Transform t = transform;
			Vector3 scale = t.lossyScale;
			Quaternion rotation = t.rotation;
			Vector3 position = t.position;
			Vector3 lo = local.min;
			Vector3 hi = local.max;
			Bounds world = new Bounds(position + rotation * Vector3.Scale(lo, scale), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z);
				world.Encapsulate(position + rotation * Vector3.Scale(corner, scale));
			}
			return world;
		}
	}
}

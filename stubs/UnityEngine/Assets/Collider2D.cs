// Stand-in for Unity's Collider2D and BoxCollider2D (UnityEngine is not on this machine): shape data only, no physics.

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}
}

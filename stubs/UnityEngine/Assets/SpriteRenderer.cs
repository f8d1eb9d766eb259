// Stand-in for Unity's SpriteRenderer (UnityEngine is not on this machine): keeps the sprite and colour, gives world bounds.

namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public bool flipY;

		// The sprite's local bounds moved by the transform; no sprite gives a zero box at the transform.
		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				return TransformBounds(sprite.bounds);
			}
		}
	}
}

// Stand-in for Unity's Terrain (UnityEngine is not on this machine): holds its TerrainData; nothing is drawn.

namespace UnityEngine
{
	public class Terrain : Behaviour
	{
		public TerrainData terrainData;

		// The terrain's corner in world space.
		public Vector3 GetPosition()
		{
			return transform.position;
		}
	}
}

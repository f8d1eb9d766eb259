// Stand-in for Unity's TerrainData and DetailPrototype (UnityEngine is not on this machine):
// the world size and the detail density layers, kept in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class DetailPrototype
	{
		public GameObject prototype;
		public Texture2D prototypeTexture;
		public float minWidth = 1f;
		public float maxWidth = 2f;
		public float minHeight = 1f;
		public float maxHeight = 2f;
		public Color healthyColor = new Color(0.2627451f, 0.9764706f, 0.16470589f, 1f);
		public Color dryColor = new Color(0.8039216f, 0.7372549f, 0.101960786f, 1f);
		public bool usePrototypeMesh;
	}

	public class TerrainData : Object
	{
		DetailPrototype[] m_DetailPrototypes = new DetailPrototype[0];
		// One density map per prototype, indexed [y, x].
		List<int[,]> m_DetailLayers = new List<int[,]>();
		int m_DetailResolution;
		int m_DetailResolutionPerPatch = 8;

		public Vector3 size = Vector3.zero;

		public int detailResolution { get { return m_DetailResolution; } }
		public int detailResolutionPerPatch { get { return m_DetailResolutionPerPatch; } }
		public int detailWidth { get { return m_DetailResolution; } }
		public int detailHeight { get { return m_DetailResolution; } }

		// Setting the prototypes keeps the maps of layers that remain and adds empty ones.
		public DetailPrototype[] detailPrototypes
		{
			get { return (DetailPrototype[])m_DetailPrototypes.Clone(); }
			set
			{
				m_DetailPrototypes = value == null ? new DetailPrototype[0] : (DetailPrototype[])value.Clone();
				while (m_DetailLayers.Count > m_DetailPrototypes.Length)
					m_DetailLayers.RemoveAt(m_DetailLayers.Count - 1);
				while (m_DetailLayers.Count < m_DetailPrototypes.Length)
					m_DetailLayers.Add(new int[m_DetailResolution, m_DetailResolution]);
			}
		}

		// Changing the resolution clears every layer.
		public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
		{
			m_DetailResolution = Mathf.Max(0, detailResolution);
			m_DetailResolutionPerPatch = Mathf.Max(1, resolutionPerPatch);
			for (int i = 0; i < m_DetailLayers.Count; i++)
				m_DetailLayers[i] = new int[m_DetailResolution, m_DetailResolution];
		}

		// Array indexed [y, x], height rows by width columns.
		public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
		{
			CheckLayer(layer);
			CheckArea(xBase, yBase, width, height);
			int[,] map = m_DetailLayers[layer];
			int[,] result = new int[height, width];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					result[y, x] = map[yBase + y, xBase + x];
			return result;
		}

		// details is indexed [y, x]; densities are clamped to 0..255 as Unity stores them.
		public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
		{
			CheckLayer(layer);
			int height = details.GetLength(0);
			int width = details.GetLength(1);
			CheckArea(xBase, yBase, width, height);
			int[,] map = m_DetailLayers[layer];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					map[yBase + y, xBase + x] = Mathf.Clamp(details[y, x], 0, 255);
		}

		// The layers with any detail in the area, in index order.
		public int[] GetSupportedLayers(int xBase, int yBase, int totalWidth, int totalHeight)
		{
			List<int> layers = new List<int>();
			int x0 = Mathf.Max(0, xBase);
			int y0 = Mathf.Max(0, yBase);
			int x1 = Mathf.Min(m_DetailResolution, xBase + totalWidth);
			int y1 = Mathf.Min(m_DetailResolution, yBase + totalHeight);
			for (int layer = 0; layer < m_DetailLayers.Count; layer++)
			{
				int[,] map = m_DetailLayers[layer];
				bool found = false;
				for (int y = y0; y < y1 && !found; y++)
					for (int x = x0; x < x1 && !found; x++)
						found = map[y, x] != 0;
				if (found)
					layers.Add(layer);
			}
			return layers.ToArray();
		}

		void CheckLayer(int layer)
		{
			if (layer < 0 || layer >= m_DetailLayers.Count)
				throw new ArgumentException("Invalid detail layer index " + layer);
		}

		void CheckArea(int xBase, int yBase, int width, int height)
		{
			if (xBase < 0 || yBase < 0 || width < 0 || height < 0 || xBase + width > m_DetailResolution || yBase + height > m_DetailResolution)
				throw new ArgumentException("Trying to access out-of-bounds terrain detail layer");
		}
	}
}

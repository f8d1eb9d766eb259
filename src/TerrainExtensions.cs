using UnityEngine;
using System.Collections.Generic;

public static class TerrainExtensions
{
	/// <summary>
	/// Returns detail map layer names and their average values at a given position and radius
	/// </summary>
	public static List<DetailPatchDensity> GetDetailsAtPosition ( this Terrain terrain, Vector3 position, float radius)
	{
		List<DetailPatchDensity> DetailPatches = new List<DetailPatchDensity>();
		
		// From here on position is relative to the terrain's corner.
		position -= terrain.GetPosition();
		
		// Points on or beyond the terrain edge give an empty list.
		if( position.x >= terrain.terrainData.size.x || position.x <= 0 || position.z >= terrain.terrainData.size.z || position.z <= 0)
		{
			return DetailPatches;
		}
		
		// Detail cells per world unit along x, and along z with the terrain's length; resolution
		// 1024 on a 500-unit terrain gives 2.048, so radius 5 reaches 10 cells.
		float xScaleFactor = (float)terrain.terrainData.detailResolution / terrain.terrainData.size.x;
		float zScaleFactor = (float)terrain.terrainData.detailResolution / terrain.terrainData.size.z;
		
		int xLength = Mathf.FloorToInt(xScaleFactor * radius);
		int zLength = Mathf.FloorToInt(zScaleFactor * radius);
		
		Vector3 scaledPosition = position * xScaleFactor;
		scaledPosition.z = position.z * zScaleFactor;
		
		// The window covers the radius in detail cells and is clamped to the detail map on every side.
		int xBase = Mathf.Max(0, Mathf.FloorToInt( scaledPosition.x ) - xLength);
		int zBase = Mathf.Max(0, Mathf.FloorToInt( scaledPosition.z ) - zLength);
		
		int xMaximum = Mathf.Min(terrain.terrainData.detailWidth, Mathf.CeilToInt( scaledPosition.x ) + xLength);
		int zMaximum = Mathf.Min(terrain.terrainData.detailHeight, Mathf.CeilToInt( scaledPosition.z ) + zLength);
		
		int[] layers = terrain.terrainData.GetSupportedLayers( xBase, zBase, xMaximum - xBase, zMaximum - zBase);
		
		foreach(int layer in layers )
		{
			int[,] thisPatch = terrain.terrainData.GetDetailLayer( xBase, zBase, xMaximum - xBase, zMaximum - zBase, layer );
			
			int cellCount = 0; int densitySum = 0;
			
			for( int i = 0; i < thisPatch.GetLength(0); i ++)
			{
				for( int j = 0; j < thisPatch.GetLength(1); j ++)
				{
					cellCount ++;
					densitySum += thisPatch[i,j];
				}
			}
			
			// Mean density over every cell in the window, zeros included.
			float average = ((float) densitySum / cellCount);

			// Layers with no detail anywhere in the window are left out.
			if( average > 0)
			{
				DetailPatchDensity newPatch = new DetailPatchDensity( layer, terrain.terrainData.detailPrototypes[ layer ], average );
				DetailPatches.Add ( newPatch );
			}
		}
		
		return DetailPatches;
	}
}

// Lets make this a struct, it might be used a lot and shouldn't live long
public struct DetailPatchDensity
{
	public int index;
	public DetailPrototype prototype;
	public float density;

	public DetailPatchDensity( int newIndex, DetailPrototype newPrototype, float newDensity )
	{
		index = newIndex;
		prototype = newPrototype;
		density = newDensity;
	}
}//eos

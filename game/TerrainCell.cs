using UnityEngine;

/// <summary>
/// A height sample at an x,z position; isAdded marks whether it belongs to the attached terrain.
/// </summary>
[ExecuteInEditMode]

/**TerrainCell struct object for use in converting static object into RealTimeDecal's terrain
*/
public struct TerrainCell{

	/**Cell height*/
	public float heightAtCell;
	/**Cell x,z position*/
	public Vector2 position;
	/**Is this tile belong to the atrtached RealTimeDecalTerrain*/
	public bool isAdded;
}

using UnityEngine;

/**MeshTypes is a flag type enum type for identifying mesh type for GOP to "pick-up"
*/
[System.Flags]
public enum MeshTypes{
	/**Pick-up static mesh*/
	Mesh = 1,
	/**Pick-up skinned mesh and clone it*/
	SkinedMesh = 2
}

/**RandomMode is an enum type for identifying GOP random mode
*/
public enum RandomMode{
	/**Use the same force for all GOP*/
	None,
	/**Random the GOP force*/
	Evenly,
	/**Random each component of GOP force*/
	PerComponent
}

using UnityEngine;

/**DecalBoneWeightQuality is an enum type for selecting how RealTimeDecal will weight a bone (1, 2 or 4) in realtime blending operation
*/
public enum DecalBoneWeightQuality{

	/**Weight 1 bone*/
	Bone_1 = 0,
	/**Weight 2 bone*/
	Bone_2,
	/**Weight 4 bone*/
	Bone_4
}

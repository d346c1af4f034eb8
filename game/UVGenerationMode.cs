using UnityEngine;

public enum UVGenerationMode{

	/// <summary>
	/// How decal UVs are produced.
	/// </summary>
	Projective,
	Preserve,
	Normalized
}

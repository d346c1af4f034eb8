using UnityEngine;

public enum UV2GenerationMode{

	/// <summary>
	/// Source channel used for the second UV set.
	/// </summary>
	FromUV,
	FromUV2
}

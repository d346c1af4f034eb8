/*
 * Enumerates two options, FromUV and FromUV2; FromUV is zero.
 */
using UnityEngine;

public enum UV2GenerationMode{

	FromUV,
	FromUV2
}

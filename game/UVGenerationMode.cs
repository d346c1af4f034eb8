/*
 * Enumerates three options, Projective, Preserve and Normalized, valued zero to two.
 */
using UnityEngine;

public enum UVGenerationMode{

	Projective,
	Preserve,
	Normalized
}

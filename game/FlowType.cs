/*
 * Enumerates two flow options, Drop and Spread; Drop is the zero default.
 */
using UnityEngine;

public enum FlowType{

	Drop,
	Spread
}

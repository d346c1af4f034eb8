using UnityEngine;

public enum FlowType{

	/// <summary>
	/// How a flow is applied: dropped or spread out.
	/// </summary>
	Drop,
	Spread
}

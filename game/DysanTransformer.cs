/*
 * Context-menu commands that mark the player ill or healthy. They add or remove a suffix on the
 * first transformation's asset identifier and set the isIll memory value.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class DysanTransformer : MonoBehaviour
{
	public string suffix;

	public bool forceTransformation;

	public DysanTransformer()
	{
		suffix = "_ill";
	}

	[ContextMenu("make ill")]
	public virtual void MakeIll()
	{
		// Each call appends the suffix again; MakeHealthy's Replace removes every occurrence.
		PlayerManager.Get().transformations[0].assetIdentifier = RuntimeServices.op_Addition(PlayerManager.Get().transformations[0].assetIdentifier, suffix);
		ContentManager.Get().SetMemory("isIll", 1);
		if (forceTransformation)
		{
			ContentManager.Get().ForceTransformInto(999);
		}
		PlayerManager.Get().transformationIndex = 0;
	}

	[ContextMenu("make healthy")]
	public virtual void MakeHealthy()
	{
		PlayerManager.Get().transformations[0].assetIdentifier = PlayerManager.Get().transformations[0].assetIdentifier.Replace(suffix, string.Empty);
		ContentManager.Get().SetMemory("isIll", 0);
		if (forceTransformation)
		{
			ContentManager.Get().ForceTransformInto(999);
		}
	}
}

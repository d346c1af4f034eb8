// Stand-in for PostProcessBase, the base class of the image-effect asset behind the PP_* effects:
// the effect's shader and a material made from it.
using UnityEngine;

public class PostProcessBase : MonoBehaviour
{
	public Shader shader;

	Material effectMaterial;

	// Made from the shader on first use. An effect may use it in Awake, before its OnEnable has found
	// the shader: the values set then stay on the material, which takes the shader once it is known.
	protected Material material
	{
		get
		{
			if (effectMaterial == null) effectMaterial = new Material(shader);
			else if (shader != null && effectMaterial.shader != shader) effectMaterial.shader = shader;
			return effectMaterial;
		}
	}
}

using UnityEngine;

/* More easy to identify edge detection, with a little bit of richness but and preserving the original colors.
 * Minimum luma effect, but gives 20% more saturation and contrast.
 */

[AddComponentMenu ("Image Effects/Aubergine/EdgeDetect")]
[ExecuteInEditMode]
public class PP_EdgeDetect : PostProcessBase {

	/* [1] define the shader
	 * [2] apply post
	 */

	void OnEnable () {
		shader = Shader.Find("Hidden/Aubergine/EdgeDetect");
	}

	/// <summary>
	/// Called after this camera renders; the effect has no tunable values, so only the blit is
	/// done.
	/// </summary>
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, material);
	}
}

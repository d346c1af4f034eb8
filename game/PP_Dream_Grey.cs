using UnityEngine;

/* Dream grey is similar to dream color in that it adds a luma-neutral sensitized edge glow,
 * but with a desaturating as well. Applies a subtle vignette at the same time. No luma change.
 */

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Aubergine/Dream_Grey")]
public class PP_Dream_Grey : PostProcessBase {

	/* [1] define the shader
	 * [2] apply post
	 */

	void OnEnable () {
		shader = Shader.Find("Hidden/Aubergine/Dream_Grey");
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		// Blit draws the camera image through the material into destination, with no parameters to
		// set.
		Graphics.Blit (source, destination, material);
	}
}

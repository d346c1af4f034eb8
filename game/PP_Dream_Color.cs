using UnityEngine;

/* The dream colv effects produces a slight blurring and smoothing of detail in saturated color area for a pleasing,
 * soft-focus or dream-like effect. No luma change in our luminosity-balanced effect.
 */

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Aubergine/Dream_Color")]
public class PP_Dream_Color : PostProcessBase {

	/* [1] define the shader
	 * [2] apply post
	 */

	void OnEnable () {
		// Shader.Find needs the shader included in the build; otherwise it returns null in a
		// player.
		shader = Shader.Find("Hidden/Aubergine/Dream_Color");
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, material);
	}
}

/*
 * Picks the hidden NightVision shader on enable and blits each rendered frame through the
 * inherited material; it has no tunable parameters.
 */
using UnityEngine;

/* Nightvision
 */

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Aubergine/NightVision")]
public class PP_NightVision : PostProcessBase {

	/* [1] define the shader
	 * [2] apply post
	 */

	void OnEnable () {
		shader = Shader.Find("Hidden/Aubergine/NightVision");
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, material);
	}
}

using UnityEngine;

/* LensCircle is a post FX that rumbles the circumference of an ellipse
 */
[AddComponentMenu("Image Effects/Aubergine/LensCircle")]
[ExecuteInEditMode]
public class PP_LensCircle : PostProcessBase {

	public float radiusX = 1f;
	public float radiusY ;

	/* [1] define the shader
	 * [2] init rays radius
	 * [3] apply post
	 */

	void OnEnable () {
		shader = Shader.Find("Hidden/Aubergine/LensCircle");
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		// Both radii are sent every frame; radiusY starts at 0 unless it is set in the inspector.
		material.SetFloat("_RadiusX", radiusX);
		material.SetFloat("_RadiusY", radiusY);

		Graphics.Blit (source, destination, material);
	}
}

using UnityEngine;

/* This is a complete desaturation that keeps maximum luminosity
 */

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Aubergine/Desaturate")]
public class PP_Desaturate : PostProcessBase {

	public float desaturate = 0.5f;

	/* [1] define the shader
	 * [2] init the opacity units
	 * [3] apply post
	 */

	void Awake() {
		material.SetFloat("_Amount", desaturate);
	}

	void OnEnable () {
		shader = Shader.Find("Hidden/Aubergine/Desaturate");
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		// Sent again every frame so changes to desaturate apply at once; Awake only sets the first
		// value.
		material.SetFloat("_Amount", desaturate);
		Graphics.Blit (source, destination, material);
	}
}

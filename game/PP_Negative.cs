using UnityEngine;

/* Negative shifts the luminosity of the image toward 0.5 and lowers its contrast
 */

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Aubergine/Negative")]
public class PP_Negative : PostProcessBase {
	
	/* [1] define the shader
	 * [2] apply post
	 */

	void OnEnable () {
		// The shader is looked up by name each time the component is enabled.
		shader = Shader.Find("Hidden/Aubergine/Negative");
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, material);
	}
}

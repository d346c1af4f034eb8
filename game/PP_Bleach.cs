using UnityEngine;

/* Bleach bypass shader is used to reduce color saturation in an image while increasing contrast in a way that's similar to 
	* skip developement of traditional photographic emulsions. This is done by pushing a values above 0.5 towards 1, and values 
	* below 0.5 are pushed towards 0.
	*/

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Aubergine/Bleach")]
public class PP_Bleach : PostProcessBase {

	public float opacity = 0.1f;

	/* [1] define the shader
	 * [2] init the opacity units
	 * [3] apply post
	 */

	void Awake() {
		// Sends the starting opacity once, before the first frame.
		material.SetFloat("_Opacity", opacity);
	}

	void OnEnable () {
		shader = Shader.Find("Hidden/Aubergine/Bleach");
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		// Sent again every frame so inspector edits show while the effect runs, in edit mode too.
		material.SetFloat("_Opacity", opacity);
		Graphics.Blit (source, destination, material);
	}
}

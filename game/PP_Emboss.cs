using UnityEngine;

/* The emboss effect is a three dimensional effect where each pixel is replaced by a highlight or shadow depending on colour intensity. 
 * No luma change.
 */

[AddComponentMenu("Image Effects/Aubergine/Emboss")]
[ExecuteInEditMode]
public class PP_Emboss : PostProcessBase {

	/* [1] define the shader
	 * [2] apply post
	 */

	void OnEnable () {
		shader = Shader.Find("Hidden/Aubergine/Emboss");
	}

	/// <summary>
	/// Each rendered frame passes through the emboss material once, with no per-frame settings.
	/// </summary>
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, material);
	}
}

// Stand-in for Unity's standard image-effect assets that the game's cameras carry (ColorCorrectionCurves,
// BloomAndFlares, DepthOfField, ContrastEnhance, AntialiasingAsPostEffect, BlurEffect). Nothing is
// rendered headless, so each effect, while enabled, copies the camera's source image to the destination.
using UnityEngine;

public class ColorCorrectionCurves : MonoBehaviour
{
	void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
}

public class BloomAndFlares : MonoBehaviour
{
	void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
}

public class DepthOfField : MonoBehaviour
{
	void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
}

public class ContrastEnhance : MonoBehaviour
{
	void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
}

public class AntialiasingAsPostEffect : MonoBehaviour
{
	void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
}

public class BlurEffect : MonoBehaviour
{
	void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
}

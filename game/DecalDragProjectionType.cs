using UnityEngine;

public enum DecalDragProjectionType{

	/// <summary>
	/// Direction along which a dragged decal is projected.
	/// </summary>
	AlongEditorCameraRay,
	AlongSurfaceNormal

}

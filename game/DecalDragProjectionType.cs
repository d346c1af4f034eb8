/*
 * Enumerates two drag projections: along the editor camera ray or the surface normal.
 */
using UnityEngine;

public enum DecalDragProjectionType{

	AlongEditorCameraRay,
	AlongSurfaceNormal

}

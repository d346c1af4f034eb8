/*
 * Drives camera effects on whichever object Camera.main returns: iTween shakes at fixed or
 * configurable strengths, black-texture fades, and switches among three assigned camera objects.
 * Each shake coroutine sends Lock to the main camera, starts a position and a rotation shake,
 * waits 0.25 seconds and sends Unlock. The DontRequireReceiver option means a camera without those
 * handlers is not an error. FadeToCamera chains FadeOut, a 0.4 second wait, the camera swap and
 * FadeIn. The three setters change fields that only ShakeCustom reads.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CameraFX : MonoBehaviour
{
	public GameObject camera1;

	public GameObject camera2;

	public GameObject camera3;

	public Texture2D black;

	/// <summary>
	/// Shake length in seconds for ShakeCustom; SetDurationFactor changes it at runtime.
	/// </summary>
	public float durationFactor = 0.3f;

	/// <summary>
	/// Per-axis position amplitude that ShakeCustom passes to iTween.ShakePosition.
	/// </summary>
	public Vector3 positionFactor = new Vector3(0.2f, 0.2f, 0.2f);

	public Vector3 rotationFactor = new Vector3(0.5f, 0.5f, 0.5f);

	/// <summary>
	/// Uses hard-coded amounts equal to the default field values, so setter calls don't change this
	/// shake.
	/// </summary>
	public virtual IEnumerator Shake()
	{
		Camera.main.gameObject.SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
		iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.2f, 0.2f, 0.2f), 0.3f);
		iTween.ShakeRotation(Camera.main.gameObject, new Vector3(0.5f, 0.5f, 0.5f), 0.3f);
		// The wait is fixed at 0.25 seconds and does not follow the shake duration.
		yield return new WaitForSeconds(0.25f);
		Camera.main.gameObject.SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
	}

	public virtual IEnumerator ShakeCustom()
	{
		Camera.main.gameObject.SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
		iTween.ShakePosition(Camera.main.gameObject, positionFactor, durationFactor);
		iTween.ShakeRotation(Camera.main.gameObject, rotationFactor, durationFactor);
		yield return new WaitForSeconds(0.25f);
		Camera.main.gameObject.SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Half the amplitudes of ShakeMedium: 0.1 position and 0.25 rotation per axis over the given
	/// duration.
	/// </summary>
	public virtual IEnumerator ShakeLittle(float duration)
	{
		Camera.main.gameObject.SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
		iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.1f, 0.1f, 0.1f), duration);
		iTween.ShakeRotation(Camera.main.gameObject, new Vector3(0.25f, 0.25f, 0.25f), duration);
		yield return new WaitForSeconds(0.25f);
		Camera.main.gameObject.SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
	}

	public virtual IEnumerator ShakeMedium(float duration)
	{
		Camera.main.gameObject.SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
		iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.2f, 0.2f, 0.2f), duration);
		iTween.ShakeRotation(Camera.main.gameObject, new Vector3(0.5f, 0.5f, 0.5f), duration);
		yield return new WaitForSeconds(0.25f);
		Camera.main.gameObject.SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Strongest preset: 0.5 position and 1 rotation per axis.
	/// </summary>
	public virtual IEnumerator ShakeLot(float duration)
	{
		Camera.main.gameObject.SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
		iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.5f, 0.5f, 0.5f), duration);
		iTween.ShakeRotation(Camera.main.gameObject, new Vector3(1f, 1f, 1f), duration);
		yield return new WaitForSeconds(0.25f);
		Camera.main.gameObject.SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// cameraIndex must be 1, 2 or 3. The new camera takes the current camera's position, and the
	/// swap happens 0.4 seconds into the 0.5 second fade out, before that fade has finished.
	/// </summary>
	public virtual IEnumerator FadeToCamera(int cameraIndex)
	{
		GameObject currentCamera = Camera.main.gameObject;
		GameObject nextCamera = null;
		if (cameraIndex == 1)
		{
			nextCamera = camera1;
		}
		else if (cameraIndex == 2)
		{
			nextCamera = camera2;
		}
		else if (cameraIndex == 3)
		{
			nextCamera = camera3;
		}
		nextCamera.transform.position = currentCamera.transform.position;
		FadeOut();
		yield return new WaitForSeconds(0.4f);
		currentCamera.active = false;
		nextCamera.active = true;
		FadeIn();
	}

	/// <summary>
	/// Same camera selection and position copy as FadeToCamera, but the swap is immediate.
	/// </summary>
	public virtual void SwitchToCamera(int cameraIndex)
	{
		GameObject currentCamera = Camera.main.gameObject;
		GameObject nextCamera = null;
		if (cameraIndex == 1)
		{
			nextCamera = camera1;
		}
		else if (cameraIndex == 2)
		{
			nextCamera = camera2;
		}
		else if (cameraIndex == 3)
		{
			nextCamera = camera3;
		}
		nextCamera.transform.position = currentCamera.transform.position;
		currentCamera.active = false;
		nextCamera.active = true;
	}

	/// <summary>
	/// CameraFadeAdd places the black texture at depth 0, then CameraFadeFrom animates back from
	/// amount 2 over half a second.
	/// </summary>
	public virtual void FadeIn()
	{
		float duration = 0.5f;
		iTween.CameraFadeAdd(black, 0);
		iTween.CameraFadeFrom(2f, duration);
	}

	/// <summary>
	/// Fades the black texture in to amount 1 over half a second.
	/// </summary>
	public virtual void FadeOut()
	{
		float duration = 0.5f;
		iTween.CameraFadeAdd(black, 0);
		iTween.CameraFadeTo(1f, duration);
	}

	/// <summary>
	/// Overloads that take a caller-chosen duration instead of the fixed 0.5 seconds.
	/// </summary>
	public virtual void FadeIn(float duration)
	{
		iTween.CameraFadeAdd(black, 0);
		iTween.CameraFadeFrom(2f, duration);
	}

	public virtual void FadeOut(float duration)
	{
		iTween.CameraFadeAdd(black, 0);
		iTween.CameraFadeTo(1f, duration);
	}

	public virtual void SetDurationFactor(float d)
	{
		durationFactor = d;
	}

	public virtual void SetPositionFactor(Vector3 p)
	{
		positionFactor = p;
	}

	public virtual void SetRotationFactor(Vector3 r)
	{
		rotationFactor = r;
	}
}

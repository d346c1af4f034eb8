/*
 * Third-person orbit camera that follows a child transform named "Suivi" on the player object.
 * LateUpdate turns mouse input into clamped yaw and pitch, builds a goal point behind the target
 * at m_fLeastDistance, and eases position and rotation toward it. The SmoothCameraBuffer
 * coroutine, started in OnEnable, casts a fan of linecasts around the current angles and steps
 * m_fLeastDistance toward the nearest obstacle. The two loops share m_pVec2Ang, m_fLeastDistance
 * and m_fActualDist, and m_bLocked pauses both. Pause, focus and MoveMaxDist lock the camera,
 * narrow its limits or move it directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SandBoxCamera : MonoBehaviour {
	private const string sMOUSE_X = "Mouse X";
	private const string sMOUSE_Y = "Mouse Y";
	private const string sMOUSE_WHEEL = "Mouse ScrollWheel";
	public bool m_bLocked;
	public bool m_bFPSMode;

	//Angular limitations
	public int m_nAngLimitYMin = -10;
	public int m_nAngLimitYMax = 65;
	public int m_nAngLimitXMin = -360;
	public int m_nAngLimitXMax = 360;

	//Mouse Parameters
	public int m_nScrollSpdX = 4;
	public int m_nScrollSpdY = 5;
	public int m_nSmoothBuffRadX = 40;
	public int m_nSmoothBuffRadY = 25;

	public float m_fBobbleStrength = 0.5f;
	public float m_fBobbleLimit = 0.4f;
	/// <summary>
	/// Only its sign is flipped by MovementShake, so the bobble rate per second is
	/// m_fBobbleStrength times 0.4.
	/// </summary>
	[HideInInspector] private float m_fBobbleDir = 0.4f;
	public float m_fDistCamMin = 0.1f;
	public float m_fDistCamMax = 10f;
	public int m_nCamRunDistFactor;

	//Camera movement seek parameters
	public float m_fCamLerpParam = 0.3f;
	public float m_fCamSLerpParam = 0.3f;
	public float m_fCamSpd = 0.4f;

	//Instanciate variables
	[HideInInspector] private float m_fLast = 0;
	[HideInInspector] private Vector2 m_pVec2Ang = Vector2.zero;
	private Vector3 m_pForward;
	private Vector3 m_pVec3Goal;
	/// <summary>
	/// Follow distance used by LateUpdate, stepped by SmoothCameraBuffer and kept between
	/// m_fDistCamMin and m_fDistCamMax plus the run factor.
	/// </summary>
	private float m_fLeastDistance;
	/// <summary>
	/// Measured camera-to-target distance, written only in SmoothCameraBuffer.
	/// </summary>
	private float m_fActualDist;
	public LayerMask m_pMask = -1;
	private Transform m_pRefLookAt;	//Suivi
	/// <summary>
	/// Holds the pitch minimum from before Lock lowered it, so Unlock can restore it.
	/// </summary>
	private int m_nAngLimitYMinBuffer;

	//PUBLICS
	public bool focus;

	//Startup
	private void Start() {
		m_pForward = Vector3.forward;

        // With no player object, m_pRefLookAt stays null and LateUpdate does nothing until
        // Initialize finds the target.
        if(PlayerManager.GetObj())
		  m_pRefLookAt = PlayerManager.GetObj().transform.Find("Suivi");
        else
            return;

		// Starts the camera 2 units behind the target in the target's own back direction.
		transform.position = (m_pRefLookAt.position + m_pRefLookAt.TransformDirection(Vector3.back * 2));
		m_fLeastDistance = m_fDistCamMax;
	}

	//Increase Robustness: Control bugs with camera cycles
	void OnEnable () {
		// Started by name so OnDisable can stop it by name; the Initialize coroutine is not
		// stopped.
		StartCoroutine ("SmoothCameraBuffer");
		StartCoroutine (Initialize ());
	}

	void OnDisable () {
		StopCoroutine ("SmoothCameraBuffer");
	}
	
	public IEnumerator Initialize() {
		return Initialize(false);
	}

	public void Initialize(GameObject target) {
		m_pRefLookAt = target.transform.Find ("Suivi");
		m_pVec2Ang.x = m_pRefLookAt.transform.eulerAngles.y;
		// Yaw matches the target's heading, and pitch is reset to one degree.
		m_pVec2Ang.y = 1;
		m_bLocked = false;
	}
	
	public IEnumerator Initialize(bool p_bAngles) {
		Unlock ();

		yield return new WaitForSeconds(0.1f);

		m_pRefLookAt = PlayerManager.GetObj().transform.Find ("Suivi");

		if(p_bAngles) {
			m_pVec2Ang.x = m_pRefLookAt.transform.eulerAngles.y;
			m_pVec2Ang.y = 1;
		}

        m_bLocked = false;
		yield return null;
	}

	public void LateUpdate() {
		if (m_pRefLookAt == null || m_bLocked || GameManager.paused || GameManager.map || GUIManager.Get().InMenu()) {
			return;
		}
		float fDltTime = Time.deltaTime;
		// Input yaw step is axis times 4 times 0.4, which gives 1.6 degrees per unit. Pitch
		// subtracts mouse Y, so it moves opposite to that axis.
		m_pVec2Ang.x += Input.GetAxis(sMOUSE_X) * m_nScrollSpdX * m_fCamSpd;
		m_pVec2Ang.y -= Input.GetAxis(sMOUSE_Y) * m_nScrollSpdY * m_fCamSpd;

		m_pVec2Ang.x = ClampAngle(m_pVec2Ang.x, m_nAngLimitXMin, m_nAngLimitXMax);
		m_pVec2Ang.y = ClampAngle(m_pVec2Ang.y, m_nAngLimitYMin, m_nAngLimitYMax);

		Quaternion pCamRot = Quaternion.Euler(m_pVec2Ang.y, m_pVec2Ang.x, 0);
		// The goal sits m_fLeastDistance back from the target along the camera's view direction.
		m_pVec3Goal = m_pRefLookAt.position - (pCamRot * m_pForward * m_fLeastDistance);
		// A camera left far away snaps instead of lerping. With a maximum of 10, this happens at
		// 30 or more.
		if(m_fActualDist >= 3f * m_fDistCamMax) {
			transform.position = m_pVec3Goal;
		} else {
            transform.position = m_bFPSMode ? m_pRefLookAt.position : Vector3.Lerp(transform.position, m_pVec3Goal, m_fCamLerpParam);
        }
        transform.rotation = Quaternion.Slerp(transform.rotation, pCamRot, m_fCamSLerpParam);

		Statistics stat = PlayerManager.GetStats();
		// Bobble applies only while running with vertical input and in none of the other listed
		// movement states.
		if(Input.GetAxis("Vertical") != 0 && stat.running)
			if(!stat.jumping && !stat.attacking && !stat.rotating && !stat.flying && !stat.climbing && !stat.balancing) MovementShake(fDltTime);
	}

	private IEnumerator SmoothCameraBuffer() {
		while(true) {
			if(m_bLocked || m_pRefLookAt == null) { 
				yield return new WaitForSeconds(0.1f);
				continue;
			}
			Vector3 pLookAtPos = m_pRefLookAt.position;
			float fNearestDist = m_fDistCamMax;

			//Angle x and center of rotation
			float fCenterX = m_pVec2Ang.x;
			float fCenterY = m_pVec2Ang.y;

			int runFactor = PlayerManager.GetStats ().running ? m_nCamRunDistFactor : 0;

			// With the default radii, pitch offsets -25, -16, -7, 2, 11 and 20 and yaw offsets -40
			// to 38 in steps of 6 give 84 linecasts per pass.
			for(int nAngY = -m_nSmoothBuffRadY; nAngY <= m_nSmoothBuffRadY; nAngY += 9) {
				float fCurrAngY = fCenterY + nAngY;
				for(int nAngX = -m_nSmoothBuffRadX; nAngX <= m_nSmoothBuffRadX; nAngX+=6) {
					// Rows at or below -10 degrees pitch are skipped.
					if(fCurrAngY > -10) {
						//Creating raycast
						Quaternion pQuat = Quaternion.Euler(fCurrAngY, fCenterX + nAngX, 0);
						Vector3 pRayEnd = pLookAtPos - pQuat * m_pForward * (m_fDistCamMax + runFactor);

						RaycastHit pCollisionHit;
						if(Physics.Linecast(pLookAtPos, pRayEnd, out pCollisionHit, m_pMask)) {
							float fHitDist = Vector3.Distance(pLookAtPos, pCollisionHit.point);
							if(fHitDist < fNearestDist) {
								fNearestDist = fHitDist;
							}
						}
					}
				}
			}

			m_fActualDist = Vector3.Distance(transform.position, m_pRefLookAt.position);
			// A dead band of ±m_fCamSpd keeps the distance from oscillating. With distance 10,
			// nearest hit 4 and speed 0.4, it becomes 9.6.
			if(m_fLeastDistance > fNearestDist + m_fCamSpd) {
				m_fLeastDistance -= m_fCamSpd;
			} else if(m_fLeastDistance < fNearestDist - m_fCamSpd) {
				m_fLeastDistance += m_fCamSpd;
			}

			m_fLeastDistance = Mathf.Clamp(m_fLeastDistance, m_fDistCamMin, m_fDistCamMax + runFactor);

			yield return new WaitForSeconds(0.01f);
		}
	}

	private void MovementShake(float p_fDeltaTime) {
		if(m_bLocked) return;
		// Yaw and pitch shift by the same amount. Only pitch is tested against ±m_fBobbleLimit.
		m_pVec2Ang.y += (m_fBobbleDir * p_fDeltaTime * m_fBobbleStrength);
		m_pVec2Ang.x += (m_fBobbleDir * p_fDeltaTime * m_fBobbleStrength);

		if(m_pVec2Ang.y >= m_fBobbleLimit || m_pVec2Ang.y <= -m_fBobbleLimit) {
			// The 0.1 s gate stops the direction flipping every frame while pitch stays past the
			// limit.
			if(Time.time > m_fLast + 0.1f) {
				m_fBobbleDir *= -1;
				m_fLast = Time.time;
			}
		}
	}
	
	private float ClampAngle(float p_fAngle, float p_fMin, float p_fMax) {
		// Only one 360 wrap is applied before clamping. For example, 370 becomes 10, which the
		// default pitch range keeps as 10.
		if (p_fAngle <= -360) {
			p_fAngle += 360;
		} else if (p_fAngle >= 360) {
			p_fAngle -= 360;
		}

		return Mathf.Clamp (p_fAngle, p_fMin, p_fMax);
	}

	public void Pause() {
		// Requires a BlurEffect component on the same object.
		GetComponent<BlurEffect>().enabled = true;
		Lock();
	}

	public void Resume() {
		GetComponent<BlurEffect>().enabled = false;
		Unlock();
	}

	public void Lock() {
		m_bLocked = true;
		string mod = PlayerManager.Get().model;
		// For these models, locking lowers the pitch minimum by 20. Unlock restores the buffer
		// clamped to 0 through max, so -10 comes back as 0.
		if(mod == "Rat" || mod.Contains("Chicken") || mod == "Rabbit") {
			m_nAngLimitYMinBuffer = m_nAngLimitYMin;
			m_nAngLimitYMin -= 20;
		}
	}

	public void Unlock() {
		m_bLocked = false;
		string mod = PlayerManager.Get().model;
		if(mod == "Rat" || mod.Contains("Chicken") || mod == "Rabbit") {
			m_nAngLimitYMin = Mathf.Clamp(m_nAngLimitYMinBuffer, 0, m_nAngLimitYMax);
		}
	}

	public IEnumerator FocusPlayer() {
		focus = true;
		Transform target = PlayerManager.GetObj ().transform;
		while (focus) {
			// Each frame while focus holds, yaw is limited to ±20 degrees around the player's
			// heading.
			m_nAngLimitXMin = (int)target.rotation.eulerAngles.y - 20;
			m_nAngLimitXMax = (int)target.rotation.eulerAngles.y + 20;
			yield return null;
		}
	}

	public IEnumerator UnfocusPlayer() {
		focus = false;
		// Yields once before restoring, giving the focus loop, which rechecks the flag after each
		// yield, a frame to exit.
		yield return null;
		m_nAngLimitXMin = -360;
		m_nAngLimitXMax = 360;
	}

	public IEnumerator MoveMaxDist() {
		// Searches distances from the maximum down by 1, pitch steps of 3 degrees, and full yaw
		// turns of 3 degrees. The first unobstructed linecast places the camera, and the camera
		// stays locked afterward.
		Vector3 pos = m_pRefLookAt.position;
		Lock ();
		int deg = 3;
		Quaternion pitchStep = Quaternion.AngleAxis (-deg, new Vector3 (-1, 0, 1)), yawStep = Quaternion.AngleAxis (deg, Vector3.up);
		Vector3 pOffset = (Quaternion.AngleAxis (m_nAngLimitYMax, new Vector3 (-1, 0, 1)) * m_pRefLookAt.forward).normalized;
		for(float i = m_fDistCamMax; i > 0; i--) {
			for(int x = m_nAngLimitYMax; x >= m_nAngLimitYMax / 2; x -= deg) {
				pOffset = pitchStep * pOffset;
				for(int y = 360; y > 0; y -= deg) {
					// The offset is renormalised and rescaled to the current distance at each yaw
					// step.
					pOffset = yawStep * pOffset.normalized * i;
					RaycastHit pCollisionHit;
					if(!Physics.Linecast(pos, pos - pOffset, out pCollisionHit, m_pMask)) {
						transform.position = pos - pOffset;
						transform.LookAt(pos, Vector3.up);
						m_fLeastDistance = i;
                        yield break;
					}
				}
			}
		}
		// Reached only if every tested linecast hit something.
		Debug.LogError ("We shouldn't end up here!");
    }
}

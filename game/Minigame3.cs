/*
 * Runs a dart throw driven by one key. StartGame resets the aim and score and spawns the first
 * dart. The X marker then sweeps in OnGUI until a key press freezes it and starts the Y marker,
 * and a second press freezes Y and starts Shoot. Shoot raycasts from the aimed screen point and
 * flies the current dart there over fifteen frames. It then spawns the next dart and restarts the
 * aim or, with no darts left, starts StopGame, which shows the points, destroys every dart and
 * raises the win or lose event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class Minigame3 : MonoBehaviour
{
	public int points;

	public int pointsToWin = 100;

	public KeyCode key = KeyCode.Space;

	public int dartAmount = 3;

	public int speedX = 8;

	public int speedY = 10;

	public int sizeX = 15;

	public int sizeY = 20;

	public Collider[] areasCollider = new Collider[6];

	public int[] areasPoints = (new int[6]
	{
		100,
		50,
		25,
		10,
		5,
		1
	});

	public AudioClip[] audioThrow;

	public Texture2D markerX;

	public Texture2D markerY;

	public GameObject dart;

	public GUISkin guiskin;

	public string[] traductionsPoint;

	private float currentX;

	private float currentY;

	private int directionX;

	private int directionY;

	private bool playing;

	private bool shooting;

	private bool runningX;

	private bool runningY;

	private List<GameObject> _darts;

	private int dartLeft;

	private string gText;

	public Minigame3()
	{
		currentX = 50f;
		currentY = 50f;
		directionX = 1;
		directionY = 1;
		traductionsPoint = new string[12];
		gText = string.Empty;
	}

	public void StartGame()
	{
		playing = true;
		shooting = false;
		runningX = true;
		runningY = false;
		currentX = 50f;
		currentY = 50f;
		directionX = 1;
		directionY = 1;
		points = 0;
		dartLeft = dartAmount;
		// Capacity is only a sizing hint; SpawnDart adds one dart per throw and StopGame destroys
		// them all.
		_darts = new List<GameObject>(checked(dartAmount + 1));
		((Collider)GameObject.Find("triggerStart").GetComponent(typeof(Collider))).enabled = false;
		SpawnDart();
	}

	public IEnumerator StopGame()
	{
		playing = false;
		runningX = false;
		runningY = false;
		// The score text appears one second after the last throw, and the darts are removed two
		// seconds after that.
		yield return new WaitForSeconds(1f);
		string text = traductionsPoint[OptionManager.Get().GetLanguageIndex()];
		// The language's text gets the score in place of %PTS%; an entry without that marker shows
		// no number.
		text = text.Replace("%PTS%", points.ToString());
		StartCoroutine_Auto(ShowGUIText(text));
		yield return new WaitForSeconds(2f);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_darts);
		while (enumerator.MoveNext())
		{
			object obj = enumerator.Current;
			if (!(obj is GameObject))
			{
				obj = RuntimeServices.Coerce(obj, typeof(GameObject));
			}
			GameObject thrownDart = (GameObject)obj;
			UnityEngine.Object.Destroy(thrownDart);
			UnityRuntimeServices.Update(enumerator, thrownDart);
		}
		((Collider)GameObject.Find("triggerStart").GetComponent(typeof(Collider))).enabled = true;
		CallEvent("dartsDisable");
		// A score equal to pointsToWin counts as a win.
		if (points >= pointsToWin)
		{
			CallEvent("win");
			AudioPlayer.Get().PlayAudio(ContentManager.Get().soundVictory, 1f);
		}
		else
		{
			CallEvent("lose");
			AudioPlayer.Get().PlayAudio(ContentManager.Get().soundDefeat, 1f);
		}
	}

	public void Update()
	{
		// shooting blocks the key while a dart is in flight, so no new aim step starts until Shoot
		// resets the markers.
		if (playing && !shooting && Input.GetKeyDown(key))
		{
			if (runningX)
			{
				runningX = false;
				runningY = true;
			}
			else if (runningY)
			{
				runningY = false;
				if (dartLeft > 0)
				{
					StartCoroutine_Auto(Shoot());
				}
			}
		}
	}

	public void OnGUI()
	{
		if (!GameManager.paused && !GUIManager.Get().InMenu())
		{
			if (gText != string.Empty)
			{
				GUI.skin = guiskin;
				GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(46f, 20f, 10f, 10f), gText, "MessageText");
			}
			if (playing)
			{
				GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(currentX - 2.5f, 65f, 5f, 10f), markerX);
				if (runningX)
				{
					currentX += Time.deltaTime * speedX * directionX;
				}
				// sizeX / 2 is integer division, so sizeX 15 bounds the marker to 43..57; past a
				// bound it is clamped back and its direction flips, giving a back-and-forth sweep.
				if (currentX > checked(50 + sizeX / 2) || currentX < checked(50 - sizeX / 2))
				{
					currentX = Mathf.Clamp(currentX, checked(50 - sizeX / 2), checked(50 + sizeX / 2));
					directionX = checked(directionX * -1);
				}
				GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(35f, currentY - 3.5f, 6f, 7f), markerY);
				if (runningY)
				{
					currentY += Time.deltaTime * speedY * directionY;
				}
				if (currentY > checked(50 + sizeY / 2) || currentY < checked(50 - sizeY / 2))
				{
					currentY = Mathf.Clamp(currentY, checked(50 - sizeY / 2), checked(50 + sizeY / 2));
					directionY = checked(directionY * -1);
				}
			}
		}
	}

	private IEnumerator Shoot()
	{
		shooting = true;
		// currentX and currentY are screen percentages with Y counted from the top, as GUI draws
		// them, while ScreenPointToRay counts Y from the bottom, hence the flip; 50, 50 aims
		// through the screen centre.
		Vector3 screenPoint = new Vector3(Screen.width / 100f * currentX, Screen.height - Screen.height / 100f * currentY, 1f);
		Vector3 hitPoint = Vector3.zero;
		Ray aimRay = Camera.main.ScreenPointToRay(screenPoint);
		RaycastHit hit;
		// If the ray hits nothing, hitPoint stays at the world origin and the dart flies toward
		// it.
		if (Physics.Raycast(aimRay, out hit, float.PositiveInfinity))
		{
			hitPoint = hit.point;
		}
		AudioPlayer.Get().PlayAudio(audioThrow[UnityEngine.Random.Range(0, audioThrow.Length)], 1f);
		// The offset is applied in camera space, shifting the aim point slightly right, down and
		// forward relative to the view.
		hitPoint += CameraObj().TransformDirection(Vector3.right * 0.1f + Vector3.down * 0.05f + Vector3.forward * 0.05f);
		Dart().LookAt(hitPoint);
		Vector3 step = (hitPoint - Dart().position) / 15f;
		// Integer Range excludes its maximum, so a throw spins 46 to 49 degrees a frame, 690 to
		// 735 degrees over the flight.
		float spinAngle = UnityEngine.Random.Range(46, 50);
		// Each frame covers one fifteenth of the way, so the dart reaches hitPoint after exactly
		// 15 frames at any frame rate.
		for (int stepIndex = 0; stepIndex < 15; stepIndex = checked(stepIndex + 1))
		{
			Dart().position = Dart().position + step;
			Dart().Rotate(new Vector3(spinAngle, 0f, 0f));
			yield return null;
		}
		yield return new WaitForSeconds(0.25f);
		dartLeft = Mathf.Clamp(checked(dartLeft - 1), 0, dartAmount);
		if (dartLeft == 0)
		{
			StartCoroutine_Auto(StopGame());
		}
		else
		{
			SpawnDart();
		}
		// The aim restarts on X even after the last dart, but StopGame has already cleared
		// playing, so the markers are no longer drawn.
		runningX = true;
		runningY = false;
		shooting = false;
	}

	private Transform CameraObj()
	{
		return Camera.main.transform;
	}

	private Transform Dart()
	{
		// The newest dart is the one being thrown; this needs at least one dart in the list, which
		// StartGame provides.
		return _darts[checked(_darts.Count - 1)].transform;
	}

	private void CallEvent(string @event)
	{
		EventManager.Get().HandleEvent(@event);
	}

	private void SpawnDart()
	{
		// Each dart appears 0.75 to the right of and 0.75 ahead of the camera, facing the way the
		// camera does.
		Vector3 position = CameraObj().position + CameraObj().TransformDirection(new Vector3(0.75f, 0f, 0.75f));
		Quaternion rotation = CameraObj().rotation;
		_darts.Add((GameObject)Instantiate(dart, position, rotation));
	}

	public IEnumerator ShowGUIText(string text)
	{
		gText = text;
		yield return new WaitForSeconds(0.99f);
		gText = string.Empty;
	}
}

/*
 * Runs a key-mashing race along a waypoint path against an NPC opponent. StartGame is a coroutine:
 * it places the player, spawns the opponent beside it, counts down on screen and then sets
 * playing. While playing, Update steers the player toward its current waypoint at a speed that
 * MoveForward raises and that decays every frame. Reaching the last waypoint decides the result,
 * calls StopGame and raises the win or lose event. StopGame destroys the spawned opponent and
 * re-enables chickengate.
 */
using System;
using System.Collections;
using static GameSpecific;
using UnityEngine;
[Serializable]
public class Minigame2 : MonoBehaviour
{
	public float speedMax = 10f;

	public int stepRotation;

	public float deceleration = 4f;

	public float accelerationGood = 2f;

	public float accelerationWrong = -0.5f;

	public int countdown = 5;

	public KeyCode key1 = KeyCode.LeftArrow;

	public KeyCode key2 = KeyCode.RightArrow;

	public GameObject opponent;

	public GameObject chickengate;

	public GUISkin guiskin;

	private GameObject player;

	private CharacterController ctrl;

	private CharacterController ctrlO;

	private bool playing;

	private float speed;

	private KeyCode lastKey;

	private int index;

	private string gText;

	public Minigame2()
	{
		gText = string.Empty;
	}

	public IEnumerator StartGame()
	{
		player = PlayerManager.GetObj();
		ctrl = (CharacterController)player.GetComponent(typeof(CharacterController));
		chickengate.active = false;
		Vector3 p1 = new Vector3(1545f, 223.5f, 1465f);
		Vector3 p2 = p1 + player.transform.TransformDirection(Vector3.right * 3f);
		Quaternion rot = new Quaternion(0f, 0.9f, 0f, 0.45f);
		player.transform.position = p1;
		player.transform.rotation = rot;
		GameObject _opponent = (GameObject)Instantiate(opponent, p2, rot);
		ctrlO = (CharacterController)_opponent.GetComponent(typeof(CharacterController));
		((NPC)_opponent.GetComponent(typeof(NPC))).Lockdown(new CreatureLockdown("Minigame", checked(countdown + 1)));
		Camera.main.gameObject.SendMessage("FocusPlayer");
		player.animation.CrossFade("idle1");
		playing = false;
		// With countdown 5 this shows 5, 4, 3, 2, 1 and then GO!, one per second, so playing
		// starts after six seconds.
		int i = countdown;
		while (i > -1)
		{
			string t = ((i != 0) ? i.ToString() : "GO!");
			StartCoroutine_Auto(ShowGUIText(t));
			yield return new WaitForSeconds(1f);
			i = checked(i - 1);
		}
		playing = true;
		((NPC)_opponent.GetComponent(typeof(NPC))).RemoveLockdown("Minigame");
	}

	public void StopGame()
	{
		index = 0;
		playing = false;
		Camera.main.gameObject.SendMessage("UnfocusPlayer");
		UnityEngine.Object.Destroy(ctrlO.gameObject);
		chickengate.active = true;
	}

	public void Update()
	{
		if (!playing)
		{
			return;
		}
		// A constant downward move keeps the controller pressed to the ground, since the steering
		// move below follows a target flattened to the player's height.
		ctrl.Move(Vector3.down * Time.deltaTime * 10f);
		Vector3 target = ((Player)player.GetComponent(typeof(Player))).statistics.waypoints[index].waypoint;
		// Flattening the target makes the 1-unit arrival check a horizontal distance.
		target.y = player.transform.position.y;
		if (Vector3.Distance(target, player.transform.position) < 1f)
		{
			if (index < checked(((Player)player.GetComponent(typeof(Player))).statistics.waypoints.Length - 1))
			{
				index = checked(index + 1);
			}
			else
			{
				// At the last waypoint the race ends: won unless the opponent already stands at its
				// own last waypoint, within the distance at which its walk counts a waypoint reached.
				Waypoint[] path = ((NPC)ctrlO.GetComponent(typeof(NPC))).statistics.waypoints;
				Vector3 end = path[checked(path.Length - 1)].waypoint;
				end.y = ctrlO.transform.position.y;
				string result = ((Vector3.Distance(end, ctrlO.transform.position) < ((NPC)ctrlO.GetComponent(typeof(NPC))).statistics.rangeMinimum) ? "loseMinigame2" : "winMinigame2");
				StopGame();
				EventManager.Get().HandleEvent(result);
				return;
			}
		}
		// LookAt is used only to read the yaw toward the target; the old rotation is restored so
		// the turn can be limited to 100 degrees a second.
		Quaternion rotation = player.transform.rotation;
		player.transform.LookAt(target);
		float y = player.transform.eulerAngles.y;
		player.transform.rotation = rotation;
		float yaw = Mathf.MoveTowardsAngle(player.transform.eulerAngles.y, y, Time.deltaTime * 100f);
		Vector3 eulerAngles = player.transform.eulerAngles;
		eulerAngles.y = yaw;
		player.transform.eulerAngles = eulerAngles;
		ctrl.Move((target - player.transform.position).normalized * Time.deltaTime * speed);
		if (Input.GetKeyDown(key1))
		{
			MoveForward(key1);
		}
		if (Input.GetKeyDown(key2))
		{
			MoveForward(key2);
		}
		// With deceleration 4, speed drops by 4 each second without presses and stays between 0
		// and speedMax.
		speed = Mathf.Clamp(speed - Time.deltaTime * deceleration, 0f, speedMax);
	}

	private void MoveForward(KeyCode key)
	{
		// Alternating keys add accelerationGood and repeating one subtracts: from speed 3, right
		// then left gives 5, and left again gives 4.5. lastKey starts as KeyCode.None, so the
		// first press counts as alternating.
		float acceleration = ((key != lastKey) ? accelerationGood : accelerationWrong);
		speed = Mathf.Clamp(speed + acceleration, 0f, speedMax);
		// key1 turns the player by -stepRotation degrees and key2 by +stepRotation, on top of the
		// steering in Update.
		float yaw = player.transform.eulerAngles.y + checked(stepRotation * ((key != key1) ? 1 : (-1)));
		Vector3 eulerAngles = player.transform.eulerAngles;
		eulerAngles.y = yaw;
		player.transform.eulerAngles = eulerAngles;
		// With speedMax 10, speeds up to 5 play walk1 and faster ones play run.
		if (!(speed > speedMax * 0.5f))
		{
			player.animation.CrossFade("walk1");
		}
		else
		{
			player.animation.CrossFade("run");
		}
		// Cancelling first restarts the 0.25-second timer on each press, so idle1 only returns
		// after a quarter second without presses.
		CancelInvoke("StopWalk");
		Invoke("StopWalk", 0.25f);
		lastKey = key;
	}

	protected void StopWalk()
	{
		player.animation.CrossFade("idle1");
	}

	private IEnumerator ShowGUIText(string text)
	{
		gText = text;
		// At 0.99 seconds each countdown text clears just before the next one is set a second
		// later.
		yield return new WaitForSeconds(0.99f);
		gText = string.Empty;
	}

	public void OnGUI()
	{
		GUI.skin = guiskin;
		GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(45.0f, 45.0f, 10.0f, 10.0f), gText, "MessageText");
	}
}

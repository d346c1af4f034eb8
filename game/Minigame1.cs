/*
 * Runs an arrow-key rhythm contest against a scripted opponent. StartGame resets scores and arrow
 * lists and sets playing. Update then spawns an arrow every rate seconds and moves each one down
 * the screen. The arrow inside the hit window sets the key to press: that key scores a Drink, and
 * any other arrow key plays a Fail. Each frame the opponent also rolls against opponentSkill for
 * the current arrow, and whichever side first reaches requiredPoints starts Victory or Defeat
 * before StopGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class Minigame1 : MonoBehaviour
{
	public int opponentSkill = 80;

	public int requiredPoints = 50;

	public float rate = 1.25f;

	public int range = 5;

	public int speed = 10;

	public int boardWidth = 40;

	public AudioSource audioPlayer;

	public KeyCode[] keys;

	public Texture2D[] imgs;

	public GameObject player;

	public GameObject opponent;

	public AudioClip soundSuccess;

	public AudioClip soundFailure;

	public string[] traductionsPlayer;

	public string[] traductionsOpponent;

	private bool playing;

	private int playerPoints;

	private int opponentPoints;

	private KeyCode rightKey;

	private int totalSpawn;

	private float nextSpawn;

	private List<int> spawns;

	private List<Vector2> spawnsPosition;

	private int currentTurn;

	private List<int> opponentTurns;

	public Minigame1()
	{
		// Index order matches the arrow values 0 to 3 drawn by Spawn, so keys[spawns[i]] and
		// imgs[spawns[i]] name the same direction.
		keys = (new KeyCode[4]
		{
			KeyCode.UpArrow,
			KeyCode.DownArrow,
			KeyCode.LeftArrow,
			KeyCode.RightArrow
		});
		imgs = new Texture2D[4];
		// Both label arrays are indexed by OptionManager's language index in OnGUI, so each needs
		// an entry for every index it can return.
		traductionsPlayer = new string[12];
		traductionsOpponent = new string[12];
		spawns = new List<int>();
		spawnsPosition = new List<Vector2>();
		opponentTurns = new List<int>();
	}

	public void StartGame()
	{
		playerPoints = 0;
		opponentPoints = 0;
		currentTurn = 0;
		totalSpawn = 0;
		nextSpawn = Time.time;
		spawns = new List<int>();
		spawnsPosition = new List<Vector2>();
		opponentTurns = new List<int>();
		playing = true;
	}

	public void StopGame()
	{
		playerPoints = 0;
		opponentPoints = 0;
		playing = false;
		EventManager.Get().HandleEvent("disableMinigame");
	}

	private IEnumerator Victory()
	{
		// An infinite nextSpawn stops Update from spawning, and the empty list takes every arrow
		// out of drawing and scoring while the animations play.
		nextSpawn = float.PositiveInfinity;
		spawns = new List<int>();
		player.animation.CrossFade("victory");
		opponent.animation.CrossFade("drinkfail");
		// StopGame and the result event wait for one and a half times the length of the victory
		// clip.
		yield return new WaitForSeconds(player.animation["victory"].clip.length * 1.5f);
		StopGame();
		EventManager.Get().HandleEvent("winMinigame1");
		AudioPlayer.Get().PlayAudio(ContentManager.Get().soundVictory, 1f);
	}

	private IEnumerator Defeat()
	{
		nextSpawn = float.PositiveInfinity;
		spawns = new List<int>();
		opponent.animation.CrossFade("victory");
		player.animation.CrossFade("drinkfail");
		yield return new WaitForSeconds(opponent.animation["victory"].clip.length * 1.5f);
		StopGame();
		EventManager.Get().HandleEvent("loseMinigame1");
		AudioPlayer.Get().PlayAudio(ContentManager.Get().soundDefeat, 1f);
	}

	public void OnGUI()
	{
		if (playing)
		{
			GUI.skin = GUIManager.Get().guiSkin;
			if (totalSpawn > 0)
			{
				string playerLabel = traductionsPlayer[OptionManager.Get().GetLanguageIndex()];
				string opponentLabel = traductionsOpponent[OptionManager.Get().GetLanguageIndex()];
				// Percentages use integer division before formatting, so 7 points over 9 arrows
				// gives 700 / 9 = 77 and shows 77%; the totalSpawn check keeps the divisor
				// nonzero.
				GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(10.0f, 10.0f, 20.0f, 5.0f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(playerLabel, " : "), playerPoints), " ("), (checked(playerPoints * 100) / totalSpawn).ToString("f0")), "%)"), "MessageText");
				GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(10.0f, 15.0f, 20.0f, 5.0f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(opponentLabel, " : "), opponentPoints), " ("), (checked(opponentPoints * 100) / totalSpawn).ToString("f0")), "%)"), "MessageText");
			}
			for (int i = 0; i < spawns.Count; i = checked(i + 1))
			{
				GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(spawnsPosition[i].x, spawnsPosition[i].y, 5f, 5f), imgs[spawns[i]]);
			}
		}
	}

	public void Update()
	{
		if (!playing)
		{
			return;
		}
		if (Time.time > nextSpawn)
		{
			Spawn();
		}
		if (Input.GetKeyDown(KeyCode.F8))
		{
			StopGame();
			// An aborted game ends here, so no roll or key below can still win or lose it.
			return;
		}
		rightKey = KeyCode.None;
		currentTurn = 0;
		// When several arrows sit in the window, the highest index sets rightKey and currentTurn;
		// with none, rightKey stays None and currentTurn 0.
		for (int i = 0; i < spawns.Count; i = checked(i + 1))
		{
			// Arrows move here, once a frame, rather than in OnGUI, which Unity calls several times
			// per frame.
			spawnsPosition[i] = new Vector2(spawnsPosition[i].x, spawnsPosition[i].y + Time.deltaTime * speed);
			if (spawnsPosition[i].y > 75 && spawnsPosition[i].y < 75 + range)
			{
				rightKey = keys[spawns[i]];
				currentTurn = i;
			}
		}
		// The opponent rolls at most once per arrow index, because OpponentPlay records each
		// currentTurn it has handled.
		OpponentPlay();
		if (Input.GetKeyDown(rightKey))
		{
			// The arrow drunk leaves the window for the bottom of the screen, so it scores once and
			// keeps its index for the opponent's turns.
			spawnsPosition[currentTurn] = new Vector2(spawnsPosition[currentTurn].x, 100f);
			Drink();
			return;
		}
		foreach (KeyCode key in keys)
		{
			// Any arrow key other than rightKey is a miss, including every arrow press while no
			// arrow is in the window.
			if (Input.GetKeyDown(key) && key != rightKey)
			{
				Fail();
			}
		}
	}

	private void Spawn()
	{
		// With requiredPoints 50 the lists are cleared once they hold 251 arrows; totalSpawn is
		// not reset, so the percentages still count every arrow spawned.
		if (spawns.Count > checked(requiredPoints * 5))
		{
			currentTurn = 0;
			spawns = new List<int>();
			spawnsPosition = new List<Vector2>();
			opponentTurns = new List<int>();
		}
		int arrow = UnityEngine.Random.Range(0, 100);
		arrow = ((arrow < 25) ? 0 : ((arrow < 50) ? 1 : ((arrow < 75) ? 2 : 3)));
		totalSpawn = checked(totalSpawn + 1);
		spawns.Add(arrow);
		// Integer Random.Range excludes its maximum, so boardWidth 40 gives x from 30 to 69, a
		// band centred on the screen.
		spawnsPosition.Add(new Vector2(checked(UnityEngine.Random.Range((100 - boardWidth) / 2, (100 - boardWidth) / 2 + boardWidth)), 0f));
		nextSpawn = Time.time + rate;
	}

	private void Drink()
	{
		playerPoints = checked(playerPoints + 1);
		if (playerPoints >= requiredPoints)
		{
			StartCoroutine_Auto(Victory());
			return;
		}
		// Rolls 0 to 20, which is 21 of the 100, pick the second success animation; Rewind makes
		// repeated drinks replay the clip from its start.
		int variant = ((UnityEngine.Random.Range(0, 100) <= 20) ? 2 : 1);
		player.animation.Rewind(RuntimeServices.op_Addition("drinksuccess", variant));
		player.animation.CrossFade(RuntimeServices.op_Addition("drinksuccess", variant));
		audioPlayer.clip = soundSuccess;
		audioPlayer.Play();
	}

	private void Fail()
	{
		player.animation.Rewind("drinkfail");
		player.animation.CrossFade("drinkfail");
		audioPlayer.clip = soundFailure;
		audioPlayer.Play();
	}

	private void OpponentPlay()
	{
		// opponentTurns is cleared only by StartGame and by the list reset in Spawn, so after that
		// reset each index can be rolled again.
		if (opponentTurns.Contains(currentTurn))
		{
			return;
		}
		opponentTurns.Add(currentTurn);
		if (UnityEngine.Random.Range(0, 100) < opponentSkill)
		{
			opponentPoints = checked(opponentPoints + 1);
			if (opponentPoints >= requiredPoints)
			{
				StartCoroutine_Auto(Defeat());
				return;
			}
			int variant = ((UnityEngine.Random.Range(0, 100) <= 20) ? 2 : 1);
			opponent.animation.Rewind(RuntimeServices.op_Addition("drinksuccess", variant));
			opponent.animation.CrossFade(RuntimeServices.op_Addition("drinksuccess", variant));
		}
		else
		{
			opponent.animation.Rewind("drinkfail");
			opponent.animation.CrossFade("drinkfail");
		}
	}
}

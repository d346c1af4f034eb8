/*
 * Builds a level-selection room whose eight planes, PlaneBG1 to PlaneBG8, show saved screenshots
 * for the current profile. Planes without a file lose their LoadLevelPanel, so they cannot start a
 * load. Awake then spawns the player's model from Resources, makes it a Player with reset state
 * and this component's speeds, and initializes the main camera. Update watches the distance from
 * the spawn point. TeleportBack returns the player there under a lockdown with an effect.
 */
using System;
using System.Collections;
using System.IO;
using Boo.Lang.Runtime;
using static GameSpecific;
using UnityEngine;

[Serializable]
public class LoadLevelManager : MonoBehaviour
{
	/// <summary>
	/// Indexed 0 to 7 for slots 1 to 8; LoadImage fills entry i-1 for plane i.
	/// </summary>
	private Texture2D[] images = new Texture2D[8];

	private MeshRenderer[] planes = new MeshRenderer[8];

	public float speedWalk = 1f;

	public float speedRun = 2.5f;

	private GameObject player;

	private bool teleporting;

	public virtual void Awake()
	{
		string[] games = LevelManager.Get().RetrieveGames();
		int[] slots = LevelManager.Get().RetrieveSlots();
		for (int i = 1; i <= 8; i = checked(i + 1))
		{
			GameObject plane = GameObject.Find(RuntimeServices.op_Addition("PlaneBG", i));
			// The file checked is persistentDataPath/profile-i.png, e.g. profile-3.png for
			// PlaneBG3.
			if (File.Exists(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/"), LevelManager.Get().profile), "-"), i), ".png")))
			{
				// StartCoroutine runs LoadImage up to its first yield, so images[i-1] already
				// holds the placeholder texture when it is assigned below. The download later
				// fills that same texture.
				StartCoroutine_Auto(LoadImage(i));
				planes[checked(i - 1)] = (MeshRenderer)plane.GetComponent(typeof(MeshRenderer));
				planes[i - 1].material.mainTexture = images[i - 1];
			}
			else
			{
				// Without its panel, the plane no longer starts a load when the player enters it.
				UnityEngine.Object.Destroy((LoadLevelPanel)plane.GetComponent(typeof(LoadLevelPanel)));
			}
		}
		string model = PlayerManager.Get().model;
		GameObject prefab = Resources.Load(RuntimeServices.op_Addition("Creatures/", model)) as GameObject;
		// Spawn point (0, 5.75, 0) is also the centre Update measures from and where TeleportBack
		// returns the player.
		player = UnityEngine.Object.Instantiate(prefab, new Vector3(0f, 5.75f, 0f), Quaternion.identity) as GameObject;
		// Turns the player 180 degrees around the vertical axis; the camera gets the same turn at
		// the end.
		float y = player.transform.eulerAngles.y + 180f;
		Vector3 rotation = player.transform.eulerAngles;
		rotation.y = y;
		player.transform.eulerAngles = rotation;
		UnityEngine.Object.Destroy((AudioListener)player.GetComponent(typeof(AudioListener)));
		// The spawned model gets a Player only when none is registered, seeded with a clone of its
		// NPC statistics.
		if (PlayerManager.GetScript() == null)
		{
			player.AddComponent(typeof(Player));
			((Player)player.GetComponent(typeof(Player))).statistics = ((NPC)player.GetComponent(typeof(NPC))).statistics.GetClone();
		}
		// The reset below clears lockdowns and action flags and applies this component's walk and
		// run speeds.
		player.tag = "Player";
		player.name = player.name.Replace("(Clone)", string.Empty);
		((Player)player.GetComponent(typeof(Player))).statistics.lockdowns = new CreatureLockdown[0];
		((Player)player.GetComponent(typeof(Player))).statistics.dead = false;
		((Player)player.GetComponent(typeof(Player))).statistics.attacking = false;
		((Player)player.GetComponent(typeof(Player))).statistics.jumping = false;
		((Player)player.GetComponent(typeof(Player))).statistics.flying = false;
		((Player)player.GetComponent(typeof(Player))).statistics.climbing = false;
		((Player)player.GetComponent(typeof(Player))).statistics.holding = false;
		((Player)player.GetComponent(typeof(Player))).statistics.blocking = false;
		((Player)player.GetComponent(typeof(Player))).statistics.speedWalk = speedWalk;
		((Player)player.GetComponent(typeof(Player))).statistics.speedRun = speedRun;
		// NPC is removed only after its statistics were copied.
		UnityEngine.Object.Destroy((NPC)player.GetComponent(typeof(NPC)));
		Camera.main.gameObject.SendMessage("Initialize");
		float cameraY = Camera.main.transform.eulerAngles.y + 180f;
		Vector3 cameraRotation = Camera.main.transform.eulerAngles;
		cameraRotation.y = cameraY;
		Camera.main.transform.eulerAngles = cameraRotation;
	}

	public virtual void Update()
	{
		// Beyond 45 units, e.g. at distance 50, this starts TeleportBack every frame; the
		// teleporting flag makes every extra start exit at once.
		if ((bool)player && !(Vector3.Distance(player.transform.position, new Vector3(0f, 5.75f, 0f)) <= 45f))
		{
			StartCoroutine_Auto(TeleportBack());
		}
	}

	private IEnumerator LoadImage(int index)
	{
		WWW www = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("file://", Application.persistentDataPath), "/"), LevelManager.Get().profile), "-"), index), ".png"));
		// 1024x1024 RGB24 placeholder without mipmaps; LoadImageIntoTexture later replaces its
		// contents with the file.
		images[checked(index - 1)] = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
		while (!www.isDone)
		{
			yield return null;
		}
		www.LoadImageIntoTexture(images[checked(index - 1)]);
	}

	private IEnumerator TeleportBack()
	{
		if (teleporting)
		{
			yield break;
		}
		teleporting = true;
		// An infinite-length lockdown named TeleportBack stays until it is removed by that name
		// after the 3.5 second wait.
		PlayerManager.GetScript().Lockdown(new CreatureLockdown("TeleportBack", float.PositiveInfinity));
		UnityEngine.Object.Instantiate(ContentManager.Get().transformation, player.transform.position, Quaternion.identity);
		PlayerManager.GetScript().Animate("energize");
		yield return new WaitForSeconds(3.5f);
		player.transform.position = new Vector3(0f, 5.75f, 0f);
		PlayerManager.GetScript().RemoveLockdown("TeleportBack");
		teleporting = false;
	}
}

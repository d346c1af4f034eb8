/*
 * Keeps game-wide state in one persistent component: a static singleton, cached results of the
 * other managers' Get() calls, and static flags for pause, map, multiplayer, PvP and host that any
 * script can read. Awake caches the managers and loads the saved language, and Start keeps only
 * this instance across scene loads. Each frame, Update handles cursor locking and listener volume,
 * then runs timed jobs: it reapplies options every 2.5 seconds and restores items every 7.5
 * seconds. It skips these in a fixed list of menu, loading and cut-scene scenes. TogglePause and
 * ToggleMap both set Time.timeScale, so closing the map while paused leaves time frozen.
 */
using System;
using UnityEngine;
using System.Collections;
[Serializable]
public class GameManager : MonoBehaviour
{
	public static string gamemode = string.Empty;

	private static GameManager singleton;

	[HideInInspector]
	public ContentManager content;

	[HideInInspector]
	public EventManager events;

	[HideInInspector]
	public GUIManager gui;

	[HideInInspector]
	public LevelManager levels;

	[HideInInspector]
	public OptionManager options;

	[HideInInspector]
	public PlayerManager player;

	[HideInInspector]
	public QuestManager quests;

	public static bool debug;

	public static bool paused;

	/// <summary>
	/// ToggleMap sets this flag and TogglePause clears it.
	/// </summary>
	public static bool map;

	/// <summary>
	/// Update recomputes this every frame from the scene name, so any value assigned elsewhere
	/// lasts at most one frame.
	/// </summary>
	public static bool multiplayer;

	public static bool pvp;

	public static bool host;

	public static double networkTime;

	public int targetFrameRate;

	public bool rememberProfile;

	[HideInInspector]
	public string regex;

	[HideInInspector]
	public System.Text.RegularExpressions.Regex regexer;

	private AudioListener listener;

	private GameObject cameraObject;

	/// <summary>
	/// Counts frames since the GUI was last in a menu. The cursor locks only once this reaches 2,
	/// so it stays free for the first frame after a menu closes.
	/// </summary>
	private int lastMenu;

	private float nextOptionsUpdate;

	private float nextItemUpdate;

	private float nextListenerSearch;

	/// <summary>
	/// Gates UpdateOptions. When false, the 2.5-second timer still advances but nothing is applied.
	/// </summary>
	public bool UPDOPTIONS;
	public GameManager()
	{
		// A value of -1 leaves the frame rate at the platform default when Awake and Start pass it
		// to Application.targetFrameRate.
		targetFrameRate = -1;
		rememberProfile = true;
		// The pattern matches any single ASCII letter or digit. Start rebuilds regexer from this
		// string, so a changed pattern takes effect there.
		regex = "[a-zA-Z0-9]";
		regexer = new System.Text.RegularExpressions.Regex(regex);
		// Starting at -100 makes the first Update check pass at once. nextOptionsUpdate stays 0,
		// so the options first apply once Time.time passes 0.
		nextItemUpdate = -100f;
		nextListenerSearch = -100f;
		UPDOPTIONS = true;
		// The constructor, Awake and Start all set singleton, so Get() returns the instance that
		// most recently ran one of them.
		singleton = this;
	}
	public virtual void Awake()
	{
		singleton = this;
		FindManagers();
		RememberProfile();
		if (gameObject.tag == "OUTDATED ASSET")
		{
			Debug.LogError("[GameManager] : GameManager is marked as OUTDATED ? Are you using an old Manager?!\n");
		}
		Application.targetFrameRate = targetFrameRate;
	}
	public virtual void Start()
	{
		singleton = this;
		HandleDuplicate();
		FindManagers();
		// In these scenes Start returns before reading Camera.main, so they need no main camera.
		// HandleDuplicate and FindManagers still run.
		if (Application.loadedLevelName == "0_Black" || Application.loadedLevelName == "1_Splash" || Application.loadedLevelName == "2_Menu" || Application.loadedLevelName == "3_CutScene_1" || Application.loadedLevelName == "4_Choice" || Application.loadedLevelName == "5_Dream" || Application.loadedLevelName == "119_MultiplayerLobby" || Application.loadedLevelName == "25_Loading")
		{
			return;
		}
		regexer = new System.Text.RegularExpressions.Regex(regex);
		cameraObject = Camera.main.gameObject;
		listener = (AudioListener)cameraObject.GetComponent(typeof(AudioListener));
		Application.targetFrameRate = targetFrameRate;
	}
	/// <summary>
	/// Must be run with StartCoroutine. It waits one second after FadeIn, then initializes the
	/// first PlayerTarget and Player found in the scene.
	/// </summary>
	public virtual IEnumerator StartGame()
	{
		cameraObject = Camera.main.gameObject;
		listener = (AudioListener)cameraObject.GetComponent(typeof(AudioListener));
		cameraObject.SendMessage("Initialize");
		gameObject.SendMessage("FadeIn");
		yield return new WaitForSeconds(1f);
		((PlayerTarget)UnityEngine.Object.FindObjectOfType(typeof(PlayerTarget))).SendMessage("Initialize");
		((Player)UnityEngine.Object.FindObjectOfType(typeof(Player))).SetupPlayer();
	}
	private void HandleDuplicate()
	{
		// With more than one GameManager loaded, every instance except this one loses its whole
		// GameObject.
		if (UnityScript.Lang.Extensions.get_length((GameManager[])UnityEngine.Object.FindObjectsOfType(typeof(GameManager))) > 1)
		{
			Debug.LogWarning("Duplicate GameManager\n");
			// The newest instance stays, as the managers' Get() now return its system object; the
			// older system objects go, as LoadMenu does with the one it replaces.
			foreach (GameManager other in (GameManager[])UnityEngine.Object.FindObjectsOfType(typeof(GameManager)))
			{
				if (other != this)
				{
					UnityEngine.Object.Destroy(other.gameObject);
				}
			}
		}
		// This runs even without a duplicate, so the manager survives every scene load.
		UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
	}
	public virtual void TogglePause()
	{
		if (Application.loadedLevelName == "5_Dream")
		{
			return;
		}
		paused = !paused;
		map = false;
		AudioPlayer.Get().PlayAudio(GUIManager.Get().rectMenuOpen, 1f);
		// In multiplayer the time scale is never changed. The pause flag flips and the tagged
		// Player is sent to its idle animations instead.
		if (multiplayer)
		{
			GameObject.FindWithTag("Player").SendMessage("IdleAnimations");
		}
		else
		{
			if (paused)
			{
				Time.timeScale = 0f;
				Camera.main.gameObject.SendMessage("Pause", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				if (map)
				{
					return;
				}
				Time.timeScale = 1f;
				Camera.main.gameObject.SendMessage("Resume", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	public virtual void ToggleMap()
	{
		// The map opens only when the area map has a non-empty area name.
		if (ContentManager.Get().GetAreaMap().areaName == string.Empty)
		{
			return;
		}
		map = !map;
		if (map)
		{
			Time.timeScale = 0f;
			Camera.main.gameObject.SendMessage("Pause", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// Closing the map while paused keeps Time.timeScale at 0.
			if (paused)
			{
				return;
			}
			Time.timeScale = 1f;
			Camera.main.gameObject.SendMessage("Resume", SendMessageOptions.DontRequireReceiver);
		}
	}
	public virtual void Update()
	{
		multiplayer = Application.loadedLevelName.Contains("Multiplayer");
		if (Application.loadedLevelName == "1_Splash" || Application.loadedLevelName == "5_Dream")
		{
			Screen.lockCursor = true;
		}
		else
		{
			if (Application.loadedLevelName == "2_Menu")
			{
				Screen.lockCursor = false;
			}
		}
		if (Application.loadedLevelName == "0_Black" || Application.loadedLevelName == "1_Splash" || Application.loadedLevelName == "2_Menu" || Application.loadedLevelName == "3_CutScene_1" || Application.loadedLevelName == "4_Choice" || Application.loadedLevelName == "5_Dream" || Application.loadedLevelName == "119_MultiplayerLobby" || Application.loadedLevelName == "25_Loading")
		{
			return;
		}
		// Unity's null check also catches a camera destroyed by a scene load, so the main camera
		// is fetched again.
		if (!cameraObject)
		{
			cameraObject = Camera.main.gameObject;
		}
		if (gui.InMenu())
		{
			lastMenu = 0;
		}
		else
		{
			lastMenu = checked(lastMenu + 1);
		}
		// Example: with no menu open for 3 frames, no pause, no map and single player, lastMenu is
		// 3 and the cursor locks. On the first frame after a menu it is 1 and stays free.
		Screen.lockCursor = ((multiplayer || paused || map || lastMenu < 2) ? 0 : 1) != 0;
		if (listener != null)
		{
			// Volume is stored as a percentage: 80 gives a listener volume of 0.8, and mute forces
			// 0.
			AudioListener.volume = (!OptionManager.Get().mute) ? (OptionManager.Get().volume * 0.01f) : 0;
		}
		else
		{
			// With no listener, the search for one repeats at most once per second.
			if (!(Time.time <= nextListenerSearch))
			{
				nextListenerSearch = Time.time + 1f;
				listener = (AudioListener)UnityEngine.Object.FindObjectOfType(typeof(AudioListener));
			}
		}
		if (!(Time.time <= nextOptionsUpdate))
		{
			nextOptionsUpdate = Time.time + 2.5f;
			UpdateOptions();
		}
		if (!(Time.time <= nextItemUpdate))
		{
			nextItemUpdate = Time.time + 7.5f;
			LevelManager.Get().RestoreItems();
		}
		// Level indices 7 to 18 handle the meter, except index 17.
		if (Application.loadedLevel >= 7 && Application.loadedLevel <= 18 && Application.loadedLevel != 17)
		{
			PlayerManager.Get().HandleMeter();
		}
	}
	public virtual void UpdateOptions()
	{
		if (UPDOPTIONS)
		{
			// Each call starts a separate coroutine, which applies all effect settings over the
			// next few frames.
			this.StartCoroutine(_UpdateOptions());
		}
	}
	/// <summary>
	/// Applies one post-effect type per frame, yielding between them. This spreads the
	/// FindObjectsOfType searches over five frames. Each enabled flag is read from OptionManager at
	/// the moment it is applied.
	/// </summary>
	public virtual IEnumerator _UpdateOptions()
	{
		QualitySettings.currentLevel = OptionManager.Get().levelOfDetail;
		ColorCorrectionCurves[] colors = (ColorCorrectionCurves[])UnityEngine.Object.FindObjectsOfType(typeof(ColorCorrectionCurves));
		int colorIndex = 0;
		// A null result counts as zero effects, so the loop is skipped.
		int colorCount = (colors != null) ? colors.Length : 0;
		while (colorIndex < colorCount)
		{
			colors[colorIndex].enabled = OptionManager.Get().colorCorrection;
			colorIndex = checked(colorIndex + 1);
		}
		yield return null;
		BloomAndFlares[] blooms = (BloomAndFlares[])UnityEngine.Object.FindObjectsOfType(typeof(BloomAndFlares));
		int bloomIndex = 0;
		int bloomCount = (blooms != null) ? blooms.Length : 0;
		while (bloomIndex < bloomCount)
		{
			blooms[bloomIndex].enabled = OptionManager.Get().bloomAndFlares;
			bloomIndex = checked(bloomIndex + 1);
		}
		yield return null;
		DepthOfField[] depths = (DepthOfField[])UnityEngine.Object.FindObjectsOfType(typeof(DepthOfField));
		int depthIndex = 0;
		int depthCount = (depths != null) ? depths.Length : 0;
		while (depthIndex < depthCount)
		{
			depths[depthIndex].enabled = OptionManager.Get().depthOfField;
			depthIndex = checked(depthIndex + 1);
		}
		yield return null;
		ContrastEnhance[] contrasts = (ContrastEnhance[])UnityEngine.Object.FindObjectsOfType(typeof(ContrastEnhance));
		int contrastIndex = 0;
		int contrastCount = (contrasts != null) ? contrasts.Length : 0;
		while (contrastIndex < contrastCount)
		{
			contrasts[contrastIndex].enabled = OptionManager.Get().contrastEnhance;
			contrastIndex = checked(contrastIndex + 1);
		}
		yield return null;
		AntialiasingAsPostEffect[] antialias = (AntialiasingAsPostEffect[])UnityEngine.Object.FindObjectsOfType(typeof(AntialiasingAsPostEffect));
		int antialiasIndex = 0;
		int antialiasCount = (antialias != null) ? antialias.Length : 0;
		while (antialiasIndex < antialiasCount)
		{
			antialias[antialiasIndex].enabled = OptionManager.Get().antialias;
			antialiasIndex = checked(antialiasIndex + 1);
		}
		yield break;
	}
	public virtual void FindManagers()
	{
		content = ContentManager.Get();
		events = EventManager.Get();
		gui = GUIManager.Get();
		levels = LevelManager.Get();
		options = OptionManager.Get();
		player = PlayerManager.Get();
		quests = QuestManager.Get();
	}
	public virtual void LockCursor()
	{
		Screen.lockCursor = true;
	}
	private void RememberProfile()
	{
		if (!rememberProfile)
		{
			return;
		}
		string language = string.Empty;
		// A stored preference wins over the system language. SetProfileMemory writes the enum
		// name, so a saved Francais reads back as French.
		if (PlayerPrefs.HasKey("MELVINEX-Language"))
		{
			language = PlayerPrefs.GetString("MELVINEX-Language");
		}
		else
		{
			language = Application.systemLanguage.ToString();
		}
		// A stored "Francais" or the system language French selects French; any other value
		// falls back to English.
		if (language == "Francais" || language == "French")
		{
			OptionManager.Get().language = GameSpecific.GameLanguage.Francais;
		}
		else
		{
			OptionManager.Get().language = GameSpecific.GameLanguage.English;
		}
	}
	public virtual void SetProfileMemory()
	{
		// Writes the language enum name under the key that RememberProfile reads at the next
		// Awake.
		PlayerPrefs.SetString("MELVINEX-Language", OptionManager.Get().language.ToString());
	}
	public virtual void SetPVPMode(bool mode)
	{
		pvp = mode;
	}
	public virtual void SetGameMode(string mode)
	{
		gamemode = mode;
	}
	public virtual void SetHost(bool _host)
	{
		host = _host;
	}
	public static GameManager Get()
	{
		// Get() only logs the missing instance and still returns null, so callers must cope with
		// null.
		if (singleton == null)
		{
			Debug.LogError("GameManager.Get() : Game Manager has not been created.");
		}
		return singleton;
	}
	public virtual void Main()
	{
	}
}

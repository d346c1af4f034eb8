/*
 * Runs the intro screen: it shrinks the window on start, then each OnGUI pass draws the background
 * with Play, Options, Controls, Quit and website buttons, plus at most one of two panels. The
 * options panel edits the shared OptionManager values directly, and the controls panel rebinds
 * keys by waiting for the next key or mouse event. The Options and Controls buttons close each
 * other's panel. Play restores the full screen resolution, loads the next scene and starts a
 * coroutine that later asks gameMaster to lock the cursor.
 */
using UnityEngine;
using System.Collections;
using static GameSpecific;
using GuiRectangles = WildUtilities.WildUtilities.GUI2;

[System.Serializable]
public class Black : MonoBehaviour
{
	private GUIManager manager;
	private OptionManager options;
	private ContentManager content;
	
	public string projectWebsite = "http://www.project-site.example";
	
	// Intro window size, in percent of the screen
	public bool introOverwrite = true;
	/// <summary>
	/// Used only when introOverwrite is true; Awake scales the monitor's current resolution by
	/// these percentages.
	/// </summary>
	public int introScreenWidth = 28;
	public int introScreenHeight = 65;
	
	public string nextScene = "1_Splash";
	public GameObject gameMaster;
	
	public Texture2D background;
	public Texture2D buttonXoff;
	public Texture2D buttonXon;
	
	/// <summary>
	/// drawOptions and drawControls pick the open panel; every button that sets one of them clears
	/// the other.
	/// </summary>
	private bool drawOptions;
	private bool drawControls;
	/// <summary>
	/// While true, the language or level-of-detail row shows stepper buttons instead of a plain
	/// clickable label.
	/// </summary>
	private bool editLanguage;
	private bool editQuality;
	/// <summary>
	/// Holds the id of the control row waiting for a new key; empty means no row is waiting.
	/// </summary>
	private string currentControl = string.Empty;
	
	public void Awake()
	{
		manager = GUIManager.Get();
		options = OptionManager.Get();
		content = ContentManager.Get();
		
		if(!introOverwrite)
			return;
		
		// The float result is truncated. For example, a 1920x1080 monitor at 28% by 65% gives
		// 1920*28/100 = 537.6, so 537 wide, and 1080*65/100 = 702 high, in a window.
		int _width = (int)(Resolution().x * introScreenWidth / 100);
		int _height = (int)(Resolution().y * introScreenHeight / 100);
		Screen.SetResolution(_width, _height, false);
	}
	
	public void OnGUI()
	{
		// The skin is set again on every call because DrawControls sets GUI.skin to null, and that
		// would otherwise carry into the next pass.
		GUI.skin = manager.guiSkin;
		manager.hoveredFrame = false;
		
		// Intro is drawn first so that the open panel is drawn over the buttons.
		DrawIntro();
		DrawOptions();
		DrawControls();
	}
	
	private Vector2 Resolution()
	{
		return new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
	}
	
	private IEnumerator LockCursor()
	{
		// Waits one frame at a time, and stops as soon as the next scene is the loaded level or
		// the screen has gone full screen.
		while(Application.loadedLevelName != nextScene && !Screen.fullScreen)
			yield return null;
		
		gameMaster.SendMessage("LockCursor");
	}
	
	private void LoadScene()
	{
		drawOptions = false;
		drawControls = false;
		
		StartCoroutine(LockCursor());
		// Returns to the full monitor resolution. It is full screen unless GameManager.debug is
		// set.
		Screen.SetResolution((int)Resolution().x, (int)Resolution().y, !GameManager.debug);
		Application.LoadLevel(nextScene);
	}
	
	private bool IntroButton(Rect _rect, string _text, bool _highlight, string _styleSuffix)
	{
		// Picks the style by name. For example, a hovered button with suffix "2" uses
		// "IntroButtonHighlight2", and otherwise "IntroButton2".
		return GUI.Button(_rect, _text, _highlight ? "IntroButtonHighlight" + _styleSuffix : "IntroButton" + _styleSuffix);
	}
	
	private void DrawIntro()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
		
		// Play
		Rect _play = GuiRectangles.Rect2(55, 50, 40, 10);
		if(IntroButton(_play, content.GetOtherDialogText("splash-Play"), manager.CursorIsWithin(_play), ""))
		{
			LoadScene();
			AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
		}
		
		// Options
		Rect _options = GuiRectangles.Rect2(55, 60, 40, 10);
		// Highlighted while its panel is open as well as on hover, so the open panel's button
		// stays lit.
		if(IntroButton(_options, content.GetOtherDialogText("splash-Options"), drawOptions || manager.CursorIsWithin(_options), ""))
		{
			drawOptions = !drawOptions;
			drawControls = false;
		}
		
		// Controls
		Rect _controls = GuiRectangles.Rect2(55, 70, 40, 10);
		if(IntroButton(_controls, content.GetOtherDialogText("splash-Controls"), drawControls || manager.CursorIsWithin(_controls), ""))
		{
			drawControls = !drawControls;
			drawOptions = false;
		}
		
		// Quit
		Rect _quit = GuiRectangles.Rect2(55, 80, 40, 10);
		if(IntroButton(_quit, content.GetOtherDialogText("system-Quit"), manager.CursorIsWithin(_quit), ""))
		{
			Application.Quit();
			AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
		}
		
		// Website
		Rect _website = GuiRectangles.Rect2(64, 4, 35, 4);
		if(IntroButton(_website, projectWebsite.Replace("http://", string.Empty), manager.CursorIsWithin(_website), "2"))
		{
			Application.OpenURL(projectWebsite);
			AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
		}
	}
	
	private void DrawOptions()
	{
		if(!drawOptions)
			return;
		
		// Everything inside is laid out relative to this group, inside a box half the screen wide.
		GUI.BeginGroup(GuiRectangles.Rect2(13, 15, 51, 45));
		GUILayout.BeginVertical("Box", GUILayout.Width(Screen.width * 0.5f));
		
		// Game
		GUILayout.BeginVertical("Box");
		GUILayout.BeginHorizontal();
		GUILayout.Label(content.GetOtherDialogText("splash-GameOptions"));
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Default"))
			RestoreDefaultOptions();
		GUILayout.EndHorizontal();
		
		string _languageLabel = content.GetOtherDialogText("splash-language") + " : " + options.language.ToString();
		// Clicking the label enters edit mode, and clicking the label again in edit mode leaves
		// it.
		if(!editLanguage)
		{
			if(GUILayout.Button(_languageLabel, "Label"))
				editLanguage = true;
		}
		else
		{
			GUILayout.BeginHorizontal();
			if(GUILayout.Button("<"))
				options.language = (GameLanguage)Mathf.Clamp((int)options.language - 1, 0, 1);
			if(GUILayout.Button(content.GetOtherDialogText("splash-language") + " : " + options.language.ToString(), "Label"))
				editLanguage = false;
			if(GUILayout.Button(">"))
				options.language = (GameLanguage)Mathf.Clamp((int)options.language + 1, 0, 1);
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();
		
		// Audio
		GUILayout.BeginVertical("Box");
		GUILayout.Label(content.GetOtherDialogText("splash-AudioOptions"));
		options.mute = GUILayout.Toggle(options.mute, content.GetOtherDialogText("splash-mute"));
		options.volume = GUILayout.HorizontalSlider(options.volume, 0f, 100f);
		GUILayout.EndVertical();
		
		// Video
		GUILayout.BeginVertical("Box");
		GUILayout.Label(content.GetOtherDialogText("splash-VideoOptions"));
		
		string _qualityLabel = content.GetOtherDialogText("splash-levelOfDetail") + " : " + options.levelOfDetail.ToString();
		if(!editQuality)
		{
			if(GUILayout.Button(_qualityLabel, "Label"))
				editQuality = true;
		}
		else
		{
			GUILayout.BeginHorizontal();
			if(GUILayout.Button("-"))
				options.levelOfDetail = (QualityLevel)Mathf.Clamp((int)options.levelOfDetail - 1, 0, 5);
			if(GUILayout.Button(content.GetOtherDialogText("splash-levelOfDetail") + " : " + options.levelOfDetail.ToString(), "Label"))
				editQuality = false;
			if(GUILayout.Button("+"))
				options.levelOfDetail = (QualityLevel)Mathf.Clamp((int)options.levelOfDetail + 1, 0, 5);
			GUILayout.EndHorizontal();
		}
		
		options.colorCorrection = GUILayout.Toggle(options.colorCorrection, content.GetOtherDialogText("splash-colorCorrection"));
		options.bloomAndFlares = GUILayout.Toggle(options.bloomAndFlares, content.GetOtherDialogText("splash-bloomAndFlares"));
		options.depthOfField = GUILayout.Toggle(options.depthOfField, content.GetOtherDialogText("splash-depthOfField"));
		options.contrastEnhance = GUILayout.Toggle(options.contrastEnhance, content.GetOtherDialogText("splash-contrastEnhance"));
		options.antialias = GUILayout.Toggle(options.antialias, content.GetOtherDialogText("splash-antialiasing"));
		GUILayout.EndVertical();
		
		GUILayout.EndVertical();
		GUI.EndGroup();
		
		// The language name is written to PlayerPrefs on every pass while the panel is open, not
		// only when it changes.
		PlayerPrefs.SetString("MELVINEX-Language", options.language.ToString());
	}
	
	private void DrawControls()
	{
		if(!drawControls)
			return;
		
		// Drops the custom skin so the rows draw with Unity's built-in default skin until OnGUI
		// sets it again.
		GUI.skin = null;
		GUI.BeginGroup(GuiRectangles.Rect2(13, 15, 51, 65));
		GUILayout.BeginVertical("Box", GUILayout.Width(Screen.width * 0.5f));
		GUILayout.BeginVertical("Box");
		
		GUILayout.BeginHorizontal();
		GUILayout.Label(content.GetOtherDialogText("splash-Controls"));
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Default"))
			RestoreDefaultControls();
		GUILayout.EndHorizontal();
		
		// Each row is given the current key and stores whatever it returns, so the option changes
		// only after the row accepts a new key.
		options.keyAttackLight = KeyBindRow(content.GetOtherDialogText("key-AttackLight"), "keyAttackLight", options.keyAttackLight);
		options.keyAttackStrong = KeyBindRow(content.GetOtherDialogText("key-AttackStrong"), "keyAttackStrong", options.keyAttackStrong);
		options.keyAttack1 = KeyBindRow(content.GetOtherDialogText("key-Attack1"), "keyAttack1", options.keyAttack1);
		options.keyAttack2 = KeyBindRow(content.GetOtherDialogText("key-Attack2"), "keyAttack2", options.keyAttack2);
		options.keyAttack3 = KeyBindRow(content.GetOtherDialogText("key-Attack3"), "keyAttack3", options.keyAttack3);
		options.keyBlock = KeyBindRow(content.GetOtherDialogText("key-Block"), "keyBlock", options.keyBlock);
		options.keyAction = KeyBindRow(content.GetOtherDialogText("key-Action"), "keyAction", options.keyAction);
		options.keyDrain = KeyBindRow(content.GetOtherDialogText("key-Drain"), "keyDrain", options.keyDrain);
		options.keyJump = KeyBindRow(content.GetOtherDialogText("key-Jump"), "keyJump", options.keyJump);
		options.keyRun = KeyBindRow(content.GetOtherDialogText("key-Run"), "keyRun", options.keyRun);
		options.keyTarget = KeyBindRow(content.GetOtherDialogText("key-Target"), "keyTarget", options.keyTarget);
		options.keyMap = KeyBindRow(content.GetOtherDialogText("key-Map"), "keyMap", options.keyMap);
		options.keyTransform0 = KeyBindRow(content.GetOtherDialogText("key-Transformation").Replace("%", 0.ToString()), "keyTransformation0", options.keyTransform0);
		// "%" in the text is replaced by the slot number.
		options.keyTransform1 = KeyBindRow(content.GetOtherDialogText("key-Transformation").Replace("%", 1.ToString()), "keyTransformation1", options.keyTransform1);
		options.keyTransform2 = KeyBindRow(content.GetOtherDialogText("key-Transformation").Replace("%", 2.ToString()), "keyTransformation2", options.keyTransform2);
		options.keyTransform3 = KeyBindRow(content.GetOtherDialogText("key-Transformation").Replace("%", 3.ToString()), "keyTransformation3", options.keyTransform3);
		
		GUILayout.EndVertical();
		GUILayout.EndVertical();
		GUI.EndGroup();
		
		// A mouse event that still reaches this point after all rows have run clears the waiting
		// row.
		if(Event.current.isMouse && Event.current.clickCount > 0)
			currentControl = string.Empty;
	}
	
	// Draws one control row and returns the (possibly rebound) key
	private KeyCode KeyBindRow(string _label, string _control, KeyCode _key)
	{
		GUILayout.BeginHorizontal();
		
		// Clicking either the label or the key button makes this row the waiting one, which
		// replaces any other waiting row.
		if(GUILayout.Button(_label, "Label"))
			currentControl = _control;
		
		if(currentControl != _control)
		{
			if(GUILayout.Button(GUIManager.KeyCodeToString(_key), "Button", GUILayout.Width(Screen.width * 0.25f)))
				currentControl = _control;
		}
		else
		{
			GUILayout.Label(GUIManager.KeyCodeToString(_key), GUILayout.Width(Screen.width * 0.25f));
			// The first key or mouse event while waiting ends the wait whether or not the key is
			// accepted. A refused key, such as Escape, leaves the old binding in place.
			if(Event.current.isKey)
			{
				if(EvaluateKeybind(Event.current.keyCode))
					_key = Event.current.keyCode;
				currentControl = string.Empty;
			}
			else if(Event.current.isMouse)
			{
				// Mouse buttons are turned into the Mouse0 to Mouse6 key codes, so a mouse button
				// can be bound like a key.
				KeyCode _mouseKey = MouseToKeyCode(Event.current.button);
				if(EvaluateKeybind(_mouseKey))
					_key = _mouseKey;
				currentControl = string.Empty;
			}
		}
		
		GUILayout.EndHorizontal();
		return _key;
	}
	
	// A key may be bound only if it is not Escape and not already in use
	private bool EvaluateKeybind(KeyCode _key)
	{
		if(_key == KeyCode.Escape)
			return false;
		
		// The current bindings are read from the package that OptionManager returns.
		GameOptions _package = OptionManager.Get().GetPackage();
		// Only these sixteen bindings are compared. Choosing a control's own current key is also
		// refused.
		if(_key == _package.keyAttackLight || _key == _package.keyAttackStrong || 
			_key == _package.keyAttack1 || _key == _package.keyAttack2 || _key == _package.keyAttack3 || 
			_key == _package.keyBlock || _key == _package.keyAction || _key == _package.keyDrain || 
			_key == _package.keyJump || _key == _package.keyRun || _key == _package.keyTarget || 
			_key == _package.keyMap || _key == _package.keyTransform0 || _key == _package.keyTransform1 || 
			_key == _package.keyTransform2 || _key == _package.keyTransform3)
			return false;
		
		return true;
	}
	
	private KeyCode MouseToKeyCode(int _mouseButton)
	{
		// The clamp maps every button index above 6 to Mouse6. For example, button 9 gives Mouse6.
		_mouseButton = Mathf.Clamp(_mouseButton, 0, 6);
		switch(_mouseButton)
		{
			case 0: return KeyCode.Mouse0;
			case 1: return KeyCode.Mouse1;
			case 2: return KeyCode.Mouse2;
			case 3: return KeyCode.Mouse3;
			case 4: return KeyCode.Mouse4;
			case 5: return KeyCode.Mouse5;
			case 6: return KeyCode.Mouse6;
			default: return KeyCode.None;
		}
	}
	
	private void RestoreDefaultOptions()
	{
		// A newly constructed GameOptions supplies the default values, and OptionManager restores
		// from it.
		GameOptions _defaults = new GameOptions();
		OptionManager.Get().RestoreOptions(_defaults);
	}
	
	private void RestoreDefaultControls()
	{
		// Works like RestoreDefaultOptions but calls RestoreControls, so the Controls panel's
		// Default button resets through that method only.
		GameOptions _defaults = new GameOptions();
		OptionManager.Get().RestoreControls(_defaults);
	}
}

/*
 * Draws the in-game overlays and handles their input: the area map with placeable markers,
 * scrolling messages, hint images, quest and dialog panels, the health and mana portrait, and
 * rolling credits. The request methods store content in shared fields and may lock the player or
 * camera. The Handle methods draw that content each GUI pass. When the player confirms or clicks,
 * they clear the fields, unlock, and pass a stored event name to EventManager.HandleEvent.
 * HintRequest and DialogRequest are coroutines that wait until the current hint or dialog is
 * dismissed. The rest are helpers for key names, keybind conflicts, cursor hit tests, cached
 * thumbnails and one-shot sounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WildUtilities;
using static GameSpecific;
using GUI2 = WildUtilities.WildUtilities.GUI2;

#pragma warning disable 219, 168

public partial class GUIManager : MonoBehaviour
{
	void HandleMap ()
	{
		// Nothing is drawn while paused or when the map toggle is off, and a missing map texture
		// stops drawing after the scroll background.
		if (GameManager.paused || !GameManager.map)
			return;
		GUI.DrawTexture(GUI2.Rect2(15, 5, 70, 90), scroll);

		Texture2D map = ContentManager.Get().GetMap();
		if (map == null)
			return;
		GUI.DrawTexture(GUI2.Rect2(23.5f, 10, 53, 80), map);

		AreaMap areaMap = ContentManager.Get().GetAreaMap();
		Texture2D[] textureUsed = null;

		// Palette buttons pick the icon type for new markers; the selected slot is drawn from
		// mapIconsOn, the others from mapIcons, so both arrays must be at least as long as
		// mapIcons.
		for (int i = 0; i < mapIcons.Length; i++)
		{
			if (mapIconIndex == i)
				textureUsed = mapIconsOn;
			else
				textureUsed = mapIcons;

			if (GUI.Button(GUI2.Rect2(80, 14+(i*9.5f), 16, 9), textureUsed[i], "Clear"))
				mapIconIndex = i;
		}

		bool removed = false;
		// Each marker is a Vector3: x and y are the cursor position as a percentage of screen
		// width and height, with y measured from the bottom, and z is the icon index. y is flipped
		// with 100 - y because GUI rects count down from the top.
		for (int i = 0; i < areaMap.markers.Length; i++)
		{
			Vector3 marker = areaMap.markers[i];
			// Clicking a marker's button removes it, and removed stops the same release from
			// placing a new marker.
			if (GUI.Button(GUI2.Rect2(marker.x, 100-marker.y, 4, 6), mapIcons[(int)marker.z], "Clear"))
			{
				RemoveMapIcon(i);
				removed = true;
			}
		}

		// A release over the map places a marker on the release event itself, unless a marker
		// button took that event. OnGUI also runs for the frame's layout and repaint, where no
		// button returns true. The duplicate check in AddMapIcon skips points within 1 unit of
		// an existing marker.
		if (Input.GetKeyUp(KeyCode.Mouse0) && Event.current.type == EventType.MouseUp && !removed)
			AddMapIcon();
	}

	protected virtual void AddMapIcon ()
	{
		// Converts the cursor to 0–100 percentages: on a 1920x1080 screen, (960, 540) becomes (50,
		// 50), passes the map bounds, and after the shift below is stored as (49.5, 52,
		// mapIconIndex).
		float adjustedMousePositionX = (Input.mousePosition.x/Screen.width) * 100;
		Vector2 myMouseToScreen = new Vector2(adjustedMousePositionX, (Input.mousePosition.y/Screen.height)*100);

		// Clicks outside roughly the map texture's area (x 23–77, y 11–86 from the bottom) are
		// ignored.
		if (myMouseToScreen.x < 23 || myMouseToScreen.x > 77 || myMouseToScreen.y < 11 || myMouseToScreen.y > 86)
			return;

		//Something is offeset here but I cannot fix it by changing anything else
		myMouseToScreen += new Vector2(-0.5f,2);

		//Duplicates
		for (int i = 0; i < ContentManager.Get().GetAreaMap().markers.Length; i++)
			if (Vector2.Distance(myMouseToScreen, new Vector2(ContentManager.Get().GetAreaMap().markers[i].x,ContentManager.Get().GetAreaMap().markers[i].y)) < 1)
				return;

		WildUtilities.WildUtilities.ArrayModifier<Vector3> modifier = new WildUtilities.WildUtilities.ArrayModifier<Vector3> ();
		// ArrayModifier.AddTo returns a new array that replaces the area map's marker array.
		ContentManager.Get().GetAreaMap().markers = modifier.AddTo (ContentManager.Get().GetAreaMap().markers, new Vector3(myMouseToScreen.x,myMouseToScreen.y,mapIconIndex));
	}
	
	protected virtual void RemoveMapIcon (int index)
	{ 
		float adjustedMousePositionX = (Input.mousePosition.x/Screen.width) * 100;
		Vector2 myMouseToScreen = new Vector2(adjustedMousePositionX, (Input.mousePosition.y/Screen.height)*100);

		// Uses the same bounds as AddMapIcon, so a marker is only removed while the cursor is
		// inside the map area.
		if (myMouseToScreen.x < 23 || myMouseToScreen.x > 77 || myMouseToScreen.y < 11 || myMouseToScreen.y > 86)
			return;

		WildUtilities.WildUtilities.ArrayModifier<Vector3> modifier = new WildUtilities.WildUtilities.ArrayModifier<Vector3> ();
		ContentManager.Get().GetAreaMap().markers = modifier.RemoveFrom (ContentManager.Get().GetAreaMap().markers, index); 
	}

	public virtual void MessageRequest(string _message)
	{
		AudioPlayer.Get().PlayAudio(Get().rectMenuOpen, 1f);
		message = _message;
		// The message stays whole for 2 seconds, then HandleMessage starts trimming it.
		messageTick = Time.time+2f;
	}
	
	void HandleMessage ()
	{
		// An empty message means nothing to show; trimming ends here once the last character is
		// gone.
		if (message == string.Empty)
			return;

		GUI.Label(GUI2.Rect2(90+(Application.loadedLevel < 5 ? 0 : -20), 90, 10, 3), message, "MessageText");
		// After the delay, one leading character is dropped every 0.1 s. A 10-character message
		// vanishes 1 s after the 2 s hold, about 3 s after the request.
		if (Time.time > messageTick)
		{
			messageTick = Time.time+0.1f;

			string newMessage = string.Empty;
			for (int i = 1; i < message.Length; i++)
				newMessage += message[i];
			
			message = newMessage;
		}
	}
	
	public virtual void MessageRequestMenu(string _message)
	{
		message2 = _message;
		// Same scheme as MessageRequest, but with a 3.5 s hold and no sound, shown near screen
		// centre by HandleMessageMenu.
		messageTick2 = Time.time+3.5f;
	}
	
	void HandleMessageMenu ()
	{
		if (message2 == string.Empty)
			return;

		GUI.Label(GUI2.Rect2(48.5f, 45, 10, 4), message2, "MessageText");
		if (Time.time > messageTick2)
		{
			messageTick2 = Time.time+0.1f;
			
			string newMessage = string.Empty;
			for (int i = 1; i < message2.Length; i++)
				newMessage += message2[i];
			
			message2 = newMessage;
		}
	}
	
	public virtual IEnumerator HintRequest(bool @lock, Texture2D _hint, string arg1, string arg2, bool playQuestAudio)
	{
		// Waits while a hint or a dialog is on screen, so hints queue behind whatever is currently
		// shown.
		while (hint != null || dialog != string.Empty)
			yield return null;

		AudioPlayer.Get().PlayAudio(rectMenuOpen, 1f);
		if (playQuestAudio)
			Get().StartCoroutine(Get().PlaySound(ContentManager.Get().questStart));
		// The player is locked only when a hint image will actually be shown.
		if (@lock && _hint != null)
			((EventFunctions)GameObject.FindObjectOfType(typeof(EventFunctions))).LockPlayer();

		// A null hint fires the previous request's first event and unlocks the player. The new
		// arguments are then stored with no hint visible, so they wait for a later null request.
		if (_hint == null)
		{
			EventManager.Get().HandleEvent(hintArg1);
			EventManager.Get().gameObject.SendMessage("UnlockPlayer");
			hintArg1 = hintArg2 = string.Empty;
		}
		hint = _hint;
		hintArg1 = arg1;
		hintArg2 = arg2;
	}
	
	void HandleHint ()
	{
		if (hint == null)
			return;

		GUI.DrawTexture(GUI2.Rect2(23.5f, 10, 53, 80), hint);
			
		// An empty second argument means a single confirm button. Otherwise confirm fires hintArg1
		// and cancel fires hintArg2. Every button unlocks the player, clears the hint and cancels
		// any queued combo.
		if (hintArg2 == string.Empty)
		{
			if (GUI.Button(GUI2.Rect2(67, 79, 3.75f, 8), iconConfirm, "Clear"))
			{
				AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
				EventManager.Get().gameObject.SendMessage("UnlockPlayer");
				EventManager.Get().HandleEvent(hintArg1);
				hint = null;
				hintArg1 = hintArg2 = string.Empty;
				PlayerManager.GetScript().CancelNextCombo();
			}
		}
		else
		{
			if (GUI.Button(GUI2.Rect2(64, 79, 3.75f, 8), iconConfirm, "Clear"))
			{
				AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
				EventManager.Get().gameObject.SendMessage("UnlockPlayer");
				EventManager.Get().HandleEvent(hintArg1);
				hint = null;
				hintArg1 = hintArg2 = string.Empty;
				PlayerManager.GetScript().CancelNextCombo();
			}
			if (GUI.Button(GUI2.Rect2(67, 79, 3.75f, 8), iconCancel, "Clear"))
			{
				AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				EventManager.Get().gameObject.SendMessage("UnlockPlayer");
				EventManager.Get().HandleEvent(hintArg2);
				hint = null;
				hintArg1 = hintArg2 = string.Empty;
				PlayerManager.GetScript().CancelNextCombo();
			}
		}
	}

	public virtual IEnumerator TrackQuestDialog(int questIndex)
	{
		yield break;
	}
	
	void HandleTrackQuestDialog ()
	{

	}
	
	void HandleDamage ()
	{
	}

	void HandleStatus ()
	{
	}
	
	void HandleQuest ()
	{
		// quest is a Hashtable with keys "quest" (a Quest), "text" and "event". A missing "quest"
		// entry returns null, which hides the panel.
		if (GameManager.paused || quest["quest"] == null)
			return;
		GUI.Box(GUI2.Rect2(5,5,50,25), string.Empty, "Scroll");
		Quest q = quest["quest"] as Quest;
		GUI.Label(GUI2.Rect2(7,7,20,4), q.displayName, "RegularText");
		GUI.Label(GUI2.Rect2(10,12,40,60), quest["text"] as string, "RegularText");

		// Each objective line reads like "type parameter ( current/required )", placed 3 units
		// apart.
		for (int i = 0; i < q.objectives.Length; i++)
		{
			QuestObjective obj = q.objectives[i];
			GUI.Label(GUI2.Rect2(20,13+(i*3),30,4),
				obj.objectiveType + " " + obj.objectiveParameter + " ( " + obj.valueCurrent + "/" + obj.valueRequired + " )"
			,"RegularText");
		}

		if (GUI.Button(GUI2.Rect2(48,20,16,8), iconConfirm, "Clear"))
		{
			AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
			// Undoes QuestRequest: removes the "Quest" lockdown and unlocks the camera before
			// firing the quest's event. The Hashtable is then replaced with an empty one, so the
			// panel closes.
			PlayerManager.GetScript().RemoveLockdown("Quest");
			Camera.main.gameObject.SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
			EventManager.Get().HandleEvent(quest["event"] as string);
			quest = new Hashtable();
			PlayerManager.GetScript().CancelNextCombo();
		}
	}
	
	public virtual void QuestRequest(Hashtable questInfo)
	{
		Player _myPlayer = PlayerManager.GetScript();
		AudioPlayer.Get().PlayAudio(rectMenuOpen, 1f);
		Camera.main.gameObject.SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
		// The lockdown lasts forever, so only the confirm button in HandleQuest releases the
		// player.
		_myPlayer.Lockdown(new CreatureLockdown("Quest", float.PositiveInfinity));
		_myPlayer.IdleAnimations();
		quest = questInfo;
	}
	
	void HandleDialog ()
	{
		if (GameManager.paused || dialog == string.Empty)
			return;
		GUI.Box(GUI2.Rect2(5,5,50,30), string.Empty, "Scroll");
		GUI.Label(GUI2.Rect2(10,11,40,60), dialog, "RegularText");

		// Any mouse press dismisses the dialog. Its event fires only when one was given, and the
		// "Dialog" lockdown is removed whether or not the request locked.
		if (MouseButtonDown)
		{
			AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
			Camera.main.gameObject.SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
			dialog = string.Empty;
			PlayerManager.GetScript().RemoveLockdown("Dialog");
			if (dialogEvent != string.Empty)
				EventManager.Get().HandleEvent(dialogEvent);
			PlayerManager.GetScript().CancelNextCombo();
		}
	}
	
	public virtual IEnumerator DialogRequest(string _dialog, string @event, bool @lock, bool playQuestAudio)
	{
		// Waits until the current dialog is dismissed, so each dialog gets its turn before the
		// next one is shown.
		while (dialog != string.Empty)
			yield return null;
		AudioPlayer.Get().PlayAudio(rectMenuOpen, 1f);
		if (playQuestAudio)
			AudioPlayer.Get().PlayAudio(ContentManager.Get().questStart, .55f);
		if (@lock)
		{
			Camera.main.gameObject.SendMessage("Lock", SendMessageOptions.DontRequireReceiver);
			Player _myPlayer = PlayerManager.GetScript();
			_myPlayer.Lockdown(new CreatureLockdown("Dialog", float.PositiveInfinity));
			_myPlayer.IdleAnimations();
		}
		dialog = _dialog;
		dialogEvent = @event;
	}
	
	void HandleMinigame ()
	{
		GUI.DrawTexture(GUI2.Rect2(25, 80, 50, 10), minigameBoard);
	}

	public virtual void ShowPortrait (bool visible)
	{
		showPortrait = visible;
	}
	
	void HandleBehaviour ()
	{
		if (GameManager.paused || !showPortrait)
			return;

		GUI.DrawTexture(GUI2.Rect2(0, 73, 15, 27), portraitBG);
		// The fill ratio picks a frame: health 50 of 100 with 5 frames gives floor(0.5 × 4) = 2,
		// and full health gives the last frame. The current value must stay between 0 and the
		// maximum to keep the index in range.
		int index = (int)Mathf.Floor((PlayerManager.GetStats().health.x/PlayerManager.GetStats().health.y) * (portraitHealth.Length-1));
		GUI.DrawTexture(GUI2.Rect2(0, 73, 15, 27), portraitHealth[index]);
		index = (int)Mathf.Floor((PlayerManager.GetStats().mana.x/PlayerManager.GetStats().mana.y) * (portraitMana.Length-1));
		GUI.DrawTexture(GUI2.Rect2(0, 73, 15, 27), portraitMana[index]);

		// The player's highlighted thumbnail is drawn first, then one thumbnail for each available
		// transformation.
		GUI.DrawTexture(GUI2.Rect2(4.25f, 80, 8, 14), GetThumbnail("Creatures/_Highlight/" + PlayerManager.GetStats().thumbnail));
		if (PlayerManager.GetTransformation(PlayerManager.Get().transformation1).available)
			GUI.DrawTexture(GUI2.Rect2(-0.15f, 73, 8, 15), GetThumbnail("Creatures/" + PlayerManager.GetTransformation(PlayerManager.Get().transformation1).assetIdentifier));

		if (PlayerManager.GetTransformation(PlayerManager.Get().transformation2).available)
			GUI.DrawTexture(GUI2.Rect2(-1.25f, 78.5f, 8, 15), GetThumbnail("Creatures/" + PlayerManager.GetTransformation(PlayerManager.Get().transformation2).assetIdentifier));

		if (PlayerManager.GetTransformation(PlayerManager.Get().transformation3).available)
			GUI.DrawTexture(GUI2.Rect2(-0.65f, 84.25f, 8, 15), GetThumbnail("Creatures/" + PlayerManager.GetTransformation(PlayerManager.Get().transformation3).assetIdentifier));

		// An attack slot's spell thumbnail is drawn only when its index falls inside the actions
		// array and that action is available.
		if (PlayerManager.GetStats().attack1 < PlayerManager.GetStats().actions.Length
			&& PlayerManager.GetStats().actions[PlayerManager.GetStats().attack1].available)
			GUI.DrawTexture(GUI2.Rect2(7.65f, 93, 4, 7), GetThumbnail("Spells/_Quick/" + PlayerManager.GetStats().actions[PlayerManager.GetStats().attack1].thumbnail));

		if (PlayerManager.GetStats().attack2 < PlayerManager.GetStats().actions.Length
			&& PlayerManager.GetStats().actions[PlayerManager.GetStats().attack2].available)
			GUI.DrawTexture(GUI2.Rect2(10.1f, 92, 3, 5.2f), GetThumbnail("Spells/_Quick/" + PlayerManager.GetStats().actions[PlayerManager.GetStats().attack2].thumbnail));

		if (PlayerManager.GetStats().attack3 < PlayerManager.GetStats().actions.Length
			&& PlayerManager.GetStats().actions[PlayerManager.GetStats().attack3].available)
			GUI.DrawTexture(GUI2.Rect2(11.35f, 89.5f, 2.5f, 4.5f), GetThumbnail("Spells/_Quick/" + PlayerManager.GetStats().actions[PlayerManager.GetStats().attack3].thumbnail));
	}
	
	public virtual bool InMenu()
	{
		// Reports whether an overlay holds the player: a quest with text, or a shown dialog,
		// initial customization, or a visible hint.
		return !(quest["quest"] == null) && !(quest == new Hashtable()) && !(quest["text"] as string == string.Empty) || (!((dialog == string.Empty) && !(initialCustomization) && !(hint != null)));
	}
	
	int GetHintIndex(string hintIdentifier)
	{
		for (int i = 0; i < hints.Length; i++)
		{
			if (hints[i].identifier == hintIdentifier)
				return i;
		}
		// An identifier that isn't found falls back to index 0, the same as the first hint.
		return 0;
	}

	public virtual void SetMinigame (bool v)
	{
		minigame = v;
	}

	Texture2D GetThumbnail(string path)
	{
		// Thumbnails are cached by path. A path whose load returns null stays null in the cache,
		// so it is loaded again on each call.
		if (thumbnails[path] == null)
			thumbnails[path] = Resources.Load("Thumbnails/" + path) as Texture2D;
		return thumbnails[path] as Texture2D;
	}

	public virtual void StartInitialCustomization()
	{
		// Initial customization starts with 15 stat points and no skill points.
		PlayerManager.Get().statPoints = 15;
		PlayerManager.Get().skillPoints = 0;
		initialCustomization = true;
	}

	public virtual void ShowCredits (bool show)
	{
		showCredits = show;
		// Hiding the credits rewinds them, so the next showing starts from the bottom again.
		if (!show)
			creditOffset = 0;
	}
	
	public virtual void DrawCredits ()
	{
		if (!showCredits)
			return;

		// The offset falls by creditSpeed per second, scrolling the text up. The shadow copy sits
		// 0.1 units lower-right.
		creditOffset -= Time.deltaTime*creditSpeed;
		GUI.Label(GUI2.Rect2(5.1f, 100.1f+creditOffset, 40, 275), textCredits, "creditsShadow");
		GUI.Label(GUI2.Rect2(5, 100+creditOffset, 40, 275), textCredits, "credits");

		// Past -282 the credits hide and reset themselves. A menu is then loaded, except when
		// level 2 is loaded.
		if (creditOffset < -282)
		{
			ShowCredits(false);
			if (Application.loadedLevel != 2)
			{
				StartCoroutine(LoadMenu(false));
			}
		}
	}

	public virtual bool CursorIsWithin(Rect rect)
	{
		// While hoveredFrame is set, every call returns false, so only the first rect the cursor
		// is found in counts.
		if (hoveredFrame)
			return false;
		// Input.mousePosition counts y from the bottom and GUI rects from the top, so y is flipped
		// before the test.
		Vector2 adjustedCursorPosition = new Vector2(Input.mousePosition.x,Screen.height - Input.mousePosition.y);
		if (rect.Contains(adjustedCursorPosition))
		{
			// The hover sound plays only when the cursor enters a different rect from the last
			// one, not on every call over the same rect.
			if (rectHover != rect && GameObject.Find("AudioPlayer"))
			{
				AudioSource myAudioSource = (AudioSource) GameObject.Find("AudioPlayer").GetComponent(typeof(AudioSource));  
				myAudioSource.clip = rectHoverSound;
				myAudioSource.Play();
			}
			rectHover = rect;
			hoveredFrame = true;
			return true;
		}
		return false; 
	}

	public virtual bool CursorIsWithinSimple(Rect rect)
	{
		// Same flipped-y test as CursorIsWithin, but with no hover sound and no per-frame state.
		Vector2 adjustedCursorPosition = new Vector2(Input.mousePosition.x,Screen.height - Input.mousePosition.y);
		if (rect.Contains(adjustedCursorPosition))
			return true;
		return false; 
	}

	public static string KeyCodeToString(KeyCode key)
	{
		string returnKeyCode = key.ToString();
		// Short names strip prefixes and sides: Alpha1 becomes "1", Keypad5 becomes "5", LeftShift
		// becomes "Shift", and Mouse0 becomes "LB".
		if (Get().keycodeShortName)
		{
			returnKeyCode = returnKeyCode.Replace("Alpha",string.Empty);
			returnKeyCode = returnKeyCode.Replace("Left",string.Empty);
			returnKeyCode = returnKeyCode.Replace("Right",string.Empty);
			returnKeyCode = returnKeyCode.Replace("Keypad",string.Empty);
			returnKeyCode = returnKeyCode.Replace("Mouse0","LB");
			returnKeyCode = returnKeyCode.Replace("Mouse1","RB");
		}
		return returnKeyCode;
	}

	bool IsNumericKey(KeyCode key)
	{
		if (key.ToString().Contains("Keypad"))
			return true;
		return false;
	}

	bool EvaluateKeybind (KeyCode key)
	{
		// Returns true only when the key is free: Escape is reserved, and any key already bound to
		// one of the listed actions is rejected.
		if (key == KeyCode.Escape)
			return false;
		GameOptions _myOptions = OptionManager.Get().GetPackage();

		if (key == _myOptions.keyAttackLight
		    || key == _myOptions.keyAttackStrong
		    || key == _myOptions.keyAttack1
		    || key == _myOptions.keyAttack2
		    || key == _myOptions.keyAttack3
		    || key == _myOptions.keyBlock
		    || key == _myOptions.keyAction
		    || key == _myOptions.keyDrain
		    || key == _myOptions.keyJump
		    || key == _myOptions.keyRun
		    || key == _myOptions.keyTarget
		    || key == _myOptions.keyMap
		    || key == _myOptions.keyTransform0
		    || key == _myOptions.keyTransform1
		    || key == _myOptions.keyTransform2
		    || key == _myOptions.keyTransform3
		    )
			return false;
		return true;
	}
	
	KeyCode MouseToKeyCode(int mouseButton)
	{
		// Clamping maps out-of-range buttons to the nearest end: -1 becomes Mouse0 and 9 becomes
		// Mouse6.
		mouseButton = Mathf.Clamp(mouseButton,0,6);
		return mouseButton == 0 ? KeyCode.Mouse0 :
			mouseButton == 1 ? KeyCode.Mouse1 :
				mouseButton == 2 ? KeyCode.Mouse2 :
				mouseButton == 3 ? KeyCode.Mouse3 :
				mouseButton == 4 ? KeyCode.Mouse4 :
				mouseButton == 5 ? KeyCode.Mouse5 :
				mouseButton == 6 ? KeyCode.Mouse6 : KeyCode.None;
	}

	public virtual void ShowGUI(bool active)
	{
		drawGUI = active;
	}

	public virtual IEnumerator PlaySound (AudioClip sound)
	{
		// The temporary source is parented to the player so it follows them. It plays at
		// audioVolume with priority 1.
		GameObject soundObject = new GameObject("SoundFX - " + sound.name);
		soundObject.transform.position = PlayerManager.GetObj().transform.position;
		soundObject.transform.parent = PlayerManager.GetObj().transform;
		AudioSource source = (AudioSource)soundObject.AddComponent(typeof(AudioSource));
		source.rolloffMode = AudioRolloffMode.Linear;
		source.volume = audioVolume;
		source.priority = 1;
		source.clip = sound;
		source.Play();
		// Waits until the clip ends, or until the source is destroyed elsewhere, then removes the
		// object if it still exists.
		while (source != null && source.isPlaying)
			yield return null;
		if (soundObject != null)
			GameObject.Destroy(soundObject);
	}

	void RestoreDefaultOptions()
	{
		// A freshly built GameOptions supplies the default values that OptionManager restores.
		GameOptions defaultset = new GameOptions();
		OptionManager.Get().RestoreOptions(defaultset);
	}

	void RestoreDefaultControls()
	{
		GameOptions defaultset = new GameOptions();
		OptionManager.Get().RestoreControls(defaultset);
	}

	public static GUIManager Get()
	{
		// Returns the shared GUIManager instance that the static and request methods use.
		return singleton;
	}
	
	public virtual void Main ()
	{
	}
}

#pragma warning restore 219, 168

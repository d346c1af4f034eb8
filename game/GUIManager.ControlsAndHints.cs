/*
 * Draws the key-binding list of the options screen and the hints page with Unity's immediate-mode
 * GUI, so each call rebuilds its controls from current state and runs on every GUI event. In
 * DrawControls the currentControl string names the one row that is waiting for input. The next key
 * or mouse event either stores a code that EvaluateKeybind accepts or keeps the old binding, and
 * in both cases clears currentControl. After the list, GUI.skin is set and currentControl is
 * cleared on any click. DisplayHints lists only hints flagged as helpful, stores the full-array
 * index of the one pressed in selectedHint, and draws its picture unless selectedHint is -1.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using GUI2 = WildUtilities.WildUtilities.GUI2;
using System.Xml.Serialization;

public partial class GUIManager : MonoBehaviour {
	
	/// <summary>
	/// Every BeginArea, BeginScrollView, BeginVertical and BeginHorizontal here is matched by an
	/// End call in the same pass, and Unity's layout system requires that pairing, so a new row
	/// must bring its own BeginHorizontal/EndHorizontal pair. The listening state lives in the
	/// currentControl field rather than in a local, because the method is called again for each GUI
	/// event and has to remember between calls which row is waiting for input.
	/// </summary>
	void DrawControls() {
		///<summary> Draws the GUI controller </summary>
		///<returns> void </returns>
		
		GUILayout.BeginArea(GUI2.Rect2(53, 25, 100, 100));
		
		// The scroll position is written back into the scrollview field each call so the user's
		// scrolling survives to the next event. The boolean arguments force the horizontal bar to
		// always show and leave the vertical bar automatic. Sizes are fractions of the screen, so
		// on a 1920x1080 screen the view is about 626 px tall and 672 px wide.
		scrollview = GUILayout.BeginScrollView(scrollview, true, false, GUILayout.Height(Screen.height * 0.58f), GUILayout.Width(Screen.width * 0.35f));
		// The inner column is narrower than the scroll view (31% against 35% of screen width,
		// about 595 px against 672 px at 1920 wide), which leaves room beside the content.
		GUILayout.BeginVertical(GUILayout.Width(Screen.width * 0.31f));
		
		// Header row: the FlexibleSpace pushes the Default button to the right edge, away from the
		// localized heading.
		GUILayout.BeginHorizontal();
			GUILayout.Label(content.GetOtherDialogText("splash-Controls"));
			GUILayout.FlexibleSpace();
			// RestoreDefaultControls is called only on the frame the button is released;
			// currentControl is not touched here, so a row that is listening keeps listening.
			if(GUILayout.Button("Default")) RestoreDefaultControls();
		GUILayout.EndHorizontal();
		
		// Every binding row below follows the same pattern: the localized action name is drawn as
		// a button in the Label style, so clicking the name also puts the row into listening mode,
		// and the right-hand cell is a button while idle and a plain label while listening.
		GUILayout.BeginHorizontal();
			// Setting currentControl to this row's tag is what puts the row into listening mode;
			// because there is only one such string, selecting one row silently takes listening
			// away from any other.
			if(GUILayout.Button(content.GetOtherDialogText("key-AttackLight"), "Label")) currentControl = "keyAttackLight";
			// While idle, the cell shows the current binding as a clickable button 20% of the
			// screen wide (384 px at 1920 wide), so every row's cell lines up in one column.
			if(currentControl != "keyAttackLight") {
				if(GUILayout.Button(KeyCodeToString(options.keyAttackLight), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyAttackLight";}
			else {
				// While listening, the cell becomes a label, so the click that will pick a mouse
				// binding cannot also re-trigger this row's button.
				GUILayout.Label(KeyCodeToString(options.keyAttackLight), GUILayout.Width(Screen.width * 0.2f));
				// Keyboard events are checked before mouse events, so a single event is handled by
				// exactly one branch.
				if (Event.current.isKey) {
					// EvaluateKeybind acts as a gate: when it returns false the field is assigned
					// its own old value, so the binding is unchanged. When it returns true the
					// pressed KeyCode is stored.
					options.keyAttackLight = EvaluateKeybind(Event.current.keyCode) == false ? options.keyAttackLight : Event.current.keyCode;
					// Listening ends even when the key was rejected, so the user must click the
					// row again to retry.
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					// Mouse buttons are turned into KeyCodes by MouseToKeyCode so they can be
					// stored in the same KeyCode field as keys. The conversion runs twice, once
					// for the check and once for the stored value.
					options.keyAttackLight = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyAttackLight : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		// Same pattern as the row above, for the strong attack binding; each row's tag string must
		// match in all three places where it appears, or the row can never leave or enter
		// listening mode.
		GUILayout.BeginHorizontal();
			if(GUILayout.Button(content.GetOtherDialogText("key-AttackStrong"), "Label")) currentControl = "keyAttackStrong";
			if(currentControl != "keyAttackStrong") {
				if(GUILayout.Button(KeyCodeToString(options.keyAttackStrong), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyAttackStrong";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyAttackStrong), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyAttackStrong = EvaluateKeybind(Event.current.keyCode) == false ? options.keyAttackStrong : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyAttackStrong = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyAttackStrong : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			// The tag strings are only compared with each other inside this method, so a tag only
			// has to be unique among the rows here.
			if(GUILayout.Button(content.GetOtherDialogText("key-Attack1"), "Label")) currentControl = "keyAttack1";
			if(currentControl != "keyAttack1") {
				if(GUILayout.Button(KeyCodeToString(options.keyAttack1), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyAttack1";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyAttack1), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyAttack1 = EvaluateKeybind(Event.current.keyCode) == false ? options.keyAttack1 : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyAttack1 = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyAttack1 : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if(GUILayout.Button(content.GetOtherDialogText("key-Attack2"), "Label")) currentControl = "keyAttack2";
			if(currentControl != "keyAttack2") {
				if(GUILayout.Button(KeyCodeToString(options.keyAttack2), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyAttack2";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyAttack2), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyAttack2 = EvaluateKeybind(Event.current.keyCode) == false ? options.keyAttack2 : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyAttack2 = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyAttack2 : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			// The potion rows use the same accept-or-keep logic, so an input that EvaluateKeybind
			// rejects leaves the previous potion key in place.
			if(GUILayout.Button(content.GetOtherDialogText("key-PotionHealth"), "Label")) currentControl = "keyPotionHealth";
			if(currentControl != "keyPotionHealth") {
				if(GUILayout.Button(KeyCodeToString(options.keyPotionHealth), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyPotionHealth";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyPotionHealth), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyPotionHealth = EvaluateKeybind(Event.current.keyCode) == false ? options.keyPotionHealth : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyPotionHealth = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyPotionHealth : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if(GUILayout.Button(content.GetOtherDialogText("key-PotionMana"), "Label")) currentControl = "keyPotionMana";
			if(currentControl != "keyPotionMana") {
				if(GUILayout.Button(KeyCodeToString(options.keyPotionMana), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyPotionMana";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyPotionMana), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyPotionMana = EvaluateKeybind(Event.current.keyCode) == false ? options.keyPotionMana : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyPotionMana = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyPotionMana : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if(GUILayout.Button(content.GetOtherDialogText("key-Attack3"), "Label")) currentControl = "keyAttack3";
			if(currentControl != "keyAttack3") {
				if(GUILayout.Button(KeyCodeToString(options.keyAttack3), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyAttack3";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyAttack3), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyAttack3 = EvaluateKeybind(Event.current.keyCode) == false ? options.keyAttack3 : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyAttack3 = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyAttack3 : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			// Block row. A key is taken here only through EvaluateKeybind, so whatever rules it
			// applies decide whether this binding can be set to a given key.
			if(GUILayout.Button(content.GetOtherDialogText("key-Block"), "Label")) currentControl = "keyBlock";
			if(currentControl != "keyBlock") {
				if(GUILayout.Button(KeyCodeToString(options.keyBlock), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyBlock";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyBlock), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyBlock = EvaluateKeybind(Event.current.keyCode) == false ? options.keyBlock : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyBlock = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyBlock : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if(GUILayout.Button(content.GetOtherDialogText("key-Action"), "Label")) currentControl = "keyAction";
			if(currentControl != "keyAction") {
				if(GUILayout.Button(KeyCodeToString(options.keyAction), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyAction";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyAction), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyAction = EvaluateKeybind(Event.current.keyCode) == false ? options.keyAction : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyAction = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyAction : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if(GUILayout.Button(content.GetOtherDialogText("key-Drain"), "Label")) currentControl = "keyDrain";
			if(currentControl != "keyDrain") {
				if(GUILayout.Button(KeyCodeToString(options.keyDrain), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyDrain";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyDrain), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyDrain = EvaluateKeybind(Event.current.keyCode) == false ? options.keyDrain : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyDrain = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyDrain : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			// Jump row. Every row is drawn on every call, so the list always shows the current
			// values in options, including values set by RestoreDefaultControls.
			if(GUILayout.Button(content.GetOtherDialogText("key-Jump"), "Label")) currentControl = "keyJump";
			if(currentControl != "keyJump") {
				if(GUILayout.Button(KeyCodeToString(options.keyJump), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyJump";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyJump), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyJump = EvaluateKeybind(Event.current.keyCode) == false ? options.keyJump : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyJump = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyJump : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if(GUILayout.Button(content.GetOtherDialogText("key-Run"), "Label")) currentControl = "keyRun";
			if(currentControl != "keyRun") {
				if(GUILayout.Button(KeyCodeToString(options.keyRun), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyRun";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyRun), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyRun = EvaluateKeybind(Event.current.keyCode) == false ? options.keyRun : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyRun = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyRun : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if(GUILayout.Button(content.GetOtherDialogText("key-Target"), "Label")) currentControl = "keyTarget";
			if(currentControl != "keyTarget") {
				if(GUILayout.Button(KeyCodeToString(options.keyTarget), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyTarget";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyTarget), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyTarget = EvaluateKeybind(Event.current.keyCode) == false ? options.keyTarget : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyTarget = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyTarget : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if(GUILayout.Button(content.GetOtherDialogText("key-Map"), "Label")) currentControl = "keyMap";
			if(currentControl != "keyMap") {
				if(GUILayout.Button(KeyCodeToString(options.keyMap), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyMap";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyMap), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyMap = EvaluateKeybind(Event.current.keyCode) == false ? options.keyMap : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyMap = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyMap : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			// The four transformation rows share one localized text and fill in the slot number by
			// replacing "%" with 0, 1, 2 or 3. The row tag, such as "keyTransformation0", differs
			// in spelling from the field keyTransform0; only the tag is compared with
			// currentControl.
			if(GUILayout.Button(content.GetOtherDialogText("key-Transformation").Replace("%", 0.ToString()), "Label")) currentControl = "keyTransformation0";
			if(currentControl != "keyTransformation0") {
				if(GUILayout.Button(KeyCodeToString(options.keyTransform0), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyTransformation0";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyTransform0), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyTransform0 = EvaluateKeybind(Event.current.keyCode) == false ? options.keyTransform0 : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyTransform0 = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyTransform0 : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			// Slot 1: the label reads the shared text with "%" replaced by "1", and the row writes
			// options.keyTransform1.
			if(GUILayout.Button(content.GetOtherDialogText("key-Transformation").Replace("%", 1.ToString()), "Label")) currentControl = "keyTransformation1";
			if(currentControl != "keyTransformation1") {
				if(GUILayout.Button(KeyCodeToString(options.keyTransform1), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyTransformation1";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyTransform1), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyTransform1 = EvaluateKeybind(Event.current.keyCode) == false ? options.keyTransform1 : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyTransform1 = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyTransform1 : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			// Slot 2 follows the same rule, writing options.keyTransform2 when EvaluateKeybind
			// accepts the input.
			if(GUILayout.Button(content.GetOtherDialogText("key-Transformation").Replace("%", 2.ToString()), "Label")) currentControl = "keyTransformation2";
			if(currentControl != "keyTransformation2") {
				if(GUILayout.Button(KeyCodeToString(options.keyTransform2), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyTransformation2";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyTransform2), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyTransform2 = EvaluateKeybind(Event.current.keyCode) == false ? options.keyTransform2 : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyTransform2 = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyTransform2 : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			// The last row, slot 3. Any row added after it must still come before EndVertical so
			// that it stays inside the scroll view.
			if(GUILayout.Button(content.GetOtherDialogText("key-Transformation").Replace("%", 3.ToString()), "Label")) currentControl = "keyTransformation3";
			if(currentControl != "keyTransformation3") {
				if(GUILayout.Button(KeyCodeToString(options.keyTransform3), "Button", GUILayout.Width(Screen.width * 0.2f)))
				currentControl = "keyTransformation3";}
			else {
				GUILayout.Label(KeyCodeToString(options.keyTransform3), GUILayout.Width(Screen.width * 0.2f));
				if (Event.current.isKey) {
					options.keyTransform3 = EvaluateKeybind(Event.current.keyCode) == false ? options.keyTransform3 : Event.current.keyCode;
					currentControl = string.Empty;}
				else if (Event.current.isMouse) {
					options.keyTransform3 = EvaluateKeybind(MouseToKeyCode(Event.current.button)) == false ? options.keyTransform3 : MouseToKeyCode(Event.current.button);
					currentControl = string.Empty;}}
		GUILayout.EndHorizontal();
		
		// The ending calls close the layout groups in the reverse order they were opened: vertical
		// column, then scroll view, then area.
		GUILayout.EndVertical();
		// Closing the scroll view here keeps the Default button and every binding row inside the
		// same scrollable region.
		GUILayout.EndScrollView();
		
		// After the area is closed, the method goes on to set the skin and reset currentControl.
		// That reset runs after the rows have handled the event, so a click that a listening row
		// has just used as a mouse binding is also what clears the listening state.
		GUILayout.EndArea();
		
		//Apply the skin
		GUI.skin = guiSkin;
		
		//Reset the control when you click elsewhere
		if(Event.current.isMouse && Event.current.clickCount > 0) currentControl = string.Empty;
	}
	
	/// <summary>
	/// Shows one button per helpful hint and the picture of the selected hint. selectedHint
	/// indexes the full hints array, not the filtered list, and -1 means nothing is selected.
	/// </summary>
	void DisplayHints() {
		///<summary> Draws the GUI Hints </summary>
		///<returns> void </returns>
		
		List<GameSpecific.HintData> helpfulHints = new List<GameSpecific.HintData>();
		
		//Flag the helpful hints
		for(int i=0; i<hints.Length; i++) {if (hints[i].isHelpfulHint == true) {helpfulHints.Add(hints[i]);}}
		
		//Instantiate the buttons
		for(int i=0; i<helpfulHints.Count; i++) {if(GUI.Button(GUI2.Rect2(11, 25 + i * 4, 23, 3.5f), "Hint #" + (i + 1), "Clear")) selectedHint = GetHintIndex(helpfulHints[i].identifier);}
		
		//No need to draw if nothing is selected
		if(selectedHint == -1) return;
		
		//Draw the texture
		GUI.DrawTexture(GUI2.Rect2(42, 20, 45, 65), hints[selectedHint].GetHint());
	}
}

/*
 * Draws the character menu inside one OnGUI method and applies the player's clicks at once. The
 * menu's state lives in GUIManager fields that persist between passes: tab, selectedForm,
 * selectedAttack, selectedInventorySlot and transformationOffset. Its writes go to PlayerManager:
 * the three form hotkeys, each active form's three attack indices and the inventory array.
 * GUI.tooltip works as a scratch channel. It is cleared, each hovered element writes its text into
 * it, and the last text written is handed to DisplayPortraitMouseOver. This happens once for the
 * form strip and hotkeys, once for the stats and once for the inventory grid. Form ids below 100
 * index the active list, and ids from 100 up index the passive list.
 */
#pragma warning disable 108  // new keyword hiding
#pragma warning disable 114  // new keyword hiding
public partial class GUIManager : global::UnityEngine.MonoBehaviour {
	/// <summary>
	/// Draws the character screen each OnGUI pass. It shows a scrolling strip of forms, three form
	/// hotkey slots and, for active forms only, three attack hotkey slots. Below that it shows
	/// either the form's stats, an item's details or nothing, depending on the tab, followed by the
	/// inventory grid.
	/// </summary>
	private void DisplayCharacters() {
		// GUI.Button comes first in the condition, so the left arrow is drawn on every pass. The
		// offset check then only gates the decrement, which keeps transformationOffset at 0 or
		// above.
		if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(9, 21, 3, 10), scrollSmallLeftOn, "Clear") && transformationOffset > 0) {
			transformationOffset = transformationOffset - 1;
		}
		// Clears any tooltip left by earlier drawing, so the portrait hover shown after the hotkey
		// slots reflects only the strip and the slots.
		global::UnityEngine.GUI.tooltip = "";
		int index = 0 + transformationOffset;
		// This local is reused through the whole method. It is reassigned before each block that
		// reads it, so its meaning changes from loop item to selected form.
		global::GameSpecific.TransformationInfo transformationInfo = default(global::GameSpecific.TransformationInfo);
		// Draws at most twelve strip positions, starting at transformationOffset. Each icon sits
		// 6.5 units right of the last: the third visible icon (index - offset = 2) goes at x =
		// 10.5 + 13 = 23.5.
		for (; index < 12 + transformationOffset; index = index + 1) {
			// Stops once index passes the combined count of active and passive forms. With 5
			// active, 3 passive and offset 2, indexes 2 through 7 are drawn, which gives six icons
			// rather than twelve.
			if (index > PlayerManager.Get().transformations.Length + PlayerManager.Get().transformationsPassive.Length - 1) {
				break;
			}
			// Strip positions past the active list are mapped into the passive range, which starts
			// at 100. For example, with 5 active forms, position 5 becomes 100 and position 7
			// becomes 102. Every place that compares against selectedForm must use this same
			// mapping.
			transformationInfo = PlayerManager.GetTransformation(index <= PlayerManager.Get().transformations.Length - 1 ? index : index + (100 - PlayerManager.Get().transformations.Length));
			// The selected form is drawn as a plain texture with the second highlight set, not as
			// a button, so clicking it again does nothing. Hovering it still sets its tooltip.
			if (selectedForm == (index <= PlayerManager.Get().transformations.Length - 1 ? index : index + (100 - PlayerManager.Get().transformations.Length))) {
				global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(10.5f + (index - transformationOffset) * 6.5f, 21, 6, 10), GetThumbnail("Creatures/_Highlight2/" + transformationInfo.assetIdentifier));
				if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(10.5f + (index - transformationOffset) * 6.5f, 21, 6, 10))) {
					global::UnityEngine.GUI.tooltip = transformationInfo.Identifier();
				}
			} else {
				if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(10.5f + (index - transformationOffset) * 6.5f, 21, 6, 10))) {
					global::UnityEngine.GUI.tooltip = transformationInfo.Identifier();
				}
				// Clicking an unlocked form selects it under its mapped id. It also switches to
				// the Character tab and resets the inventory slot and selected attack to 0, so
				// neither keeps pointing into another form's lists.
				if (transformationInfo.available) {
					if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(10.5f + (index - transformationOffset) * 6.5f, 21, 6, 10), GetThumbnail("Creatures/_Highlight/" + transformationInfo.assetIdentifier), "Clear")) {
						AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
						tab = "Character";
						selectedForm = index <= PlayerManager.Get().transformations.Length - 1 ? index : index + (100 - PlayerManager.Get().transformations.Length);
						selectedInventorySlot = 0;
						selectedAttack = 0;
					}
				} else if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(10.5f + (index - transformationOffset) * 6.5f, 21, 6, 10), GetThumbnail("Creatures/_Highlight/" + transformationInfo.assetIdentifier + "Fade"), "Clear")) {
					// A locked form shows a faded icon. Clicking it plays the failure sound and
					// resets selectedAttack, but selectedForm and the tab stay unchanged.
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
					selectedAttack = 0;
				}
			}
		}
		// The offset can grow up to the total form count minus one, so the strip can scroll until
		// only the last form shows. With 8 forms the largest offset is 7.
		if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(88.8f, 21, 3, 10), scrollSmallRightOn, "Clear") && transformationOffset < PlayerManager.Get().transformations.Length + PlayerManager.Get().transformationsPassive.Length - 1) {
			transformationOffset = transformationOffset + 1;
		}
		// Reloads the selected form so the hotkey buttons below test whether the selected form is
		// unlocked, not whether the last strip item was.
		transformationInfo = PlayerManager.GetTransformation(selectedForm);
		// Shifts the hotkey icons by the same amount in x and y as the screen narrows. A width of
		// 1920 gives 0, and 1280 gives 640 / 625 = 1.024. Widths above 1920 give a negative shift.
		float screenOffset = (1920f - global::UnityEngine.Screen.width) / 625f;
		global::GameSpecific.GameOptions package = OptionManager.Get().GetPackage();
		// The tooltip names the form already held in hotkey slot 1, whatever is currently
		// selected.
		if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(11, 76, 5, 8))) {
			global::UnityEngine.GUI.tooltip = PlayerManager.GetTransformation(PlayerManager.Get().transformation1).Identifier();
		}
		// Clicking stores the selected form in slot 1, but only if that form is unlocked. The
		// success sound plays only when the slot actually changes; reassigning the same form is
		// silent.
		if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(11, 76, 5, 8), character, "Clear") && transformationInfo.available) {
			if (PlayerManager.Get().transformation1 != selectedForm) {
				AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
			}
			PlayerManager.Get().transformation1 = selectedForm;
		}
		// The slot's icon and key caption appear only while the slotted form is unlocked.
		// Otherwise only the plain button texture shows.
		if (PlayerManager.GetTransformation(PlayerManager.Get().transformation1).available) {
			global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(10.5f + screenOffset, 75.25f + screenOffset, 3.6f, 6.5f), GetThumbnail("Creatures/_Highlight/" + PlayerManager.GetTransformation(PlayerManager.Get().transformation1).assetIdentifier));
			global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(13.5f, 82, 1.5f, 2.25f), squareImg);
			// The caption text comes from one of two dialog keys, chosen by whether the bound key
			// is numeric. The key's name is drawn next to it.
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(10.5f, 82, 6, 7.5f), (!IsNumericKey(package.keyTransform1)) ? ContentManager.Get().GetOtherDialogText("menu-Key") : ContentManager.Get().GetOtherDialogText("menu-Num"), "MainMenuText");
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(14, 82, 6, 7.5f), KeyCodeToString(package.keyTransform1), "MainMenuText");
		}
		// Slot 2 repeats the slot 1 logic 9 units to the right, bound to transformation2 and
		// keyTransform2.
		if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(20, 76, 5, 8))) {
			global::UnityEngine.GUI.tooltip = PlayerManager.GetTransformation(PlayerManager.Get().transformation2).Identifier();
		}
		if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(20, 76, 5, 8), character, "Clear") && transformationInfo.available) {
			if (PlayerManager.Get().transformation2 != selectedForm) {
				AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
			}
			PlayerManager.Get().transformation2 = selectedForm;
		}
		if (PlayerManager.GetTransformation(PlayerManager.Get().transformation2).available) {
			global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(19.5f + screenOffset, 75.25f + screenOffset, 3.6f, 6.5f), GetThumbnail("Creatures/_Highlight/" + PlayerManager.GetTransformation(PlayerManager.Get().transformation2).assetIdentifier));
			global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(22.5f, 82, 1.5f, 2.25f), squareImg);
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(19.5f, 82, 6, 7.5f), (!IsNumericKey(package.keyTransform2)) ? ContentManager.Get().GetOtherDialogText("menu-Key") : ContentManager.Get().GetOtherDialogText("menu-Num"), "MainMenuText");
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(22.92f, 82, 6, 7.5f), KeyCodeToString(package.keyTransform2), "MainMenuText");
		}
		// Slot 3 repeats the same logic a further 9 units right, bound to transformation3 and
		// keyTransform3.
		if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(29, 76, 5, 8))) {
			global::UnityEngine.GUI.tooltip = PlayerManager.GetTransformation(PlayerManager.Get().transformation3).Identifier();
		}
		if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(29, 76, 5, 8), character, "Clear") && transformationInfo.available) {
			if (PlayerManager.Get().transformation3 != selectedForm) {
				AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
			}
			PlayerManager.Get().transformation3 = selectedForm;
		}
		if (PlayerManager.GetTransformation(PlayerManager.Get().transformation3).available) {
			global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(28.5f + screenOffset, 75.25f + screenOffset, 3.6f, 6.5f), GetThumbnail("Creatures/_Highlight/" + PlayerManager.GetTransformation(PlayerManager.Get().transformation3).assetIdentifier));
			global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(31.5f, 82, 1.5f, 2.25f), squareImg);
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(28.5f, 82, 6, 7.5f), (!IsNumericKey(package.keyTransform3)) ? ContentManager.Get().GetOtherDialogText("menu-Key") : ContentManager.Get().GetOtherDialogText("menu-Num"), "MainMenuText");
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(31.9f, 82, 6, 7.5f), KeyCodeToString(package.keyTransform3), "MainMenuText");
		}
		// Attack hotkeys exist only for active forms, which have ids below 100. Passive forms show
		// none of the three attack slots or their key captions.
		if (selectedForm < 100) {
			// Each slot's tooltip and icon read attackSpecial at the stored index only when the index
			// lies within the form's list.
			if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(37.3f + screenOffset, 75.25f + screenOffset, 3.75f, 7)) && PlayerManager.GetTransformation(selectedForm).attackSpecial.Length > PlayerManager.GetTransformation(selectedForm).attack1 && PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack1].available) {
				global::UnityEngine.GUI.tooltip = PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack1].Identifier();
			}
			// When the slotted attack is unlocked, the slot shows that attack's icon. A click
			// stores selectedAttack, but only if the attack it points to is unlocked too.
			if (PlayerManager.GetTransformation(selectedForm).attackSpecial.Length > 0 && PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack1].available) {
				// Clicking writes selectedAttack into the form's attack1, but only when that
				// attack is unlocked. If the selected form is the one the player currently wears
				// (transformationIndex), the value is also copied into GetStats().attack1. Without
				// this copy, the live stats would keep the old attack.
				if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(37.3f + screenOffset, 75.25f + screenOffset, 3.75f, 7), GetThumbnail("Spells/_Active/" + PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack1].thumbnail), "Clear") && PlayerManager.GetTransformation(selectedForm).attackSpecial[selectedAttack].available) {
					if (PlayerManager.GetTransformation(selectedForm).attack1 != selectedAttack) {
						AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
					}
					PlayerManager.GetTransformation(selectedForm).attack1 = selectedAttack;
					if (PlayerManager.Get().transformationIndex == selectedForm) {
						PlayerManager.GetStats().attack1 = selectedAttack;
					}
				}
			} else if (PlayerManager.GetTransformation(selectedForm).attackSpecial.Length > 0 && !PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack1].available && global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(37.3f + screenOffset, 75.25f + screenOffset, 3.75f, 7), character, "Clear") && PlayerManager.GetTransformation(selectedForm).attackSpecial[selectedAttack].available) {
				if (PlayerManager.GetTransformation(selectedForm).attack1 != selectedAttack) {
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
				}
				PlayerManager.GetTransformation(selectedForm).attack1 = selectedAttack;
				if (PlayerManager.Get().transformationIndex == selectedForm) {
					PlayerManager.GetStats().attack1 = selectedAttack;
				}
			}
			// Each attack slot draws its key caption whether or not an icon is shown. The captions
			// sit at fixed positions that ignore screenOffset.
			global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(40.3f, 82, 1.5f, 2.25f), squareImg);
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(37.8f, 82, 6, 7.5f), (!IsNumericKey(package.keyAttack1)) ? ContentManager.Get().GetOtherDialogText("menu-Key") : ContentManager.Get().GetOtherDialogText("menu-Num"), "MainMenuText");
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(40.8f, 82, 6, 7.5f), KeyCodeToString(package.keyAttack1), "MainMenuText");
			if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(46.72f + screenOffset, 75.25f + screenOffset, 3.75f, 7)) && PlayerManager.GetTransformation(selectedForm).attackSpecial.Length > PlayerManager.GetTransformation(selectedForm).attack2 && PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack2].available) {
				global::UnityEngine.GUI.tooltip = PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack2].Identifier();
			}
			// The second slot requires at least two attacks to show its icon. Its fallback branch
			// only requires one, and shows the empty slot when the stored index is past the list.
			if (PlayerManager.GetTransformation(selectedForm).attackSpecial.Length > 1 && PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack2].available) {
				if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(46.72f + screenOffset, 75.25f + screenOffset, 3.75f, 7), GetThumbnail("Spells/_Active/" + PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack2].thumbnail), "Clear") && PlayerManager.GetTransformation(selectedForm).attackSpecial[selectedAttack].available) {
					if (PlayerManager.GetTransformation(selectedForm).attack2 != selectedAttack) {
						AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
					}
					PlayerManager.GetTransformation(selectedForm).attack2 = selectedAttack;
					if (PlayerManager.Get().transformationIndex == selectedForm) {
						PlayerManager.GetStats().attack2 = selectedAttack;
					}
				}
			} else if (PlayerManager.GetTransformation(selectedForm).attackSpecial.Length > 0 && (PlayerManager.GetTransformation(selectedForm).attackSpecial.Length <= PlayerManager.GetTransformation(selectedForm).attack2 || !PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack2].available) && global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(46.72f + screenOffset, 75.25f + screenOffset, 3.75f, 7), character, "Clear") && PlayerManager.GetTransformation(selectedForm).attackSpecial[selectedAttack].available) {
				if (PlayerManager.GetTransformation(selectedForm).attack2 != selectedAttack) {
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
				}
				PlayerManager.GetTransformation(selectedForm).attack2 = selectedAttack;
				if (PlayerManager.Get().transformationIndex == selectedForm) {
					PlayerManager.GetStats().attack2 = selectedAttack;
				}
			}
			global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(49.72f, 82, 1.5f, 2.25f), squareImg);
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(47.22f, 82, 6, 7.5f), (!IsNumericKey(package.keyAttack2)) ? ContentManager.Get().GetOtherDialogText("menu-Key") : ContentManager.Get().GetOtherDialogText("menu-Num"), "MainMenuText");
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(50.17f, 82, 6, 7.5f), KeyCodeToString(package.keyAttack2), "MainMenuText");
			if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(55.8f + screenOffset, 75.25f + screenOffset, 3.75f, 7)) && PlayerManager.GetTransformation(selectedForm).attackSpecial.Length > PlayerManager.GetTransformation(selectedForm).attack3 && PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack3].available) {
				global::UnityEngine.GUI.tooltip = PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack3].Identifier();
			}
			// The third slot requires at least three attacks to show its icon. Its fallback branch
			// only requires one, and shows the empty slot when the stored index is past the list.
			if (PlayerManager.GetTransformation(selectedForm).attackSpecial.Length > 2 && PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack3].available) {
				if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(55.8f + screenOffset, 75.25f + screenOffset, 3.75f, 7), GetThumbnail("Spells/_Active/" + PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack3].thumbnail), "Clear") && PlayerManager.GetTransformation(selectedForm).attackSpecial[selectedAttack].available) {
					if (PlayerManager.GetTransformation(selectedForm).attack3 != selectedAttack) {
						AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
					}
					PlayerManager.GetTransformation(selectedForm).attack3 = selectedAttack;
					if (PlayerManager.Get().transformationIndex == selectedForm) {
						PlayerManager.GetStats().attack3 = selectedAttack;
					}
				}
			} else if (PlayerManager.GetTransformation(selectedForm).attackSpecial.Length > 0 && (PlayerManager.GetTransformation(selectedForm).attackSpecial.Length <= PlayerManager.GetTransformation(selectedForm).attack3 || !PlayerManager.GetTransformation(selectedForm).attackSpecial[PlayerManager.GetTransformation(selectedForm).attack3].available) && global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(55.8f + screenOffset, 75.25f + screenOffset, 3.75f, 7), character, "Clear") && PlayerManager.GetTransformation(selectedForm).attackSpecial[selectedAttack].available) {
				if (PlayerManager.GetTransformation(selectedForm).attack3 != selectedAttack) {
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1f);
				}
				PlayerManager.GetTransformation(selectedForm).attack3 = selectedAttack;
				if (PlayerManager.Get().transformationIndex == selectedForm) {
					PlayerManager.GetStats().attack3 = selectedAttack;
				}
			}
			global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(58.8f, 82, 1.5f, 2.25f), squareImg);
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(56.3f, 82, 6, 7.5f), (!IsNumericKey(package.keyAttack3)) ? ContentManager.Get().GetOtherDialogText("menu-Key") : ContentManager.Get().GetOtherDialogText("menu-Num"), "MainMenuText");
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(59.25f, 82, 6, 7.5f), KeyCodeToString(package.keyAttack3), "MainMenuText");
		}
		// The strip and hotkey tooltip goes to the portrait hover. The "[Player]" token is first
		// replaced with the same fixed name the Character tab uses for its title.
		if (global::UnityEngine.GUI.tooltip != "") {
			DisplayPortraitMouseOver(global::UnityEngine.GUI.tooltip.Replace("[Player]", "Dysan"));
		}
		// Created only when an item is used or dropped below.
		global::WildUtilities.WildUtilities.ArrayModifier<Item> arrayModifier = null;
		// The stats view reloads the selected form, then draws its large portrait, its name, and
		// its family text with the player level.
		if (tab == "Character") {
			transformationInfo = PlayerManager.GetTransformation(selectedForm);
			global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(8.5f, 33.5f, 9, 16), GetThumbnail("Creatures/_Highlight/" + transformationInfo.assetIdentifier));
			// A form whose identifier is the "[Player]" token is titled with a fixed name instead
			// of the raw token.
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(16.5f, 37, 15, 4), !(transformationInfo.Identifier() == "[Player]") ? transformationInfo.Identifier() : "Dysan", "MenuTextBig");
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(17, 42, 15, 4), ContentManager.Get().GetOtherDialogText("family-" + transformationInfo.family.ToString()) + ", " + PlayerManager.Get().level, "MenuTextSmall2");
			// Below level 30 the view shows how much experience is left, taken as the table entry
			// at the current level minus current experience. For example, an entry of 500 with 420
			// experience shows "( 80 … )". At level 30 and above, the line is not drawn.
			if (PlayerManager.Get().level < 30) {
				global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(17, 45, 15, 4), "( " + (PlayerManager.Get().experienceTable[PlayerManager.Get().level] - PlayerManager.Get().experience) + " " + ContentManager.Get().GetOtherDialogText("system-NextLevel") + " )", "MenuTextSmall2");
			}
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(15, 68, 15, 4), ContentManager.Get().GetOtherDialogText("system-statPoints") + " : " + PlayerManager.Get().statPoints, "MenuTextSmall2");
			// Skill points are shown only for active forms, which matches the attack slots being
			// hidden for passive ones.
			if (selectedForm < 100) {
				global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(43, 68, 15, 4), ContentManager.Get().GetOtherDialogText("system-skillPoints") + " : " + PlayerManager.Get().skillPoints, "MenuTextSmall2");
			}
			// Starts a separate tooltip round for the stat icons, so strip text already shown does
			// not carry into the stat hover.
			global::UnityEngine.GUI.tooltip = "";
			if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(16, 49, 5, 8))) {
				global::UnityEngine.GUI.tooltip = ContentManager.Get().GetOtherDialogText("stat-Health");
			}
			// The health and mana icons are drawn as clear buttons with empty click bodies. Only
			// their hover tooltips have an effect.
			if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(16, 49, 5, 8), iconHealth, "Clear")) {
			}
			if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(20, 49, 5, 8))) {
				global::UnityEngine.GUI.tooltip = ContentManager.Get().GetOtherDialogText("stat-Mana");
			}
			if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(20, 49, 5, 8), iconMana, "Clear")) {
			}
			// Cleared before the stat buttons are drawn. If nothing in between sets it again,
			// rectHover is reset after them, so a hover rectangle from an earlier pass is not
			// kept.
			hoveredFrame = false;
			// With points to spend, each hovered stat shows its "On" icon, and clicking it calls
			// IncreaseStatistic with that stat's name. Stats that are not hovered draw their plain
			// icon and ignore clicks.
			if (PlayerManager.Get().statPoints > 0) {
				if (CursorIsWithin(global::WildUtilities.WildUtilities.GUI2.Rect2(10, 57, 5, 8))) {
					if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(10, 57, 5, 8), iconAttackOn, "Clear")) {
						IncreaseStatistic("Attack");
					}
				} else {
					if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(10, 57, 5, 8), iconAttack, "Clear")) {
					}
				}
				if (CursorIsWithin(global::WildUtilities.WildUtilities.GUI2.Rect2(14, 57, 5, 8))) {
					if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(14, 57, 5, 8), iconAgilityOn, "Clear")) {
						IncreaseStatistic("Agility");
					}
				} else {
					if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(14, 57, 5, 8), iconAgility, "Clear")) {
					}
				}
				if (CursorIsWithin(global::WildUtilities.WildUtilities.GUI2.Rect2(18, 57, 5, 8))) {
					if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(18, 57, 5, 8), iconVitalityOn, "Clear")) {
						IncreaseStatistic("Vitality");
					}
				} else {
					if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(18, 57, 5, 8), iconVitality, "Clear")) {
					}
				}
				if (CursorIsWithin(global::WildUtilities.WildUtilities.GUI2.Rect2(22, 57, 5, 8))) {
					if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(22, 57, 5, 8), iconMagicOn, "Clear")) {
						IncreaseStatistic("Magic");
					}
				} else {
					if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(22, 57, 5, 8), iconMagic, "Clear")) {
					}
				}
				if (CursorIsWithin(global::WildUtilities.WildUtilities.GUI2.Rect2(26, 57, 5, 8))) {
					if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(26, 57, 5, 8), iconRegenerationOn, "Clear")) {
						IncreaseStatistic("Regeneration");
					}
				} else {
					if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(26, 57, 5, 8), iconRegeneration, "Clear")) {
					}
				}
			} else {
				// With no points left, the five stat icons are drawn plain and no click changes
				// anything.
				if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(10, 57, 5, 8), iconAttack, "Clear")) {
				}
				if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(14, 57, 5, 8), iconAgility, "Clear")) {
				}
				if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(18, 57, 5, 8), iconVitality, "Clear")) {
				}
				if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(22, 57, 5, 8), iconMagic, "Clear")) {
				}
				if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(26, 57, 5, 8), iconRegeneration, "Clear")) {
				}
			}
			// rectHover is cleared only when no stat button set hoveredFrame during this pass.
			if (!hoveredFrame) {
				rectHover = default(global::UnityEngine.Rect);
			}
			// Health and mana show only the y component of their values. The other five stats
			// print their whole value beneath each icon.
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(17.4f, 56, 5, 8), PlayerManager.Get().playerStatistics.health.y.ToString(), "MenuTextSmall2");
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(21.5f, 56, 5, 8), PlayerManager.Get().playerStatistics.mana.y.ToString(), "MenuTextSmall2");
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(12, 64, 5, 8), PlayerManager.Get().playerStatistics.attack.ToString(), "MenuTextSmall2");
			// Each stat tooltip is written after its value label. When checks overlap, the one
			// made later replaces an earlier one in GUI.tooltip.
			if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(10, 57, 5, 8))) {
				global::UnityEngine.GUI.tooltip = ContentManager.Get().GetOtherDialogText("stat-Attack");
			}
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(16, 64, 5, 8), PlayerManager.Get().playerStatistics.agility.ToString(), "MenuTextSmall2");
			if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(14, 57, 5, 8))) {
				global::UnityEngine.GUI.tooltip = ContentManager.Get().GetOtherDialogText("stat-Agility");
			}
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(20, 64, 5, 8), PlayerManager.Get().playerStatistics.vitality.ToString(), "MenuTextSmall2");
			if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(18, 57, 5, 8))) {
				global::UnityEngine.GUI.tooltip = ContentManager.Get().GetOtherDialogText("stat-Vitality");
			}
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(24, 64, 5, 8), PlayerManager.Get().playerStatistics.magic.ToString(), "MenuTextSmall2");
			if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(22, 57, 5, 8))) {
				global::UnityEngine.GUI.tooltip = ContentManager.Get().GetOtherDialogText("stat-Magic");
			}
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(28, 64, 5, 8), PlayerManager.Get().playerStatistics.regeneration.ToString(), "MenuTextSmall2");
			if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(26, 57, 5, 8))) {
				global::UnityEngine.GUI.tooltip = ContentManager.Get().GetOtherDialogText("stat-Regeneration");
			}
			// Unlike the strip tooltip, this one is passed on without the "[Player]" replacement.
			if (global::UnityEngine.GUI.tooltip != "") {
				DisplayPortraitMouseOver(global::UnityEngine.GUI.tooltip);
			}
			// The skill tree is drawn last in this tab and receives the freshly reloaded selected
			// form.
			ShowSkillTree(transformationInfo);
		} else if (tab == "Spell") {
			// The Spell tab only reloads the selected form; this method draws nothing else for it.
			transformationInfo = PlayerManager.GetTransformation(selectedForm);
		} else if (tab == "Item") {
			// selectedInventorySlot must be a valid inventory index here. Removing items below resets it
			// to 0 and leaves this tab once the inventory is empty.
			Item item = PlayerManager.Get().inventory[selectedInventorySlot];
			// Shows the item's picture, its name with its stack count, and its description.
			global::UnityEngine.GUI.DrawTexture(global::WildUtilities.WildUtilities.GUI2.Rect2(10, 35, 9, 16), GetThumbnail("Items/" + item.thumbnail));
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(20, 37, 20, 4), item.Identifier() + " (" + item.quantity + ")", "MenuTextBig");
			global::UnityEngine.GUI.Label(global::WildUtilities.WildUtilities.GUI2.Rect2(20, 40, 35, 25), item.Description(), "MenuTextSmall");
			// Quest items get neither a Use nor a Drop button, so this screen cannot remove them.
			if (item.type != global::GameSpecific.ItemType.Quest) {
				if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(47, 66, 7, 4), ContentManager.Get().GetOtherDialogText("menu-Use"), "Scroll")) {
					// Use calls ConsumeItem before reducing the count by one. Drop below reduces
					// the count without calling it.
					ContentManager.Get().ConsumeItem(item);
					item.quantity = item.quantity - 1;
					arrayModifier = new global::WildUtilities.WildUtilities.ArrayModifier<Item>();
					if (item.quantity < 1) {
						// Once the count falls below 1, the entry is removed and the selected slot
						// returns to 0. If that leaves the inventory empty, the view switches back
						// to the Character tab so the next pass does not index an empty array.
						PlayerManager.Get().inventory = arrayModifier.RemoveFrom(PlayerManager.Get().inventory, selectedInventorySlot);
						selectedInventorySlot = 0;
						if (PlayerManager.Get().inventory.Length < 1) {
							tab = "Character";
						}
					}
				}
				if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(54, 66, 7, 4), ContentManager.Get().GetOtherDialogText("menu-Drop"), "Scroll")) {
					// Drop follows the same removal rules as Use, but it creates the ArrayModifier
					// only when the entry actually has to be removed.
					item.quantity = item.quantity - 1;
					if (item.quantity < 1) {
						arrayModifier = new global::WildUtilities.WildUtilities.ArrayModifier<Item>();
						PlayerManager.Get().inventory = arrayModifier.RemoveFrom(PlayerManager.Get().inventory, selectedInventorySlot);
						selectedInventorySlot = 0;
						if (PlayerManager.Get().inventory.Length < 1) {
							tab = "Character";
						}
					}
				}
			}
		}
		// Starts the third tooltip round, this time for the inventory grid. The grid is drawn
		// under every tab.
		global::UnityEngine.GUI.tooltip = "";
		index = 0;
		for (; index < PlayerManager.Get().inventory.Length; index = index + 1) {
			// The grid has five columns, 5 units apart, and rows 8.5 units apart, using integer
			// division for the row. Index 7 lands in column 2 at x = 75.5 and row 1 at y = 46.5.
			if (CursorIsWithinSimple(global::WildUtilities.WildUtilities.GUI2.Rect2(65.5f + (index % 5 * 5), 38 + index / 5 * 8.5f, 4, 8))) {
				global::UnityEngine.GUI.tooltip = PlayerManager.Get().inventory[index].Identifier() + " (" + PlayerManager.Get().inventory[index].quantity + ")";
			}
			// Clicking any item selects its slot and opens the Item tab. That tab then reads this
			// index from the inventory on the next pass.
			if (global::UnityEngine.GUI.Button(global::WildUtilities.WildUtilities.GUI2.Rect2(65.5f + (index % 5 * 5), 38 + index / 5 * 8.5f, 4, 8), GetThumbnail("Items/" + PlayerManager.Get().inventory[index].thumbnail), "Clear")) {
				selectedInventorySlot = index;
				tab = "Item";
			}
		}
		if (global::UnityEngine.GUI.tooltip != "") {
			// The inventory tooltip shows the item name and quantity in the portrait hover, with
			// no name replacement.
			DisplayPortraitMouseOver(global::UnityEngine.GUI.tooltip);
		}
	}
}

/*
 * Draws the skill tree, the spell and portrait hover boxes, and the quest log of the menu with
 * Unity's immediate-mode GUI, so each method must run inside a GUI event pass and redraws
 * everything on every call. ShowSkillTree turns each skill node into a button: an acquired node
 * selects its special attack, and an unacquired one asks PlayerManager to acquire it only when its
 * prerequisite node is enabled, otherwise a failure sound plays. Large node buttons carry the node
 * identifier as a GUIContent tooltip, which ShowSkillTree reads back from GUI.tooltip at the end
 * and hands to DisplaySpellMouseOver, which uses GetAttackDamageText for the damage line.
 * DisplayQuests sorts active quests into primary and secondary lists and keeps the clicked quest
 * in previewIndex4 between frames to show its details, tracking button and objectives.
 */
using static GameSpecific;
using Boo.Lang.Runtime;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityScript;
using UnityScript.Lang;

public partial class GUIManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Draws three horizontal branches and the fixed branch0 nodes, in that order, then the hover
	/// box for whichever large node is under the mouse. Reads branch0 up to index 12 and branch1 to
	/// branch3 up to index 9, so the tree must hold at least that many nodes in each. A null skill
	/// tree returns before anything is drawn.
	/// </summary>
	private void ShowSkillTree(GameSpecific.TransformationInfo transformation)
	{
		if (RuntimeServices.EqualityOperator(transformation.skillTree, null))
		{
			return;
		}
		// Clears any tooltip left by earlier GUI code, so only tooltips from buttons drawn below
		// reach DisplaySpellMouseOver.
		UnityEngine.GUI.tooltip = string.Empty;
		float offset = 0f;
		int i = 0;
		GameSpecific.SkillNode skillNode;
		// branch1 is the lowest row, with small nodes at y 54.7 and large nodes at y 52.9. offset
		// advances from x 36.25 by each node's width, so the sequence small, large, small lands at
		// x 36.25, 37.85 and 41.35.
		for (; i < UnityScript.Lang.Extensions.get_length(transformation.skillTree.branch1); i = checked(i + 1))
		{
			skillNode = transformation.skillTree.branch1[i];
			// Identifiers containing "%" are drawn as small 1.5 by 2.25 buttons with the
			// characterOn or character texture and no tooltip. All others are 3.5 by 6 thumbnail
			// buttons.
			if (skillNode.identifier.Contains("%"))
			{
				if (skillNode.enabled)
				{
					if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 54.7f, 1.5f, 2.25f), characterOn, "Clear"))
					{
					}
				}
				else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 54.7f, 1.5f, 2.25f), character, "Clear"))
				{
					// The first node of a branch requires branch0[1]. Every later node requires
					// the node just before it in the same branch, so a branch must be bought from
					// left to right.
					if (i == 0 && transformation.skillTree.branch0[1].enabled || i != 0 && transformation.skillTree.branch1[checked(i - 1)].enabled)
					{
						PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
					}
					else
					{
						AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
					}
				}
				// Small nodes take 1.6 units of width, the 1.5 wide button plus a 0.1 gap.
				offset += 1.6f;
			}
			else
			{
				if (skillNode.enabled)
				{
					// An acquired node loads its thumbnail under Spells/_Active/, and clicking it
					// makes its attack (looked up by valueText) the selected one. An unacquired
					// node uses the Spells/_Quick/ path instead.
					if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 52.9f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Active/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
					{
						this.selectedAttack = PlayerManager.Get().GetSpecialAttackIndex(this.selectedForm, skillNode.valueText);
						AudioPlayer.Get().PlayAudio(GUIManager.Get().rectClickSound, 1f);
					}
				}
				else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 52.9f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Quick/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
				{
					// Same prerequisite rule as for small nodes: branch0[1] for the first node,
					// otherwise the previous node of branch1.
					if (i == 0 && transformation.skillTree.branch0[1].enabled || i != 0 && transformation.skillTree.branch1[checked(i - 1)].enabled)
					{
						PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
					}
					else
					{
						AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
					}
				}
				// Large nodes take 3.5 units, exactly their width, so neighbouring thumbnails
				// touch.
				offset += 3.5f;
			}
		}
		// Resets the x offset so branch2 starts at the same x as branch1, one row of 8 units
		// higher.
		offset = 0;
		i = 0;
		for (; i < UnityScript.Lang.Extensions.get_length(transformation.skillTree.branch2); i = checked(i + 1))
		{
			skillNode = transformation.skillTree.branch2[i];
			if (skillNode.identifier.Contains("%"))
			{
				if (skillNode.enabled)
				{
					if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 46.7f, 1.5f, 2.25f), characterOn, "Clear"))
					{
					}
				}
				else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 46.7f, 1.5f, 2.25f), character, "Clear"))
				{
					// Prerequisite check for branch2: branch0[1] for its first node, otherwise
					// branch2[i - 1].
					if (i == 0 && transformation.skillTree.branch0[1].enabled || i != 0 && transformation.skillTree.branch2[checked(i - 1)].enabled)
					{
						PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
					}
					else
					{
						AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
					}
				}
				offset = offset + 1.6f;
			}
			else
			{
				if (skillNode.enabled)
				{
					if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 44.9f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Active/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
					{
						this.selectedAttack = PlayerManager.Get().GetSpecialAttackIndex(this.selectedForm, skillNode.valueText);
						AudioPlayer.Get().PlayAudio(GUIManager.Get().rectClickSound, 1f);
					}
				}
				else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 44.9f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Quick/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
				{
					// Same rule for large branch2 nodes, checked against branch2 rather than
					// branch1.
					if (i == 0 && transformation.skillTree.branch0[1].enabled || i != 0 && transformation.skillTree.branch2[checked(i - 1)].enabled)
					{
						PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
					}
					else
					{
						AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
					}
				}
				offset += 3.5f;
			}
		}
		// branch3 is the top row, 8 units above branch2, again starting at x 36.25.
		offset = 0;
		i = 0;
		for (; i < UnityScript.Lang.Extensions.get_length(transformation.skillTree.branch3); i = checked(i + 1))
		{
			skillNode = transformation.skillTree.branch3[i];
			if (skillNode.identifier.Contains("%"))
			{
				if (skillNode.enabled)
				{
					if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 38.7f, 1.5f, 2.25f), characterOn, "Clear"))
					{
					}
				}
				else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 38.7f, 1.5f, 2.25f), character, "Clear"))
				{
					// Prerequisite check for branch3: branch0[1] for its first node, otherwise
					// branch3[i - 1].
					if (i == 0 && transformation.skillTree.branch0[1].enabled || i != 0 && transformation.skillTree.branch3[checked(i - 1)].enabled)
					{
						PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
					}
					else
					{
						AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
					}
				}
				offset = offset + 1.6f;
			}
			else
			{
				if (skillNode.enabled)
				{
					if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 36.9f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Active/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
					{
						this.selectedAttack = PlayerManager.Get().GetSpecialAttackIndex(this.selectedForm, skillNode.valueText);
						AudioPlayer.Get().PlayAudio(GUIManager.Get().rectClickSound, 1f);
					}
				}
				else
				{
					if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(36.25f + offset, 36.9f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Quick/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
					{
						// Same rule for large branch3 nodes.
						if (i == 0 && transformation.skillTree.branch0[1].enabled || i != 0 && transformation.skillTree.branch3[checked(i - 1)].enabled)
						{
							PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
						}
						else
						{
							AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
						}
					}
				}
				offset += 3.5f;
			}
		}
		// The two root nodes sit left of the branches. Once branch0 has one entry, branch0[1] is
		// read as well, so the tree needs at least two there.
		if (UnityScript.Lang.Extensions.get_length(transformation.skillTree.branch0) >= 1)
		{
			skillNode = transformation.skillTree.branch0[0];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(31f, 46.7f, 1.5f, 2.25f), characterOn, "Clear"))
				{
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(31f, 46.7f, 1.5f, 2.25f), character, "Clear"))
			{
				// The small root node has no prerequisite, so clicking it always asks to acquire
				// it.
				PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
			}
			// The large root node at x 32.6 unlocks the first node of every branch and itself
			// needs branch0[0].
			skillNode = transformation.skillTree.branch0[1];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(32.6f, 44.7f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Active/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
				{
					this.selectedAttack = PlayerManager.Get().GetSpecialAttackIndex(this.selectedForm, skillNode.valueText);
					AudioPlayer.Get().PlayAudio(GUIManager.Get().rectClickSound, 1f);
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(32.6f, 44.7f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Quick/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
			{
				if (transformation.skillTree.branch0[0].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
		}
		// The remaining branch0 entries form a row above branch1 of alternating small (even index,
		// y 59.4) and large (odd index, y 62.1) nodes, stepping right by about 4.2 units per pair,
		// plus branch0[12] at the far right. Once the count reaches 3, indices up to 12 are read.
		if (UnityScript.Lang.Extensions.get_length(transformation.skillTree.branch0) >= 3)
		{
			skillNode = transformation.skillTree.branch0[2];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(38.85f, 59.4f, 1.5f, 2.25f), characterOn, "Clear"))
				{
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(38.85f, 59.4f, 1.5f, 2.25f), character, "Clear"))
			{
				// Each small node branch0[2k] requires branch1[2k - 1]: here branch0[2] needs
				// branch1[1], and branch0[10] needs branch1[9].
				if (transformation.skillTree.branch1[1].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
			skillNode = transformation.skillTree.branch0[3];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(37.85f, 62.1f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Active/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
				{
					this.selectedAttack = PlayerManager.Get().GetSpecialAttackIndex(this.selectedForm, skillNode.valueText);
					AudioPlayer.Get().PlayAudio(GUIManager.Get().rectClickSound, 1f);
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(37.85f, 62.1f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Quick/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
			{
				// Each large node branch0[2k + 1] requires the small node just before it: here
				// branch0[3] needs branch0[2].
				if (transformation.skillTree.branch0[2].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
			skillNode = transformation.skillTree.branch0[4];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(43.05f, 59.4f, 1.5f, 2.25f), characterOn, "Clear"))
				{
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(43.05f, 59.4f, 1.5f, 2.25f), character, "Clear"))
			{
				// branch0[4] requires branch1[3].
				if (transformation.skillTree.branch1[3].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
			skillNode = transformation.skillTree.branch0[5];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(42f, 62.1f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Active/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
				{
					this.selectedAttack = PlayerManager.Get().GetSpecialAttackIndex(this.selectedForm, skillNode.valueText);
					AudioPlayer.Get().PlayAudio(GUIManager.Get().rectClickSound, 1f);
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(42f, 62.1f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Quick/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
			{
				// branch0[5] requires branch0[4].
				if (transformation.skillTree.branch0[4].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
			skillNode = transformation.skillTree.branch0[6];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(47.25f, 59.4f, 1.5f, 2.25f), characterOn, "Clear"))
				{
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(47.25f, 59.4f, 1.5f, 2.25f), character, "Clear"))
			{
				// branch0[6] requires branch1[5].
				if (transformation.skillTree.branch1[5].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
			skillNode = transformation.skillTree.branch0[7];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(46.25f, 62.1f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Active/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
				{
					this.selectedAttack = PlayerManager.Get().GetSpecialAttackIndex(this.selectedForm, skillNode.valueText);
					AudioPlayer.Get().PlayAudio(GUIManager.Get().rectClickSound, 1f);
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(46.25f, 62.1f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Quick/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
			{
				// branch0[7] requires branch0[6].
				if (transformation.skillTree.branch0[6].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
			skillNode = transformation.skillTree.branch0[8];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(51.45f, 59.4f, 1.5f, 2.25f), characterOn, "Clear"))
				{
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(51.45f, 59.4f, 1.5f, 2.25f), character, "Clear"))
			{
				// branch0[8] requires branch1[7].
				if (transformation.skillTree.branch1[7].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
			skillNode = transformation.skillTree.branch0[9];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(50.4f, 62.1f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Active/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
				{
					this.selectedAttack = PlayerManager.Get().GetSpecialAttackIndex(this.selectedForm, skillNode.valueText);
					AudioPlayer.Get().PlayAudio(GUIManager.Get().rectClickSound, 1f);
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(50.4f, 62.1f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Quick/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
			{
				// branch0[9] requires branch0[8].
				if (transformation.skillTree.branch0[8].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
			skillNode = transformation.skillTree.branch0[10];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(55.65f, 59.4f, 1.5f, 2.25f), characterOn, "Clear"))
				{
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(55.65f, 59.4f, 1.5f, 2.25f), character, "Clear"))
			{
				// branch0[10] requires branch1[9].
				if (transformation.skillTree.branch1[9].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
			skillNode = transformation.skillTree.branch0[11];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(54.65f, 62.1f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Active/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
				{
					this.selectedAttack = PlayerManager.Get().GetSpecialAttackIndex(this.selectedForm, skillNode.valueText);
					AudioPlayer.Get().PlayAudio(GUIManager.Get().rectClickSound, 1f);
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(54.65f, 62.1f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Quick/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
			{
				// branch0[11] requires branch0[10].
				if (transformation.skillTree.branch0[10].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
			// branch0[12] is drawn at the right end of the middle row, level with the root node.
			skillNode = transformation.skillTree.branch0[12];
			if (skillNode.enabled)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(58.25f, 44.7f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Active/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
				{
					this.selectedAttack = PlayerManager.Get().GetSpecialAttackIndex(this.selectedForm, skillNode.valueText);
					AudioPlayer.Get().PlayAudio(GUIManager.Get().rectClickSound, 1f);
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(58.25f, 44.7f, 3.5f, 6f), new UnityEngine.GUIContent(GetThumbnail(RuntimeServices.op_Addition("Spells/_Quick/", skillNode.thumbnail)), skillNode.identifier), "Clear"))
			{
				// Needs the tenth node of all three branches at once, so each branch must be
				// filled to index 9 first.
				if (transformation.skillTree.branch1[9].enabled && transformation.skillTree.branch2[9].enabled && transformation.skillTree.branch3[9].enabled)
				{
					PlayerManager.Get().AcquireSkill(this.selectedForm, skillNode.identifier);
				}
				else
				{
					AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1f);
				}
			}
		}
		// Unity sets GUI.tooltip to the tooltip of the control under the mouse, so only a large
		// node's identifier can arrive here. Drawing the box last keeps it on top of the buttons,
		// and clearing the tooltip afterwards stops it from reaching later GUI code.
		DisplaySpellMouseOver(UnityEngine.GUI.tooltip);
		UnityEngine.GUI.tooltip = string.Empty;
	}
	/// <summary>
	/// Draws a box at the mouse with the skill name, its description and, for most skills, target,
	/// mana and damage lines. The skill is looked up by identifier in the transformation of
	/// selectedForm.
	/// </summary>
	private void DisplaySpellMouseOver(string spellIdentifier)
	{
		// Nothing is drawn when no node is hovered or while showUnload is set.
		if (spellIdentifier == string.Empty || this.showUnload)
		{
			return;
		}
		float mouseX = Input.mousePosition.x;
		float height = Screen.height;
		// The y value is flipped because Input.mousePosition counts from the bottom of the screen
		// and GUI rects count from the top. Width is 20 percent of the screen and height 15
		// percent, with minimums of 300 and 135: on a 1280 by 720 screen, 256 and 108 are raised
		// to 300 and 135.
		UnityEngine.Rect rect = new UnityEngine.Rect(mouseX, height - Input.mousePosition.y, UnityEngine.Mathf.Clamp(Screen.width * 0.2f, 300f, float.PositiveInfinity), UnityEngine.Mathf.Clamp(Screen.height * 0.15f, 135f, float.PositiveInfinity));
		GameSpecific.SkillNode skill = PlayerManager.Get().GetSkill(PlayerManager.GetTransformation(this.selectedForm), spellIdentifier);
		// The same empty box is drawn three times on one rect, so its background is layered three
		// times.
		UnityEngine.GUI.Box(rect, string.Empty);
		UnityEngine.GUI.Box(rect, string.Empty);
		UnityEngine.GUI.Box(rect, string.Empty);
		UnityEngine.GUI.Label(new UnityEngine.Rect(rect.x + 10f, rect.y + 10f, rect.width - 20f, rect.height - 20f), spellIdentifier, "RegularText");
		UnityEngine.GUI.Label(new UnityEngine.Rect(rect.x + 10f, rect.y + 35f, rect.width - 20f, rect.height - 70f), skill.Description());
		// Identifiers containing "Concentration" or "Focus" get only the name and description,
		// with no attack lookup.
		if (!spellIdentifier.Contains("Concentration") && !spellIdentifier.Contains("Focus"))
		{
			Action attackDataForCreature = PlayerManager.Get().GetAttackDataForCreature(this.selectedForm, skill.valueText);
			// The target line appears only when the attack requires a target. Otherwise that text
			// is empty and the mana line starts the block.
			string targetText = (!attackDataForCreature.targetRequired) ? string.Empty : ContentManager.Get().GetOtherDialogText("menu-targetNeeded");
			// Uses a leading newline so the mana cost sits under the target text, and a tab pair
			// below separates it from damage on the same line.
			string manaText = RuntimeServices.op_Addition(targetText, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", ContentManager.Get().GetOtherDialogText("menu-manaCost")), " : "), attackDataForCreature.manaCost));
			string text = RuntimeServices.op_Addition(manaText, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\t\t", ContentManager.Get().GetOtherDialogText("menu-damage")), " : "), GetAttackDamageText(attackDataForCreature)));
			UnityEngine.GUI.Label(new UnityEngine.Rect(rect.x + 10f, rect.y + 95f, rect.width - 20f, rect.height - 20f), text);
		}
	}
	/// <summary>
	/// Draws a one-label box at the mouse for a portrait, sized to the text. Like the spell box, it
	/// is skipped for an empty string or while showUnload is set.
	/// </summary>
	private void DisplayPortraitMouseOver(string portraitText)
	{
		if (portraitText == string.Empty || this.showUnload)
		{
			return;
		}
		float mouseX = Input.mousePosition.x;
		float height = Screen.height;
		// Width is 6.5 percent of the screen but at least 11 units per character: a 4-letter text
		// needs 44, so on a 1920-wide screen the 124.8 from the percentage wins. Height is 5
		// percent with a floor of 45.
		UnityEngine.Rect rect = new UnityEngine.Rect(mouseX, height - Input.mousePosition.y, UnityEngine.Mathf.Clamp(Screen.width * 0.065f, checked(portraitText.Length * 11), float.PositiveInfinity), UnityEngine.Mathf.Clamp(Screen.height * 0.05f, 45f, float.PositiveInfinity));
		UnityEngine.GUI.Box(rect, string.Empty);
		UnityEngine.GUI.Box(rect, string.Empty);
		UnityEngine.GUI.Box(rect, string.Empty);
		UnityEngine.GUI.Label(new UnityEngine.Rect(rect.x + 10f, rect.y + 10f, rect.width - 20f, rect.height - 20f), portraitText, "RegularText");
	}
	/// <summary>
	/// Builds the damage part of the spell box. A negative value is shown as the percentage of its
	/// magnitude, and a non-zero damageOverTime vector adds a term shaped x*(zs/ys).
	/// </summary>
	private string GetAttackDamageText(Action attack)
	{
		string text = string.Empty;
		if (attack.damage >= 0)
		{
			// Non-negative damage is shown as the plain number, and -25 becomes "25%".
			text = RuntimeServices.op_Addition(text, attack.damage);
		}
		else
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(-attack.damage, "%"));
		}
		if (attack.damageOverTime != Vector3.zero)
		{
			if (text != string.Empty)
			{
				text = RuntimeServices.op_Addition(text, " + ");
			}
			// A per-tick amount x of zero or less is shown as a percentage of its magnitude, the
			// same way as direct damage. Damage 10 with damageOverTime (3, 1, 5) gives "10 +
			// 3*(5s/1s)".
			object tickDamage = attack.damageOverTime.x;
			if (attack.damageOverTime.x <= 0f)
			{
				tickDamage = RuntimeServices.op_Addition(-attack.damageOverTime.x, "%");
			}
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(tickDamage, "*("), attack.damageOverTime.z), "s/"), attack.damageOverTime.y), "s)"));
		}
		return text;
	}
	/// <summary>
	/// Draws the quest log: the primary and secondary lists down the left, then the quest chosen in
	/// previewIndex4 with its tracking button and objective progress.
	/// </summary>
	private void DisplayQuests()
	{
		Quest[] quests = QuestManager.Get().quests;
		List<Quest> primaryQuests = new List<Quest>();
		List<Quest> secondaryQuests = new List<Quest>();
		Quest[] array = quests;
		int i = 0;
		int questCount = checked(array.Length);
		Quest questEntry;

		while (i < questCount)
		{
			questEntry = array[i];

			// Only quests in the Active state are listed. Active quests whose display code is
			// neither Primary nor Secondary appear in neither list.
			if (questEntry.questState == QuestStatus.Active)
			{
				if (questEntry.displayCode == QuestDisplay.Primary)
				{
					primaryQuests.Add(questEntry);
				}
				else if (questEntry.displayCode == QuestDisplay.Secondary)
				{
					secondaryQuests.Add(questEntry);
				}
			}
			i = checked(i + 1);
		}
		int rowY;
		// The primary header sits at y 22, and each quest row is 4 units below the one before,
		// starting at y 25.
		UnityEngine.GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(10, 22, 23, 3.5f), ContentManager.Get().GetOtherDialogText("quest-Primary"), "MenuTextSmall");
		for (i = 0; i < primaryQuests.Count; i = checked(i + 1))
		{
			if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(11, checked(25 + i * 4), 23, 3.5f), primaryQuests[i].DisplayName(), "Clear"))
			{
				// previewIndex4 stores the quest's index in QuestManager's full array, not its
				// position in this list, which is why the detail view indexes quests directly.
				this.previewIndex4 = QuestManager.Get().GetQuestIndex(primaryQuests[i].identifier);
			}
		}

		// The secondary header follows the primary rows directly. With 2 primary quests it lands
		// at y 33, and secondary rows start 3 units lower at y 36, then y 40.
		rowY = checked(25 + primaryQuests.Count * 4);
		UnityEngine.GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(10, rowY, 23, 3.5f), ContentManager.Get().GetOtherDialogText("quest-Secondary"), "MenuTextSmall");
		for (i = 0; i < secondaryQuests.Count; i = checked(i + 1))
		{
			rowY = checked(28 + primaryQuests.Count * 4 + i * 4);
			if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(11, rowY, 23, 3.5f), secondaryQuests[i].DisplayName(), "Clear"))
			{
				this.previewIndex4 = QuestManager.Get().GetQuestIndex(secondaryQuests[i].identifier);
			}
		}

		// -1 marks that no quest is selected, and only an empty label is drawn.
		if (this.previewIndex4 == -1)
		{
			UnityEngine.GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(50f, 50f, 40f, 4f), string.Empty, "MenuTextBig");
		}
		else
		{
			UnityEngine.GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(40f, 25f, 35f, 4f), quests[this.previewIndex4].DisplayName(), "MenuTextBig");
			UnityEngine.GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(42f, 30f, 47f, 20f), quests[this.previewIndex4].description, "MenuTextSmall");
			// The button toggles tracking: it offers Track when the tracked index differs from the
			// selection, and Stop Tracking when it matches.
			if (QuestManager.Get().questTracker != this.previewIndex4)
			{
				if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(85f, 25f, 15f, 10f), ContentManager.Get().GetOtherDialogText("menu-TrackQuest"), "Clear"))
				{
					QuestManager.Get().TrackQuest(this.previewIndex4);
				}
			}
			else if (UnityEngine.GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(85f, 25f, 15f, 10f), ContentManager.Get().GetOtherDialogText("menu-StopTrackQuest"), "Clear"))
			{
				// Stopping also clears the selection, so the objectives are not drawn on this pass.
				QuestManager.Get().StopTracking();
				return;
			}
			int objectiveIndex = 0;
			int objectiveCount = checked(quests[this.previewIndex4].objectives.Length);
			GameSpecific.QuestObjective questObjective;

			while (objectiveIndex < objectiveCount)
			{
				questObjective = quests[this.previewIndex4].objectives[objectiveIndex];
				// An objective with an empty description falls back to its objective type name
				// followed by its parameter.
				string text = (!(questObjective.Description() != string.Empty)) ? RuntimeServices.op_Addition(RuntimeServices.op_Addition(questObjective.objectiveType.ToString(), " "), questObjective.objectiveParameter) : questObjective.Description();
				// Each objective row shows "text ( current/required )", with rows 4.6 units apart
				// starting at y 42.
				UnityEngine.GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(45f, 42f + objectiveIndex * 4.6f, 40f, 4f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(text, " ( "), questObjective.valueCurrent), "/"), questObjective.valueRequired), " )"), "MenuTextSmall");
				objectiveIndex = checked(objectiveIndex + 1);
			}
		}
	}
}

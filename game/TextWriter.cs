/*
 * Each context-menu export picks its file name, truncates the file with Begin, and finds the
 * scene's ContentManager, QuestManager or PlayerManager through FindObjectOfType. It then writes
 * one block per entry: the identifier, then the first name and description, then a separator.
 * Write reopens the file in append mode for every line, so the order of Write calls is the file's
 * line order. Save All runs the seven exports in sequence, each into its own file.
 */
using UnityEngine;
using System.IO;
using static GameSpecific;

/// <summary>
/// Writes the game's translatable text to files under Assets/$Traductions, each export anew; that
/// folder must already exist or the writes throw.
/// </summary>
public class TextWriter : MonoBehaviour {

	// Fields

	private const string emptyLine = "\n";

	// Reference

	string basePath { get { return Application.dataPath + "/$Traductions/"; } }

	// Editor

	[Space(15f)] public string fileItem = "Item.txt";
	/// <summary>
	/// Each file name is appended directly to basePath, which already ends with a slash, so a name
	/// is a plain relative file name.
	/// </summary>
	[Space(15f)] public string fileDialog = "Dialog.txt";
	[Space(15f)] public string fileDialogOther = "DialogOther.txt";
	[Space(15f)] public string fileAchievement = "Achievement.txt";
	[Space(15f)] public string fileQuest = "Quest.txt";
	[Space(15f)] public string fileTransformation = "Transformation.txt";
	[Space(15f)] public string fileSkillNode = "SkillNode.txt";

	[ContextMenu("Save All")]
	void Test0() {
		// The exports write separate files, but nothing catches errors here, so an exception in
		// one export stops every export after it.
		Test1();
		Test2();
		Test3();
		Test4();
		Test5();
		Test6();
		Test7();
	}

	[ContextMenu("Save Items")]
	void Test1() {
		var file = fileItem;
		Begin(file);
		// A ContentManager must be active in the open scenes. Otherwise FindObjectOfType returns
		// null and reading items throws.
		var items = this.GetContent().items;

		foreach (Item item in items) {
			Write(file, item.identifier);
			// Only element 0 of identifiers and descriptions is written, so each item needs at
			// least one entry in both or the export stops with an index error.
			Write(file, item.identifiers[0]);
			Write(file, item.descriptions[0]);
			// emptyLine already holds a newline and WriteLine adds another, so each block ends
			// with two blank lines before the next identifier.
			Write(file, emptyLine);
		}
	}

	[ContextMenu("Save Dialogs")]
	void Test2() {
		var file = fileDialog;
		Begin(file);
		var dialogs = this.GetContent().dialogs;

		foreach (DialogText dialog in dialogs) {
			Write(file, dialog.identifier);
			// Dialogs are written in full: the identifier, then seven language texts in fixed
			// order, English through Russian, one per line.
			Write(file, dialog.textEnglish);
			Write(file, dialog.textFrench);
			Write(file, dialog.textGerman);
			Write(file, dialog.textItalian);
			Write(file, dialog.textPolish);
			Write(file, dialog.textSpanish);
			Write(file, dialog.textRussian);
			Write(file, emptyLine);
		}
	}

	[ContextMenu("Save Other Dialogs")]
	void Test3() {
		var file = fileDialogOther;
		Begin(file);
		// This uses the same layout as Save Dialogs but reads dialogsOther.
		var dialogs = GetContent().dialogsOther;

		foreach (DialogText dialog in dialogs) {
			Write(file, dialog.identifier);
			Write(file, dialog.textEnglish);
			Write(file, dialog.textFrench);
			Write(file, dialog.textGerman);
			Write(file, dialog.textItalian);
			Write(file, dialog.textPolish);
			Write(file, dialog.textSpanish);
			Write(file, dialog.textRussian);
			Write(file, emptyLine);
		}

		// Writing an empty string still emits a line break, so the file ends with one extra blank
		// line.
		Write(file, string.Empty);
	}

	[ContextMenu("Save Achievements")]
	void Test4() {
		var file = fileAchievement;
		Begin(file);
		var achievements = GetContent().achievements;

		foreach (AchievementInfo achievement in achievements) {
			Write(file, achievement.identifier);
			// As with items, only element 0 of displayName and description is exported.
			Write(file, achievement.displayName[0]);
			Write(file, achievement.description[0]);
			Write(file, emptyLine);
		}
		
		Write(file, string.Empty);
	}

	[ContextMenu("Save Quests")]
	void Test5() {
		var file = fileQuest;
		Begin(file);
		// Quests come from the QuestManager rather than the ContentManager.
		var quests = GetQuest().quests;

		foreach (Quest quest in quests) {
			Write(file, quest.identifier);
			Write(file, quest.displayNames[0]);
			Write(file, quest.descriptions[0]);

			foreach (QuestObjective objective in quest.objectives) {
				// An objective with no descriptions gets a new array of 12 null slots and writes
				// nothing, and that array stays on the objective object. On a later export, its
				// null first entry differs from string.Empty, so a line of just "--> " is written.
				// A first description equal to string.Empty is skipped.
				if (objective.objectiveDescriptions.Length < 1)
					objective.objectiveDescriptions = new string[12];

				else if (objective.objectiveDescriptions[0] != string.Empty)
					Write(file, "--> " + objective.objectiveDescriptions[0]);
			}

			Write(file, emptyLine);
		}

		Write(file, string.Empty);
	}

	[ContextMenu("Save Transformations")]
	void Test6() {
		var file = fileTransformation;
		Begin(file);
		// Actives and passives both come from the PlayerManager, and for each only the identifier
		// and first name are written, with no description.
		var transfos = GetPlayer().transformations;
		var passives = GetPlayer().transformationsPassive;

		foreach (var transfo in transfos) {
			Write(file, transfo.identifier);
			Write(file, transfo.identifiers[0]);
			Write(file, emptyLine);
		}

		// This banner line separates the active block from the passive block in the file.
		Write(file, "-~-~-~-~- << ACTIVES || PASSIVES >> -~-~-~-~-");

		foreach (var transfo in passives) {
			Write(file, transfo.identifier);
			Write(file, transfo.identifiers[0]);
			Write(file, emptyLine);
		}

		Write(file, string.Empty);
	}

	[ContextMenu("Save SkillNodes")]
	void Test7() {
		var file = fileSkillNode;
		Begin(file);
		// The skill tree of defaultDysan supplies the common nodes, which are written before any
		// transformation's own nodes.
		var mainStatistics = GetPlayer().defaultDysan;

		// common
		foreach (SkillNode node in mainStatistics.skillTree.branch0) {
			// Nodes whose identifier contains '%' are skipped in every branch. Each kept node uses
			// the same four-line block as items.
			if (node.identifier.Contains("%")) { continue; }
			Write(file, node.identifier);
			Write(file, node.identifiers[0]);
			Write(file, node.descriptions[0]);
			Write(file, emptyLine);
		}

		foreach (SkillNode node in mainStatistics.skillTree.branch1) {
			if (node.identifier.Contains("%")) { continue; }
			Write(file, node.identifier);
			Write(file, node.identifiers[0]);
			Write(file, node.descriptions[0]);
			Write(file, emptyLine);
		}

		foreach (SkillNode node in mainStatistics.skillTree.branch2) {
			if (node.identifier.Contains("%")) { continue; }
			Write(file, node.identifier);
			Write(file, node.identifiers[0]);
			Write(file, node.descriptions[0]);
			Write(file, emptyLine);
		}

		foreach (SkillNode node in mainStatistics.skillTree.branch3) {
			if (node.identifier.Contains("%")) { continue; }
			Write(file, node.identifier);
			Write(file, node.identifiers[0]);
			Write(file, node.descriptions[0]);
			Write(file, emptyLine);
		}

		// specific
		var transformations = GetPlayer().transformations;

		// Then each entry of transformations, not transformationsPassive, adds its four branches
		// in array order.
		foreach (TransformationInfo transformation in transformations) {
			foreach (SkillNode node in transformation.skillTree.branch0) {
				if (node.identifier.Contains("%")) { continue; }
				Write(file, node.identifier);
				Write(file, node.identifiers[0]);
				Write(file, node.descriptions[0]);
				Write(file, emptyLine);
			}

			foreach (SkillNode node in transformation.skillTree.branch1) {
				if (node.identifier.Contains("%")) { continue; }
				Write(file, node.identifier);
				Write(file, node.identifiers[0]);
				Write(file, node.descriptions[0]);
				Write(file, emptyLine);
			}

			foreach (SkillNode node in transformation.skillTree.branch2) {
				if (node.identifier.Contains("%")) { continue; }
				Write(file, node.identifier);
				Write(file, node.identifiers[0]);
				Write(file, node.descriptions[0]);
				Write(file, emptyLine);
			}

			foreach (SkillNode node in transformation.skillTree.branch3) {
				if (node.identifier.Contains("%")) { continue; }
				Write(file, node.identifier);
				Write(file, node.identifiers[0]);
				Write(file, node.descriptions[0]);
				Write(file, emptyLine);
			}
		}

		Write(file, string.Empty);
	}

	// Primitves

	void Begin(string path) {
		// Each export starts its file empty, so exporting again does not repeat the content.
		File.WriteAllText(basePath + path, string.Empty);
	}

	void Write(string path, string data) {
		// Each call opens the file for append, writes one line ending in the platform newline and
		// disposes the writer, so no handle is kept between calls.
		using (StreamWriter sw = File.AppendText(basePath + path)) {
			sw.WriteLine(data);
			sw.Close();
		}
	}

	// Accessors

	Object GetManager<T>() {
		// FindObjectOfType returns the first active loaded object of type T, or null, and the
		// callers' as casts keep that null.
		return FindObjectOfType(typeof(T));
	}

	ContentManager GetContent() {
		return GetManager<ContentManager>() as ContentManager;
	}

	PlayerManager GetPlayer() {
		return GetManager<PlayerManager>() as PlayerManager;
	}

	QuestManager GetQuest() {
		return GetManager<QuestManager>() as QuestManager;
	}
}

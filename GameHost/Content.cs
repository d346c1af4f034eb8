// The content data the in-game screens read, on the system prefab: memories, items, dialogs, quests, hints,
// the levels' maps, the forms the player can take with their attacks and skill trees,
// and the HUD's art arrays (blank placeholders). Texts are their ids, as in texts.txt.
using UnityEngine;
using static GameSpecific;

public static partial class GameHost
{
	static partial void RegisterContent(GameObject system)
	{
		ContentManager content = (ContentManager)system.GetComponent(typeof(ContentManager));
		content.memories = new GameMemory[] { new GameMemory("PDstart", 0), new GameMemory("CarreRouge", 0), new GameMemory("isIll", 0) };
		content.items = new Item[] { NewItem("Half health potion", ItemType.PotionHealth, 50), NewItem("Full health potion", ItemType.PotionHealth, 100), NewItem("Half mana potion", ItemType.PotionMana, 50), NewItem("Full mana potion", ItemType.PotionMana, 100), NewItem("Key", ItemType.Quest, 0), NewItem("Amber", ItemType.Quest, 0), NewItem("Pelt", ItemType.Quest, 0) };
		content.dialogs = new DialogText[] { new DialogText { identifier = "dialog-Welcome", textEnglish = "dialog-Welcome", textFrench = "dialog-Welcome" } };

		// The hunt, locked until a QuestUnlock opens it, ends by itself once its wolf, its pelt and two finds of its
		// den count: it gives experience, unlocks the amber quest and launches the herbs quest, whose end asks the
		// player first. The amber quest ends as the second amber is looted, takes the amber and gives a half mana potion.
		Quest herbs = NewQuest("quest-Herbs", QuestDisplay.Secondary, Objective(QuestObjectiveType.ExploreArea, "Grove", 1));
		herbs.autocompletionText = "quest-Herbs-done";
		Quest hunt = NewQuest("quest-Hunt", QuestDisplay.Secondary, Objective(QuestObjectiveType.KillCreature, "Wolf", 1), Objective(QuestObjectiveType.CollectItem, "Pelt", 1), Objective(QuestObjectiveType.ExploreArea, "Den", 2));
		hunt.autocomplete = true;
		hunt.rewardXP = 150;
		hunt.unlockIdentifiers = new string[] { "quest-Amber" };
		hunt.launchIdentifier = "quest-Herbs";
		Quest amber = NewQuest("quest-Amber", QuestDisplay.Secondary, Objective(QuestObjectiveType.CollectItem, "Amber", 2));
		amber.autocomplete = amber.autocompleteItems = true;
		amber.rewardItems = new string[] { "Half mana potion" };
		hunt.questState = amber.questState = QuestStatus.Locked;
		((QuestManager)system.GetComponent(typeof(QuestManager))).quests = new Quest[] {
			NewQuest("quest-Gate", QuestDisplay.Primary, Objective(QuestObjectiveType.CollectItem, "Key", 1), Objective(QuestObjectiveType.KillCreature, "Wolf", 3)), herbs, hunt, amber };

		GUIManager gui = (GUIManager)system.GetComponent(typeof(GUIManager));
		gui.hints = new HintData[] { NewHint("hint-Combat", true), NewHint("hint-Map", true), NewHint("hint-Door", false) };
		gui.portraitHealth = Placeholders("portraitHealth", 11);
		gui.portraitMana = Placeholders("portraitMana", 11);
		gui.mapIcons = Placeholders("mapIcon", 3);
		gui.mapIconsOn = Placeholders("mapIconOn", 3);
		gui.statsExplications = Placeholders("statsExplications", 12);

		// One map a level index, as GetAreaMap reads them; each is named when a MapReveal reveals it.
		PlayerManager players = (PlayerManager)system.GetComponent(typeof(PlayerManager));
		players.maps = new AreaMap[13];
		for (int i = 0; i < players.maps.Length; i++)
			players.maps[i] = new AreaMap();
		// The player's own form (which costs no mana), three forms (the drakeling flies) and a passive one that draining unlocks.
		players.transformations = new TransformationInfo[] {
			NewForm("Dysan", "[Player]", true, NewAttack("Fireball", true), NewAttack("Shield", false), NewAttack("Shockwave", true), NewAttack("Curse", true)),
			NewForm("Wolf", "Wolf", false, NewAttack("Bite", true)),
			NewForm("Bear", "Bear", false),
			NewForm("Drakeling", "Drakeling", false) };
		players.transformations[0].manaCostPerSecond = 0f;
		// The own form gives the player back its own moves and offsets, which a transformation copies from the form.
		TransformationInfo own = players.transformations[0];
		own.canClimb = own.canBalance = own.canPush = own.canHold = true;
		own.speedClimb = players.defaultDysan.speedClimb;
		own.offsetLadder = players.defaultDysan.ladderOffset;
		own.offsetObject = players.defaultDysan.objectOffset;
		players.transformations[3].canFly = true;
		players.transformationsPassive = new TransformationInfo[] { NewForm("Rabbit", "Rabbit", false) };
		// The player starts in the own form: its thumbnail for the HUD, its skill tree (which UpdateStatistics
		// copies back into the form).
		foreach (Statistics statistics in new Statistics[] { players.defaultDysan, players.playerStatistics })
		{
			statistics.thumbnail = "Dysan";
			statistics.skillTree = players.transformations[0].skillTree;
		}
	}

	static Item NewItem(string identifier, ItemType type, int consumeValue)
	{
		Item item = new Item { identifier = identifier, thumbnail = identifier, type = type, consumeValue = consumeValue };
		item.identifiers[0] = item.identifiers[1] = item.descriptions[0] = item.descriptions[1] = identifier;
		return item;
	}

	// A quest whose acceptance and end run the events "<identifier>-accepted" and "<identifier>-completed".
	static Quest NewQuest(string identifier, QuestDisplay display, params QuestObjective[] objectives)
	{
		Quest quest = new Quest { identifier = identifier, displayName = identifier, displayCode = display, description = identifier + "-description", objectives = objectives, eventAccept = identifier + "-accepted", eventComplete = identifier + "-completed" };
		quest.displayNames[0] = quest.displayNames[1] = identifier;
		return quest;
	}

	static QuestObjective Objective(QuestObjectiveType type, string parameter, int required)
	{
		QuestObjective objective = new QuestObjective { objectiveType = type, objectiveParameter = parameter, valueRequired = required };
		objective.objectiveDescriptions[0] = objective.objectiveDescriptions[1] = type + " " + parameter;
		return objective;
	}

	static HintData NewHint(string identifier, bool helpful)
	{
		return new HintData { identifier = identifier, isHelpfulHint = helpful, hintEnglish = Placeholder(identifier), hintFrench = Placeholder(identifier + "-fr") };
	}

	static Texture2D[] Placeholders(string name, int count)
	{
		Texture2D[] textures = new Texture2D[count];
		for (int i = 0; i < count; i++)
			textures[i] = Placeholder(name + i);
		return textures;
	}

	static Action NewAttack(string identifier, bool available)
	{
		Action attack = new Action(identifier) { available = available, thumbnail = identifier, manaCost = 10, damage = 12 };
		attack.identifiers[0] = attack.identifiers[1] = identifier;
		return attack;
	}

	// A form and its skill tree: the root pair of branch0 (a "%" node, then the first attack's icon); each other
	// attack starts a branch, and the branches end with a node of each modifier kind (percentages): damage, mana
	// cost, and the form's duration, which ContentManager lengthens by the "Focus" rank owned.
	static TransformationInfo NewForm(string asset, string name, bool available, params Action[] attacks)
	{
		TransformationInfo form = new TransformationInfo { identifier = name, assetIdentifier = asset, available = available, attackSpecial = attacks, speedWalk = 1f, speedRun = 2f, jumpHeight = 20f, canUseDoor = true };
		form.identifiers[0] = form.identifiers[1] = name;
		form.skillTree.branch0 = new SkillNode[] { NewSkill(asset + " %", SkillModifierType.LearnAbility, 0f, available), attacks.Length > 0 ? Teach(attacks[0], available) : NewSkill("Focus 1", SkillModifierType.DurationIncrease, 25f, false) };
		form.skillTree.branch1 = Branch(attacks, 1, available, NewSkill("Might", SkillModifierType.DamageIncrease, 25f, false));
		form.skillTree.branch2 = Branch(attacks, 2, available, NewSkill("Concentration", SkillModifierType.ManaCostReduction, 50f, false));
		form.skillTree.branch3 = Branch(attacks, 3, available, NewSkill("Focus 3", SkillModifierType.DurationIncrease, 75f, false));
		return form;
	}

	static SkillNode[] Branch(Action[] attacks, int index, bool available, SkillNode modifier)
	{
		return attacks.Length > index ? new SkillNode[] { Teach(attacks[index], available), modifier } : new SkillNode[] { modifier };
	}

	// The node that teaches an attack, owned in a form the player has when the attack is known.
	static SkillNode Teach(Action attack, bool available)
	{
		SkillNode node = NewSkill(attack.identifier, SkillModifierType.LearnAbility, 0f, available && attack.available);
		node.valueText = attack.identifier;
		return node;
	}

	static SkillNode NewSkill(string identifier, SkillModifierType type, float value, bool enabled)
	{
		SkillNode node = new SkillNode { identifier = identifier, thumbnail = identifier, enabled = enabled, skillType = type, valueNumeric = value };
		node.identifiers[0] = node.identifiers[1] = node.descriptions[0] = node.descriptions[1] = identifier;
		return node;
	}
}

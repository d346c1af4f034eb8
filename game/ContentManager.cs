/*
 * Acts as the central store and service for game content: item, memory, object-group, text, voice
 * and achievement catalogs, reached by other scripts through the static Get. Most lookups scan an
 * array linearly by identifier string. Text lookups choose English or French by OptionManager's
 * language. The player's inventory, maps and transformation tables live in PlayerManager and are
 * read and edited in place here. Draining an NPC unlocks a transformation and may unlock
 * achievements; transforming swaps the player object for a newly spawned creature, with a timed
 * revert to index 0, while waitingTransform stops requests from overlapping.
 */
using System.Text;
using UnityEngine;
using System;

[System.Serializable]
public class ContentManager : MonoBehaviour
{
	/// <summary>
	/// Catalog that LootItem copies from; an identifier missing here cannot be looted.
	/// </summary>
	public Item[] items = new Item[0];
	/// <summary>
	/// Named integer flags. Duplicates are possible: GetMemory reads the first match, while
	/// SetMemory writes every match.
	/// </summary>
	public GameSpecific.GameMemory[] memories = new GameSpecific.GameMemory[0];
	public GameSpecific.ObjectGroup[] objectGroups = new GameSpecific.ObjectGroup[0];
	public GameSpecific.DialogText[] dialogs = new GameSpecific.DialogText[0];
	/// <summary>
	/// Second text table, searched by GetOtherDialogText and GetLabelSettingFloat; RevealMap and
	/// the achievement notice read their "area-" and "system-" texts from it.
	/// </summary>
	public GameSpecific.DialogText[] dialogsOther = new GameSpecific.DialogText[0];
	public GameSpecific.VoiceData[] voices = new GameSpecific.VoiceData[0];
	public GameSpecific.AchievementInfo[] achievements = new GameSpecific.AchievementInfo[0];
	public AudioClip questStart;
	public AudioClip questComplete;
	public GameObject transformation;
	public GameObject shield;
	public GameObject save;
	public GameObject fallLow;
	public GameObject fallHigh;
	public GameObject impact;
	public GameObject impactBlock;
	public GameObject impactCritter;
	public GameObject impactHuman;
	public GameObject impactMonster;
	public GameObject impactUndead;
	public GameObject impactQwon;
	public GameObject impactOrc;
	public GameObject impactDrakeling;
	public GameObject impactElemental;
	public GameObject impactBrigand;
	public GameObject impactWildlife;
	public GameObject impactMechanical;
	public GameObject minimapCamera;
	public AudioClip soundSuccess;
	public AudioClip soundFailure;
	public AudioClip soundItemLoot;
	public AudioClip soundLevelUp;
	public AudioClip soundDialogOpen;
	public AudioClip soundRageEffect;
	public AudioClip soundDrainEffect;
	public AudioClip soundGainXP;
	public AudioClip soundPotion;
	public AudioClip soundVictory;
	public AudioClip soundDefeat;
	/// <summary>
	/// Prefabs indexed by creatureIndex in multiplayer; TransformationCleared passes their names to
	/// Resources.Load.
	/// </summary>
	public GameObject[] multiplayerCreatures;
	/// <summary>
	/// Set by the constructor, so Get returns the most recently constructed instance.
	/// </summary>
	private static ContentManager singleton;
	/// <summary>
	/// Holds the text of the last unlocked achievement until InvokeAchievementUnlock shows and
	/// empties it.
	/// </summary>
	private string achievementBuffer;
	/// <summary>
	/// Texture cache keyed by path, filled by GetThumbnail on first use.
	/// </summary>
	private System.Collections.Hashtable thumbnails = new System.Collections.Hashtable();
	/// <summary>
	/// True while a forced transform polls for free space; TransformInto drops every new request
	/// while it is set.
	/// </summary>
	private bool waitingTransform;

	/// <summary>
	/// Each message array is indexed by OptionManager's language index, English text first and
	/// French second. The %AREA% or %CREATURE% token is replaced before display.
	/// </summary>
	private static string[] mapReveal = new string[] { "Discovered: %AREA%", "Découvrez: %AREA%" };
	private static string[] creatureDrained = new string[] { "Absorbed %CREATURE%'s DNA.", "ADN de %CREATURE% absorbé." };

	public ContentManager()
	{
		singleton = this;
	}

	/// <summary>
	/// Appends a new entry without checking for an existing one with the same identifier; an empty
	/// identifier is ignored.
	/// </summary>
	public virtual void RegisterMemory(string identifier, int value)
	{
		if (identifier == string.Empty)
		{
			return;
		}
		WildUtilities.WildUtilities.ArrayModifier<GameSpecific.GameMemory> arrayModifier = new WildUtilities.WildUtilities.ArrayModifier<GameSpecific.GameMemory>();
		memories = arrayModifier.AddTo(memories, new GameSpecific.GameMemory(identifier, value));
	}

	/// <summary>
	/// An unknown identifier changes nothing and adds no entry; register it first with
	/// RegisterMemory.
	/// </summary>
	public virtual void SetMemory(string identifier, int value)
	{
		int num = 0;
		GameSpecific.GameMemory[] array = memories;
		int length = array.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (array[num].identifier == identifier)
			{
				array[num].value = value;
			}
		}
	}

	public virtual int GetMemory(string identifier)
	{
		int num = 0;
		GameSpecific.GameMemory[] array = memories;
		int length = array.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (array[num].identifier == identifier)
			{
				return array[num].value;
			}
		}
		// An unregistered identifier yields 9001 rather than throwing; Drain, for example, treats
		// any value but 1 for "canDrain" as not allowed.
		return 9001;
	}

	/// <summary>
	/// Spawns the objects of every group with this identifier, reading gameObjects, positions and
	/// rotations as parallel arrays by the same index. The loaded flag is set but never checked, so
	/// a second call spawns another copy.
	/// </summary>
	public virtual void LoadObjectGroup(string identifier)
	{
		int num = 0;
		GameSpecific.ObjectGroup[] array = objectGroups;
		int length = array.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (!(array[num].identifier == identifier))
			{
				continue;
			}
			int num2 = 0;
			while (true)
			{
				if (num2 >= UnityScript.Lang.Extensions.get_length(array[num].gameObjects))
				{
					break;
				}
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(array[num].gameObjects[num2], array[num].positions[num2], Quaternion.identity);
				gameObject.transform.eulerAngles = array[num].rotations[num2];
				// Set inside the loop, so a group with no objects stays unloaded.
				array[num].loaded = true;
				num2 = checked(num2 + 1);
			}
		}
	}

	/// <summary>
	/// A held identifier raises that inventory entry's quantity by one; otherwise the catalog entry
	/// is appended to the inventory and its quantity is raised. An identifier absent from the
	/// catalog does nothing.
	/// </summary>
	public virtual void LootItem(string identifier)
	{
		int num = 0;
		Item[] array = items;
		int length = array.Length;
		while (true)
		{
			if (num >= length)
			{
				return;
			}
			if (array[num].identifier == identifier)
			{
				// The quest event fires only for identifiers in the catalog, once the item is added.
				int num2 = 0;
				Item[] inventory = PlayerManager.Get().inventory;
				int length2 = inventory.Length;
				while (num2 < length2)
				{
					if (inventory[num2].identifier == identifier)
					{
						inventory[num2].quantity = checked(inventory[num2].quantity + 1);
						QuestManager.Get().LootEvent(identifier);
						return;
					}
					num2 = checked(num2 + 1);
				}
				WildUtilities.WildUtilities.ArrayModifier<Item> arrayModifier = new WildUtilities.WildUtilities.ArrayModifier<Item>();
				PlayerManager.Get().inventory = arrayModifier.AddTo(PlayerManager.Get().inventory, array[num]);
				array[num].quantity = checked(array[num].quantity + 1);
				QuestManager.Get().LootEvent(identifier);
				break;
			}
			num = checked(num + 1);
		}
	}

	/// <summary>
	/// Searches the player's inventory, not the catalog, and returns null when the player holds
	/// none.
	/// </summary>
	public virtual Item GetItem(string itemIdentifier)
	{
		int num = 0;
		Item[] inventory = PlayerManager.Get().inventory;
		int length = inventory.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (inventory[num].identifier == itemIdentifier)
			{
				return inventory[num];
			}
		}
		return null;
	}

	/// <summary>
	/// consumeValue is a percentage of the maximum held in the y component. For example, maximum
	/// health 250 and consumeValue 40 give 2.5 × 40 = 100 health, truncated to an int. Items of any
	/// other type have no effect here.
	/// </summary>
	public virtual void ConsumeItem(Item item)
	{
		Player player = (Player)UnityEngine.Object.FindObjectOfType(typeof(Player));
		float onePercent = 0;
		if (item.type == GameSpecific.ItemType.PotionHealth)
		{
			onePercent = player.statistics.health.y * 0.01f;
			player.StartCoroutine(player.GainHealth(checked((int)(onePercent * item.consumeValue))));
			AudioPlayer.Get().PlayAudio(Get().soundPotion, 0.45f);
		}
		else if (item.type == GameSpecific.ItemType.PotionMana)
		{
			onePercent = player.statistics.mana.y * 0.01f;
			player.StartCoroutine(player.GainMana(checked((int)(onePercent * item.consumeValue))));
			AudioPlayer.Get().PlayAudio(Get().soundPotion, 0.45f);
		}
	}

	/// <summary>
	/// Sets each matching inventory entry's quantity to 0 and removes that entry from the inventory
	/// array.
	/// </summary>
	public virtual void DropItem(string identifier)
	{
		WildUtilities.WildUtilities.ArrayModifier<Item> arrayModifier = new WildUtilities.WildUtilities.ArrayModifier<Item>();
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length(PlayerManager.Get().inventory); i = checked(i + 1))
		{
			if (PlayerManager.Get().inventory[i].identifier == identifier)
			{
				PlayerManager.Get().inventory[i].quantity = 0;
				PlayerManager.Get().inventory = arrayModifier.RemoveFrom(PlayerManager.Get().inventory, i);
			}
		}
	}

	/// <summary>
	/// An already unlocked achievement is ignored. The notice appears 2.5 s later through Invoke;
	/// the buffer holds one text, so a second unlock within that delay replaces the first.
	/// </summary>
	public virtual void UnlockAchievement(string achievementName)
	{
		GameSpecific.AchievementInfo achievement = GetAchievement(achievementName);
		if (!achievement.unlocked)
		{
			achievement.unlocked = true;
			achievementBuffer = achievement.Display();
			Invoke("InvokeAchievementUnlock", 2.5f);
		}
	}

	public virtual void InvokeAchievementUnlock()
	{
		// The localized "system-Achievement" prefix is joined to the buffered text.
		GUIManager.Get().MessageRequest(Boo.Lang.Runtime.RuntimeServices.op_Addition(GetOtherDialogText("system-Achievement"), achievementBuffer));
		achievementBuffer = string.Empty;
	}

	public virtual GameSpecific.AchievementInfo GetAchievement(string achievementName)
	{
		int num = 0;
		GameSpecific.AchievementInfo[] array = achievements;
		int length = array.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (array[num].identifier == achievementName)
			{
				return array[num];
			}
		}
		return null;
	}

	/// <summary>
	/// location indexes PlayerManager.maps as GetAreaMap's level index does. The area takes its
	/// name, and so its map texture, from the text "area-" + location; the map key can then open it.
	/// </summary>
	public virtual void RevealMap(int location)
	{
		PlayerManager.Get().maps[location].areaName = GetOtherDialogText("area-" + location);
		GUIManager.Get().MessageRequest(mapReveal[OptionManager.Get().GetLanguageIndex()].Replace("%AREA%", PlayerManager.Get().maps[location].areaName));
	}

	/// <summary>
	/// Looks up "Thumbnails/Maps/" plus the area name of the entry at Application.loadedLevel, so
	/// an unrevealed area uses whatever name that entry already holds.
	/// </summary>
	public virtual Texture2D GetMap()
	{
		return GetThumbnail(Boo.Lang.Runtime.RuntimeServices.op_Addition("Maps/", PlayerManager.Get().maps[Application.loadedLevel].areaName));
	}

	public virtual GameSpecific.AreaMap GetAreaMap()
	{
		return PlayerManager.Get().maps[Application.loadedLevel];
	}

	/// <summary>
	/// Loads from Resources under "Thumbnails/" on first request and caches the result by path. A
	/// failed load stores null, so it is tried again on the next call.
	/// </summary>
	public virtual Texture2D GetThumbnail(string path)
	{
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(thumbnails[path], null))
		{
			thumbnails[path] = (Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition("Thumbnails/", path)) as Texture2D);
		}
		return thumbnails[path] as Texture2D;
	}

	/// <summary>
	/// Positions shift when RemoveDialog removes an earlier entry, so integer ids depend on that
	/// order.
	/// </summary>
	public virtual GameSpecific.DialogText GetDialog(int id)
	{
		return dialogs[id];
	}

	public virtual GameSpecific.DialogText GetDialog(string id)
	{
		int num = 0;
		GameSpecific.DialogText[] array = dialogs;
		int length = array.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (array[num].identifier == id)
			{
				return array[num];
			}
		}
		return null;
	}

	/// <summary>
	/// A language other than English or French returns an empty string.
	/// </summary>
	public virtual string GetDialogText(int id)
	{
		GameSpecific.DialogText dialogText = dialogs[id];
		string result = string.Empty;
		if (OptionManager.Get().language == GameSpecific.GameLanguage.English)
		{
			result = dialogText.textEnglish;
		}
		else if (OptionManager.Get().language == GameSpecific.GameLanguage.Francais)
		{
			result = dialogText.textFrench;
		}
		return result;
	}

	/// <summary>
	/// The loop does not stop at the first match, so with duplicate identifiers the last entry
	/// wins.
	/// </summary>
	public virtual string GetDialogText(string id)
	{
		GameSpecific.DialogText dialogText = null;
		string result = string.Empty;
		int num = 0;
		GameSpecific.DialogText[] array = dialogs;
		int length = array.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (array[num].identifier == id)
			{
				dialogText = array[num];
			}
		}
		if (OptionManager.Get().language == GameSpecific.GameLanguage.English)
		{
			result = dialogText.textEnglish;
		}
		else if (OptionManager.Get().language == GameSpecific.GameLanguage.Francais)
		{
			result = dialogText.textFrench;
		}
		return result;
	}

	/// <summary>
	/// Uses the same search and language choice as GetDialogText(string), but over dialogsOther.
	/// </summary>
	public virtual string GetOtherDialogText(string id)
	{
		GameSpecific.DialogText dialogText = null;
		string result = string.Empty;
		int num = 0;
		GameSpecific.DialogText[] array = dialogsOther;
		int length = array.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (array[num].identifier == id)
			{
				dialogText = array[num];
			}
		}
		if (OptionManager.Get().language == GameSpecific.GameLanguage.English)
		{
			result = dialogText.textEnglish;
		}
		else if (OptionManager.Get().language == GameSpecific.GameLanguage.Francais)
		{
			result = dialogText.textFrench;
		}
		return result;
	}

	/// <summary>
	/// A number kept as the text of the dialogsOther entry named section-label-setting, e.g.
	/// "UI-screenRes-x"; the last match is used, and no entry or a text that is not a number gives 0.
	/// </summary>
	public virtual float GetLabelSettingFloat(string section, string label, string setting)
	{
		float result = 0f;
		int num = 0;
		GameSpecific.DialogText[] array = dialogsOther;
		int length = array.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (array[num].identifier == section + "-" + label + "-" + setting && !float.TryParse(array[num].textEnglish, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
			{
				result = 0f;
			}
		}
		return result;
	}

	/// <summary>
	/// Both methods reassign dialogs with the array ArrayModifier returns.
	/// </summary>
	public virtual void AddDialog(GameSpecific.DialogText dialog)
	{
		WildUtilities.WildUtilities.ArrayModifier<GameSpecific.DialogText> arrayModifier = new WildUtilities.WildUtilities.ArrayModifier<GameSpecific.DialogText>();
		dialogs = arrayModifier.AddTo(dialogs, dialog);
	}

	public virtual void RemoveDialog(int index)
	{
		WildUtilities.WildUtilities.ArrayModifier<GameSpecific.DialogText> arrayModifier = new WildUtilities.WildUtilities.ArrayModifier<GameSpecific.DialogText>();
		dialogs = arrayModifier.RemoveFrom(dialogs, index);
	}

	/// <summary>
	/// Hints are held by GUIManager; this returns the texture of the first matching entry, or null.
	/// </summary>
	public virtual Texture2D GetHint(string _identifier)
	{
		int num = 0;
		GameSpecific.HintData[] array = GUIManager.Get().hints;
		int length = array.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (array[num].identifier == _identifier)
			{
				return array[num].GetHint();
			}
		}
		return null;
	}

	public virtual GameSpecific.HintData GetHintData(string _identifier)
	{
		int num = 0;
		GameSpecific.HintData[] array = GUIManager.Get().hints;
		int length = array.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (array[num].identifier == _identifier)
			{
				return array[num];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the clip of the first matching voice entry, or null when none matches.
	/// </summary>
	public virtual AudioClip GetVoice(string _identifier)
	{
		int num = 0;
		GameSpecific.VoiceData[] array = voices;
		int length = array.Length;
		for (; num < length; num = checked(num + 1))
		{
			if (array[num].identifier == _identifier)
			{
				return array[num].GetVoice();
			}
		}
		return null;
	}

	/// <summary>
	/// There is no yield, so the whole body runs when the method is called, and the returned empty
	/// enumerator does nothing if started as a coroutine. In multiplayer only the energize
	/// animation and its lockdown play.
	/// </summary>
	public virtual System.Collections.IEnumerator Drain(Creature creature, Action action, GameObject target)
	{
		if (GameManager.multiplayer)
		{
			creature.Lockdown(new GameSpecific.CreatureLockdown("Drain", creature.animation["energize"].clip.length));
			creature.Animate("energize");
			return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
		}
		// Draining needs an NPC target, the "canDrain" memory set to 1, and a target whose
		// Creature identifier is not "Qwon".
		if (target == null || target.GetComponent(typeof(NPC)) == null || GetMemory("canDrain") != 1 || ((Creature)(object)target.GetComponent(typeof(Creature))).statistics.identifier == "Qwon")
		{
			return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
		}
		// The target's model is matched by assetIdentifier against both the active and the passive
		// transformation tables.
		Statistics statistics = ((NPC)(object)target.GetComponent(typeof(NPC))).statistics;
		int num2 = 0;
		GameSpecific.TransformationInfo[] transformations = PlayerManager.Get().transformations;
		int length = transformations.Length;
		while (num2 < length)
		{
			if (transformations[num2].assetIdentifier == statistics.model)
			{
				// A creature already absorbed ends the drain here, with no animation, sound or
				// achievement check.
				if (transformations[num2].available)
				{
					return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
				}
				transformations[num2].available = true;
				GUIManager.Get().MessageRequest(creatureDrained[OptionManager.Get().GetLanguageIndex()].Replace("%CREATURE%", transformations[num2].Identifier()));
				EventManager.Get().HandleEvent(Boo.Lang.Runtime.RuntimeServices.op_Addition("Drained_", transformations[num2].assetIdentifier));
			}
			num2 = checked(num2 + 1);
		}
		int num3 = 0;
		GameSpecific.TransformationInfo[] transformationsPassive = PlayerManager.Get().transformationsPassive;
		int length2 = transformationsPassive.Length;
		while (num3 < length2)
		{
			if (transformationsPassive[num3].assetIdentifier == statistics.model)
			{
				if (transformationsPassive[num3].available)
				{
					return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
				}
				transformationsPassive[num3].available = true;
				GUIManager.Get().MessageRequest(creatureDrained[OptionManager.Get().GetLanguageIndex()].Replace("%CREATURE%", transformationsPassive[num3].Identifier()));
				EventManager.Get().HandleEvent(Boo.Lang.Runtime.RuntimeServices.op_Addition("Drained_", transformationsPassive[num3].assetIdentifier));
			}
			num3 = checked(num3 + 1);
		}
		// A model that matches no table entry still plays the effect and reruns the achievement
		// check.
		creature.Lockdown(new GameSpecific.CreatureLockdown("Drain", creature.animation["energize"].clip.length));
		AudioPlayer.Get().PlayAudio(Get().soundDrainEffect, 1f);
		creature.Animate("energize");
		CompleteDrainAchievement();
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	/// <summary>
	/// Counts the entries of both tables, then unlocks "drain_Half" at half or more and "drain_All"
	/// when all are owned. half uses integer division: 7 entries give half = 3, so 3 owned is
	/// enough. With no entries, both unlock because 0 ≥ 0.
	/// </summary>
	public virtual void CompleteDrainAchievement()
	{
		int total = 0;
		int half = 0;
		int owned = 0;
		int activeIndex = 0;
		GameSpecific.TransformationInfo[] transformations = PlayerManager.Get().transformations;
		int length = transformations.Length;
		while (activeIndex < length)
		{
			total = checked(total + 1);
			if (transformations[activeIndex].available)
			{
				owned = checked(owned + 1);
			}
			activeIndex = checked(activeIndex + 1);
		}
		int passiveIndex = 0;
		GameSpecific.TransformationInfo[] transformationsPassive = PlayerManager.Get().transformationsPassive;
		int length2 = transformationsPassive.Length;
		while (passiveIndex < length2)
		{
			total = checked(total + 1);
			if (transformationsPassive[passiveIndex].available)
			{
				owned = checked(owned + 1);
			}
			passiveIndex = checked(passiveIndex + 1);
		}
		half = total / 2;
		if (owned >= half)
		{
			UnlockAchievement("drain_Half");
		}
		if (owned >= total)
		{
			UnlockAchievement("drain_All");
		}
	}

	/// <summary>
	/// Both start the same coroutine; only the forced form waits for space instead of giving up.
	/// </summary>
	public virtual void TransformInto(int creatureIndex)
	{
		StartCoroutine(TransformInto(false, creatureIndex));
	}

	public virtual void ForceTransformInto(int creatureIndex)
	{
		StartCoroutine(TransformInto(true, creatureIndex));
	}

	/// <summary>
	/// Runs at call time, like Drain; a negative index sends nothing to the network manager.
	/// </summary>
	public virtual System.Collections.IEnumerator MultiplayerTransform(int creatureIndex)
	{
		if (creatureIndex >= 0)
		{
			GameObject.Find("$NetworkManager").SendMessage("TransformInto", creatureIndex);
		}
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual System.Collections.IEnumerator TransformInto(bool forced, int creatureIndex)
	{
		// A request for the current form is dropped unless it is 999, and any request is dropped
		// while a forced transform waits. 999 then becomes 0, so 999 reapplies index 0 even when
		// it is current.
		if (creatureIndex == PlayerManager.Get().transformationIndex && creatureIndex != 999 || waitingTransform)
		{
			yield break;
		}
		creatureIndex = ((creatureIndex != 999) ? creatureIndex : 0);
		// In multiplayer the space check uses the multiplayerCreatures prefab, the player is
		// locked indefinitely, and the change is handed to the network manager; the spawning below
		// runs offline only.
		if (GameManager.multiplayer)
		{
			string assetIdentifier = multiplayerCreatures[creatureIndex].name;
			if (!TransformationCleared(PlayerManager.GetObj().transform.position, assetIdentifier))
			{
				if (!forced)
				{
					yield break;
				}
				waitingTransform = true;
				while (!TransformationCleared(PlayerManager.GetObj().transform.position, assetIdentifier))
				{
					yield return new WaitForSeconds(0.5f);
				}
				waitingTransform = false;
			}
			PlayerManager.GetScript().Lockdown(new GameSpecific.CreatureLockdown("Transformation", float.PositiveInfinity));
			PlayerManager.GetScript().IdleAnimations();
			GameObject.Find("$NetworkManager").SendMessage("TransformInto", creatureIndex);
			yield break;
		}
		GameObject playerObject = GameObject.FindWithTag("Player");
		Player player = (Player)(object)playerObject.GetComponent(typeof(Player));
		GameSpecific.TransformationInfo current = PlayerManager.GetTransformation(PlayerManager.Get().transformationIndex);
		GameSpecific.TransformationInfo target = PlayerManager.GetTransformation(creatureIndex);
		if (!target.available)
		{
			yield break;
		}
		float manaRequired = 0;
		// Skill levels other than the three listed keep an infinite duration.
		float maximumDuration = float.PositiveInfinity;
		if (target.skillLevel == GameSpecific.CreatureSkillLevel.Basic)
		{
			maximumDuration = 70;
		}
		else if (target.skillLevel == GameSpecific.CreatureSkillLevel.Standard)
		{
			maximumDuration = 60;
		}
		else if (target.skillLevel == GameSpecific.CreatureSkillLevel.Epic)
		{
			maximumDuration = 60;
		}
		// The current form's attacks are written back to the player's statistics before they pass
		// to the spawn.
		player.statistics.attack1 = current.attack1;
		player.statistics.attack2 = current.attack2;
		player.statistics.attack3 = current.attack3;
		// Only the highest enabled Focus skill applies. For example, Basic 70 s becomes 70 + 35 =
		// 105 s with Focus 2, or 122.5 s with Focus 3. manaRequired is cut by the same fraction
		// from its start value of 0.
		if (PlayerManager.Get().GetSkill(target, "Focus 3") != null && PlayerManager.Get().GetSkill(target, "Focus 3").enabled)
		{
			manaRequired -= manaRequired * 0.75f;
			maximumDuration += maximumDuration * 0.75f;
		}
		else if (PlayerManager.Get().GetSkill(target, "Focus 2") != null && PlayerManager.Get().GetSkill(target, "Focus 2").enabled)
		{
			manaRequired -= manaRequired * 0.5f;
			maximumDuration += maximumDuration * 0.5f;
		}
		else if (PlayerManager.Get().GetSkill(target, "Focus 1") != null && PlayerManager.Get().GetSkill(target, "Focus 1").enabled)
		{
			manaRequired -= manaRequired * 0.25f;
			maximumDuration += maximumDuration * 0.25f;
		}
		// Unforced requests give up here, before anything changes, without the mana or the room.
		if (!forced && !(player.statistics.mana.x >= manaRequired && TransformationCleared(playerObject.transform.position, target.assetIdentifier)))
		{
			yield break;
		}
		player.LoseMana(manaRequired);
		// Cancelling first leaves a single pending revert, timed from this transform.
		CancelInvoke("RevertTransformation");
		Invoke("RevertTransformation", maximumDuration);
		// This saved array lets the modifiers be removed from the old player now and reapplied to
		// the new one after the swap.
		GameSpecific.StatisticModifier[] modifiers = player.statistics.modifiers;
		for (int i = 0; i < modifiers.Length; i = checked(i + 1))
		{
			player.StartCoroutine(player.RemoveModifier(modifiers[i]));
		}
		// Forced requests, such as the timed revert, poll every 0.5 s until the space is clear.
		if (!TransformationCleared(playerObject.transform.position, target.assetIdentifier))
		{
			if (!forced)
			{
				yield break;
			}
			waitingTransform = true;
			while (!TransformationCleared(playerObject.transform.position, target.assetIdentifier))
			{
				yield return new WaitForSeconds(0.5f);
			}
		}
		// The lockdown without end holds the old player still until the spawn replaces it.
		Camera.main.gameObject.SendMessage("MoveMaxDist", SendMessageOptions.DontRequireReceiver);
		player.Lockdown(new GameSpecific.CreatureLockdown("Transformation", float.PositiveInfinity));
		player.IdleAnimations();
		if (GameManager.multiplayer)
		{
			GameObject.Find("$NetworkManager").SendMessage("TransformInto", creatureIndex);
			yield break;
		}
		// The effect prefab plays for 0.5 s before the model is loaded from "Creatures/" plus the
		// asset identifier and spawned 2 units above the player.
		UnityEngine.Object.Instantiate(transformation, playerObject.transform.position, Quaternion.identity);
		yield return new WaitForSeconds(0.5f);
		GameObject model = Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition("Creatures/", target.assetIdentifier)) as GameObject;
		GameObject spawn = (GameObject)UnityEngine.Object.Instantiate(model, playerObject.transform.position + Vector3.up * 2, playerObject.transform.rotation);
		Player spawnScript = ((!(bool)(Player)(object)spawn.GetComponent(typeof(Player))) ? ((Player)(object)spawn.AddComponent(typeof(Player))) : ((Player)(object)spawn.GetComponent(typeof(Player))));
		// Waypoints are taken from the spawn's NPC component, which is then destroyed so that
		// Player alone drives the object.
		if ((bool)(NPC)(object)spawn.GetComponent(typeof(NPC)))
		{
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((NPC)(object)spawn.GetComponent(typeof(NPC))).statistics.waypoints, null))
			{
				spawnScript.statistics.waypoints = ((NPC)(object)spawn.GetComponent(typeof(NPC))).statistics.waypoints;
			}
		}
		// The spawn takes over the player's statistics object, and the lines below overwrite its
		// creature-specific fields from target.
		spawnScript.statistics = player.statistics;
		UnityEngine.Object.Destroy(spawn.GetComponent<NPC>());
		spawn.tag = "Player";
		if (!(bool)(AudioListener)(object)spawn.GetComponent(typeof(AudioListener)))
		{
			spawn.AddComponent(typeof(AudioListener));
		}
		if ((bool)spawn.transform.Find("LadderCamera"))
		{
			spawn.transform.Find("LadderCamera").gameObject.active = false;
		}
		// The old object loses its tag so that FindWithTag("Player") returns the spawn.
		player.gameObject.tag = "Untagged";
		PlayerManager.GetObj();
		spawnScript.statistics.attacking = false;
		spawnScript.statistics.identifier = target.assetIdentifier;
		spawnScript.statistics.family = target.family;
		spawnScript.statistics.model = target.assetIdentifier;
		spawnScript.statistics.thumbnail = target.assetIdentifier;
		spawnScript.statistics.speedWalk = target.speedWalk;
		spawnScript.statistics.speedRun = target.speedRun;
		spawnScript.statistics.speedClimb = target.speedClimb;
		spawnScript.statistics.jumpHeight = checked((int)target.jumpHeight);
		spawnScript.statistics.ladderOffset = target.offsetLadder;
		spawnScript.statistics.objectOffset = target.offsetObject;
		spawnScript.statistics.idleAnims = target.idleAnimations;
		spawnScript.statistics.canHold = target.canHold;
		spawnScript.statistics.canBalance = target.canBalance;
		spawnScript.statistics.canPush = target.canPush;
		spawnScript.statistics.canFly = target.canFly;
		spawnScript.statistics.canClimb = target.canClimb;
		spawnScript.statistics.canUseDoor = target.canUseDoor;
		spawnScript.statistics.canHold = target.canHold;
		spawnScript.statistics.skillTree = target.skillTree;
		spawnScript.statistics.manaCostPerSecond = target.manaCostPerSecond;
		spawnScript.statistics.damageIncrease = target.damageIncrease;
		spawnScript.statistics.durationIncrease = target.durationIncrease;
		spawnScript.statistics.manaCostReduction = target.manaCostReduction;
		spawnScript.statistics.attack1 = target.attack1;
		spawnScript.statistics.attack2 = target.attack2;
		spawnScript.statistics.attack3 = target.attack3;
		// Indexes of 100 and above get empty attack lists, so that form has no light, strong or
		// special actions.
		if (creatureIndex < 100)
		{
			spawnScript.statistics.attackLight = target.attackLight;
			spawnScript.statistics.attackStrong = target.attackStrong;
			spawnScript.statistics.actions = target.attackSpecial;
		}
		else
		{
			spawnScript.statistics.attackLight = new Action[0];
			spawnScript.statistics.attackStrong = new Action[0];
			spawnScript.statistics.actions = new Action[0];
		}
		// PlayerManager records the new form before the old object is destroyed, and the camera is
		// told to reinitialize.
		PlayerManager.Get().transformationIndex = creatureIndex;
		PlayerManager.Get().model = target.assetIdentifier;
		UnityEngine.Object.Destroy(playerObject);
		Camera.main.gameObject.SendMessage("Initialize", SendMessageOptions.DontRequireReceiver);
		// The wait lets Unity finish the Destroy before the Player tag is looked up again.
		yield return new WaitForSeconds(0.25f);
		playerObject = GameObject.FindWithTag("Player");
		player = (Player)(object)playerObject.GetComponent(typeof(Player));
		player.RemoveLockdown("Transformation");
		// This clears every lockdown, not only "Transformation".
		player.statistics.lockdowns = new GameSpecific.CreatureLockdown[0];
		int i2 = 0;
		GameSpecific.StatisticModifier[] array2 = modifiers;
		int length2 = array2.Length;
		for (; i2 < length2; i2 = checked(i2 + 1))
		{
			player.StartCoroutine(player.ApplyModifier(array2[i2]));
		}
		Creature.meleesTime = float.NegativeInfinity;
		// Offline the waiting flag is cleared only here. A forced transform that is still polling
		// blocks every other request until it finishes.
		waitingTransform = false;
	}

	/// <summary>
	/// Applies the same statistics setup as the offline TransformInto to an object the caller has
	/// already spawned. It plays no effect, moves no modifiers, leaves attacking as it is, does not
	/// update PlayerManager's index and does not destroy the old player.
	/// </summary>
	public virtual void SetupTransformation(int creatureIndex, GameObject spawn)
	{
		Player playerScript = PlayerManager.GetScript();
		GameSpecific.TransformationInfo target = null;
		target = PlayerManager.GetTransformation(creatureIndex);
		Player spawnScript = ((!(bool)(Player)(object)spawn.GetComponent(typeof(Player))) ? ((Player)(object)spawn.AddComponent(typeof(Player))) : ((Player)(object)spawn.GetComponent(typeof(Player))));
		if ((bool)(NPC)(object)spawn.GetComponent(typeof(NPC)))
		{
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((NPC)(object)spawn.GetComponent(typeof(NPC))).statistics.waypoints, null))
			{
				spawnScript.statistics.waypoints = ((NPC)(object)spawn.GetComponent(typeof(NPC))).statistics.waypoints;
			}
		}
		spawnScript.statistics = playerScript.statistics;
		UnityEngine.Object.Destroy((NPC)(object)spawn.GetComponent(typeof(NPC)));
		spawn.tag = "Player";
		if (!(bool)(AudioListener)(object)spawn.GetComponent(typeof(AudioListener)))
		{
			spawn.AddComponent(typeof(AudioListener));
		}
		Transform transform = spawn.transform.Find("LadderCamera");
		if (transform != null)
		{
			transform.gameObject.active = false;
		}
		playerScript.gameObject.tag = "Untagged";
		PlayerManager.GetObj();
		spawnScript.statistics.identifier = target.assetIdentifier;
		spawnScript.statistics.family = target.family;
		spawnScript.statistics.model = target.assetIdentifier;
		spawnScript.statistics.thumbnail = target.assetIdentifier;
		spawnScript.statistics.speedWalk = target.speedWalk;
		spawnScript.statistics.speedRun = target.speedRun;
		spawnScript.statistics.speedClimb = target.speedClimb;
		spawnScript.statistics.jumpHeight = checked((int)target.jumpHeight);
		spawnScript.statistics.ladderOffset = target.offsetLadder;
		spawnScript.statistics.objectOffset = target.offsetObject;
		spawnScript.statistics.idleAnims = target.idleAnimations;
		spawnScript.statistics.canHold = target.canHold;
		spawnScript.statistics.canBalance = target.canBalance;
		spawnScript.statistics.canPush = target.canPush;
		spawnScript.statistics.canFly = target.canFly;
		spawnScript.statistics.canClimb = target.canClimb;
		spawnScript.statistics.canUseDoor = target.canUseDoor;
		spawnScript.statistics.canHold = target.canHold;
		spawnScript.statistics.skillTree = target.skillTree;
		spawnScript.statistics.manaCostPerSecond = target.manaCostPerSecond;
		spawnScript.statistics.damageIncrease = target.damageIncrease;
		spawnScript.statistics.durationIncrease = target.durationIncrease;
		spawnScript.statistics.manaCostReduction = target.manaCostReduction;
		spawnScript.statistics.attack1 = target.attack1;
		spawnScript.statistics.attack2 = target.attack2;
		spawnScript.statistics.attack3 = target.attack3;
		if (creatureIndex < 100)
		{
			spawnScript.statistics.attackLight = target.attackLight;
			spawnScript.statistics.attackStrong = target.attackStrong;
			spawnScript.statistics.actions = target.attackSpecial;
		}
		else
		{
			spawnScript.statistics.attackLight = new Action[0];
			spawnScript.statistics.attackStrong = new Action[0];
			spawnScript.statistics.actions = new Action[0];
		}
	}

	/// <summary>
	/// Loads the creature prefab, offline from "Creatures/" and in multiplayer by bare name; a
	/// missing prefab counts as blocked. The check sweeps a capsule of radius 1 over the controller
	/// height times the prefab's vertical scale, moving it 0.1 units upward, then casts a ray over
	/// the same height. Any hit on a non-trigger collider not tagged "Player" blocks. E.g. height 2
	/// at scale 1.5 checks 3 units above the position.
	/// </summary>
	private bool TransformationCleared(Vector3 position, string assetIdentifier)
	{
		GameObject gameObject = null;
		if (!GameManager.multiplayer)
		{
			gameObject = Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition("Creatures/", assetIdentifier)) as GameObject;
		}
		else
		{
			gameObject = Resources.Load(assetIdentifier) as GameObject;
		}
		if (!(bool)gameObject)
		{
			return false;
		}
		float x = 1;
		float height = ((CharacterController)(object)gameObject.GetComponent(typeof(CharacterController))).height;
		Vector3 lossyScale = gameObject.transform.lossyScale;
		Vector2 vector = new Vector2(x, height * lossyScale.y);
		RaycastHit[] array = Physics.CapsuleCastAll(position, position + Vector3.up * vector.y, vector.x, Vector3.up, 0.1f);
		int i = 0;
		RaycastHit[] array2 = array;
		int length = array2.Length;
		for (; i < length; i = checked(i + 1))
		{
			if (!array2[i].collider.isTrigger && array2[i].collider.gameObject.tag != "Player")
			{
				return false;
			}
		}
		array = Physics.RaycastAll(position, Vector3.up, vector.y);
		int j = 0;
		RaycastHit[] array3 = array;
		int length2 = array3.Length;
		for (; j < length2; j = checked(j + 1))
		{
			if (!array3[j].collider.isTrigger && array3[j].collider.gameObject.tag != "Player")
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Called by the Invoke timer set in TransformInto; being forced, it waits for space rather
	/// than giving up.
	/// </summary>
	public virtual void RevertTransformation()
	{
		StartCoroutine(TransformInto(true, 0));
	}

	/// <summary>
	/// Each character is floor(26 × a value in [0,1)) + 65, a code from 65 to 90, which is 'A' to
	/// 'Z'. The result is lowercased at the end, so it holds size letters a–z.
	/// </summary>
	public static string RandomString(int size)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Random random = new System.Random();
		char character;
		int i2 = 0;
		while (i2 < size)
		{
			character = Convert.ToChar(Convert.ToInt32(System.Math.Floor(26 * random.NextDouble() + 65)));
			stringBuilder.Append(character);
			
            i2 = checked(i2 + 1);
        }
        return stringBuilder.ToString().ToLower();
	}

	/// <summary>
	/// Replaces the array that the multiplayer branch of TransformInto indexes by creatureIndex.
	/// </summary>
	public virtual void SetMultiplayerTransformations(GameObject[] transforms)
	{
		multiplayerCreatures = transforms;
	}

	public static ContentManager Get()
	{
		return singleton;
	}

	public virtual void Main()
	{
	}
}

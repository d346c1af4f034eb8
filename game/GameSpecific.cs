/*
 * Groups the game's serializable data classes and enums as nested members, so other scripts name
 * them through GameSpecific. Localized content is stored in two ways: as 12-slot string arrays
 * indexed by language, or as one field per language. The lookup methods read the current language
 * from OptionManager on every call, so a language change shows up at the next lookup with nothing
 * cached here. None of the nested types keeps shared state, and the class-level Main is empty.
 */
using UnityEngine;
using System;
[Serializable]
public static class GameSpecific
{
	public static void Main ()
	{
	}
	
	[Serializable]
	public class MusicData
	{
		public AudioClip music;
		/// <summary>
		/// An integer volume defaulting to 100; nothing here clamps it to a range.
		/// </summary>
		public int volume = 100;
	}
	
	[Serializable]
	public class AchievementInfo
	{
		public string identifier = string.Empty;
		public bool unlocked;
		public int value;
		public string[] displayName = new string[12];
		public string[] description = new string[12];
		
		/// <summary>
		/// Casts the language enum straight to an index instead of calling GetLanguageIndex as the
		/// other lookups do. English reads slot 0 and Francais slot 1. An array resized below two
		/// slots throws IndexOutOfRangeException for French.
		/// </summary>
		public virtual string Display() {
		   GameLanguage lang = OptionManager.Get().language;
		   return displayName[(int)lang];
		}
			
		public virtual string Description() {
		   GameLanguage lang = OptionManager.Get().language;
		   return description[(int)lang];
		}
	}
	
	[Serializable]
	public class HintData
	{
		public string identifier = string.Empty;
		public bool isHelpfulHint;
		public bool playQuestAudio;
		public Texture2D hintEnglish;
		public Texture2D hintFrench;
		public Texture2D hintSpanish;
		public Texture2D hintItalian;
		public Texture2D hintGerman;
		public Texture2D hintPolish;
		public Texture2D hintOther1;
		public Texture2D hintOther2;
		public Texture2D hintOther3;
		public Texture2D hintOther4;
		public Texture2D hintOther5;
		public Texture2D hintOther6;
		
		/// <summary>
		/// Only English and Francais have a case, one for each GameLanguage member, so the other
		/// texture fields are never returned here. Any value outside those two cases falls through
		/// to null.
		/// </summary>
		public virtual Texture2D GetHint() {
			GameLanguage lang = OptionManager.Get().language;
			switch(lang) {
			case GameLanguage.English: return hintEnglish;
			case GameLanguage.Francais: return hintFrench;			
			}
			return null;
		}
	}
	
	[Serializable]
	public class VoiceData
	{
		public string identifier = string.Empty;
		public int volume = 100;
		public AudioClip voiceEnglish;
		public AudioClip voiceFrench;
		public AudioClip voiceSpanish;
		public AudioClip voiceItalian;
		public AudioClip voiceGerman;
		public AudioClip voicePolish;
		public AudioClip voiceOther1;
		public AudioClip voiceOther2;
		public AudioClip voiceOther3;
		public AudioClip voiceOther4;
		public AudioClip voiceOther5;
		public AudioClip voiceOther6;
		
		/// <summary>
		/// Same selection as GetHint: English gives voiceEnglish, Francais gives voiceFrench, and
		/// anything else gives null, so a caller can receive a null clip.
		/// </summary>
		public virtual AudioClip GetVoice() {
			GameLanguage lang = OptionManager.Get().language;
			switch(lang) {
			case GameLanguage.English: return voiceEnglish;
			case GameLanguage.Francais: return voiceFrench;			
			}
			return null;
		}
	}
	
	[Serializable]
	public class InputKey
	{
		public string identifier = string.Empty;
		public KeyCode key1 = KeyCode.None;
		public KeyCode key2 = KeyCode.None;
		public KeyCode key3 = KeyCode.None;
		
		public virtual bool GetKeyDown() {
			return (Input.GetKeyDown(key1) || Input.GetKeyDown(key2) || Input.GetKeyDown(key3));
		}
		
		public virtual bool GetKey() {
			return (Input.GetKey(key1) || Input.GetKey(key2) || Input.GetKey(key3));
		}
		
		public virtual bool GetKeyUp() {
			return (Input.GetKeyUp(key1) || Input.GetKeyUp(key2) || Input.GetKeyUp(key3));
		}
	}
	
	[Serializable]
	public class SkillTree
	{
		/// <summary>
		/// Four fixed branches, each starting as an empty array until filled in the Inspector.
		/// </summary>
		public SkillNode[] branch0 = new SkillNode[0];
		public SkillNode[] branch1 = new SkillNode[0];
		public SkillNode[] branch2 = new SkillNode[0];
		public SkillNode[] branch3 = new SkillNode[0];
	}
	
	[Serializable]
	public class SkillNode
	{
		public string identifier = string.Empty;
		public string[] identifiers = new string[12];
		public bool enabled;
		public string description = string.Empty;
		public string[] descriptions = new string[12];
		public string thumbnail = string.Empty;
		public SkillModifierType skillType = SkillModifierType.LearnAbility;
		public float valueNumeric;
		public string valueText = string.Empty;
		
		/// <summary>
		/// Takes the slot from OptionManager's GetLanguageIndex, so that index must fall inside the
		/// 12-entry identifiers array. Description follows the same rule for descriptions.
		/// </summary>
		public virtual string Identifier() {
			int index = OptionManager.Get().GetLanguageIndex();
			return identifiers[index];
		}
		
		public virtual string Description() {
			int index = OptionManager.Get().GetLanguageIndex();
			return descriptions[index];
		}
	}
	
	[Serializable]
	public class AnimationSetting
	{
		public string identifier = string.Empty;
		public float speed = 1;
		public int layer = 1;
	}

	[Serializable]
	public class ObjectGroup
	{
		public string identifier = string.Empty;
		public string development = string.Empty;
		public bool loaded;
		public GameObject[] gameObjects = new GameObject[0];
		public Vector3[] positions = new Vector3[0];
		public Vector3[] rotations = new Vector3[0];
	}
	
	[Serializable]
	public class ActionCooldown
	{
		public string identifier = string.Empty;
		public float readyAt;
	}
	
	[Serializable]
	public enum ActionRank
	{
		One, Two, Three, Four		
	}
	
	[Serializable]
	public enum ActionSpawnType
	{
		CasterRelative, TargetRelative, World
	}
	
	[Serializable]
	public enum ActionType
	{
		Light, Strong, Special
	}
	
	[Serializable]
	public enum AgressivityLevel
	{
		/// <summary>
		/// Coward is set to 1, so Average is 2, Ferocious 3 and BornForWar 4. The value 0 matches
		/// no named member, yet it is what an unassigned field of this type holds.
		/// </summary>
		Coward = 1, Average, Ferocious, BornForWar		
	}
	
	[Serializable]
	public enum CombatBehaviour
	{
		Melee, Ranged
	}
	
	[Serializable]
	public enum CreatureFamily
	{
		Invincible, Critter, Human, Monster, Undead, 
		Qwon, Orc, Drakeling, Elemental, Brigand, 
		Wildlife, Mechanical		
	}
	
	[Serializable]
	public class CreatureLockdown
	{
		public string identifier = string.Empty;
		public float duration;
		
		public CreatureLockdown()
		{
		}
		
		/// <summary>
		/// Copies both arguments as given. The parameterless constructor instead leaves identifier
		/// empty and duration at 0.
		/// </summary>
		public CreatureLockdown(string _identifier, float _duration)
		{
			identifier = _identifier;
			duration = _duration;
		}
	}
	
	[Serializable]
	public enum CreatureSize
	{
		Tiny, Small, Medium, Large		
	}
	
	[Serializable]
	public enum CreatureSkillLevel
	{
		Neutral, Basic, Standard, Epic		
	}
	
	[Serializable]
	public class TransformationInfo
	{
		public string identifier = string.Empty;
		public string[] identifiers = new string[12];
		public string assetIdentifier = string.Empty;
		public CreatureFamily family = CreatureFamily.Monster;
		public bool available;
		public GameMilestone milestone = GameMilestone.Valley1;
		public CreatureSkillLevel skillLevel = CreatureSkillLevel.Standard;
		public float speedWalk;
		public float speedRun;
		public float speedClimb;
		public float jumpHeight;
		public Vector2 offsetLadder = Vector2.zero;
		public Vector3 offsetObject = Vector3.zero;
		public string[] idleAnimations = new string[0];
		public SkillTree skillTree = new SkillTree();
		public Action[] attackLight = new Action[0];
		public Action[] attackStrong = new Action[0];
		public Action[] attackSpecial = new Action[0];
		public float manaCostPerSecond = 1;
		public float damageIncrease;
		public float durationIncrease;
		public float manaCostReduction;
		public bool canBalance;
		public bool canJump;
		public bool canFly;
		public bool canPush;
		public bool canClimb;
		public bool canUseDoor;
		public bool canHold;
		/// <summary>
		/// These three fields are hidden from the Inspector but still serialized, since they are
		/// public. They default to 0, 1 and 2.
		/// </summary>
		[HideInInspector] public int attack1;
		[HideInInspector] public int attack2 = 1;
		[HideInInspector] public int attack3 = 2;
		
		/// <summary>
		/// Same GetLanguageIndex lookup as SkillNode.Identifier, over this type's own 12-slot
		/// array.
		/// </summary>
		public virtual string Identifier() {
			int index = OptionManager.Get().GetLanguageIndex();
			return identifiers[index];
		}
	}

	
	[Serializable]
	public enum DoorDirection
	{
		Direction1, Direction2		
	}
	
	[Serializable]
	public class GameMemory
	{
		public string identifier = string.Empty;
		public int value;
		
		public GameMemory()
		{
		}
		
		/// <summary>
		/// The int cast truncates toward zero, so 2.9 stores 2 and -2.9 stores -2.
		/// ConditionActiver1 compares this stored int for exact equality.
		/// </summary>
		public GameMemory(string _identifier, float _value)
		{
			identifier = _identifier;
			value = (int)_value;
		}
	}
	
	[Serializable]
	public enum GameLanguage
	{
		/// <summary>
		/// English is 0 and Francais is 1. AchievementInfo uses these numbers directly as array
		/// indexes, so reordering or inserting members shifts every lookup there.
		/// </summary>
		English, Francais		
	}
	
	[Serializable]
	public enum GameMilestone
	{
		Valley1, Valley2, Valley3, Valley4		
	}

	[Serializable]
	public class AreaMap
	{
		public string areaName = string.Empty;
		/// <summary>
		/// Hidden from the Inspector but still serialized, starting empty.
		/// </summary>
		[HideInInspector] public Vector3[] markers = new Vector3[0];
	}
	
	[Serializable]
	public enum IdleMode
	{
		Immobile, Wander, Waypoint		
	}
	
	[Serializable]
	public enum ItemList
	{
		Random1, Random2, Random3, Random4, Random5, Random6		
	}
	
	[Serializable]
	public enum ItemType
	{
		Quest, PotionHealth, PotionMana		
	}
	
	[Serializable]
	public enum PowerLevel
	{
		Basic, Standard, Epic		
	}
	
	[Serializable]
	public enum QuestDisplay 
	{
		None, Secondary, Primary		
	}
	
	[Serializable]
	public enum QuestObjectiveType
	{
		CollectItem, KillCreature, ExploreArea		
	}

	[Serializable]
	public enum QuestRequirement
	{
		Any, Active, Unlocked		
	}
	
	[Serializable]
	public enum QuestStatus
	{
		Locked, Unlocked, Active, Finished
	}
	
	[Serializable]
	public class QuestObjective
	{
		public QuestObjectiveType objectiveType;
		public string[] objectiveDescriptions = new string[12];
		public string objectiveParameter = string.Empty;
		public int valueRequired;
		public int valueCurrent;
		
		/// <summary>
		/// Same language-index lookup as the other localized types, over objectiveDescriptions.
		/// </summary>
		public virtual string Description() {
			int index = OptionManager.Get().GetLanguageIndex();
			return objectiveDescriptions[index];
		}
	}
	
	[Serializable]
	public enum SkillModifierType
	{
		LearnAbility, DamageIncrease, DurationIncrease, ManaCostReduction		
	}
	
	[Serializable]
	public enum SoundList
	{
		List1, List2, List3, List4, List5, List6		
	}
	
	[Serializable]
	public enum StatisticList
	{
		None, 
		Attack, 
		Agility,
		Vitality,
		Magic,
		Regeneration,
		Speed,
		DamageIgnore,
		DamageRetribution,
		Lockdown,
		Heal,
		Fear,
		Confuse
	}

	[Serializable]
	public class StatisticModifier
	{
		public StatisticList statistic = StatisticList.None;
		public int modification;
		public float completionTime;
		/// <summary>
		/// Hidden from the Inspector yet serialized; nothing in this file assigns it.
		/// </summary>
		[HideInInspector] public float bonus;
	}

	[Serializable]
	public class DialogText
	{
		public string identifier = string.Empty;
		public bool playQuestAudio;
		/// <summary>
		/// Seven per-language text fields; no method here chooses among them, and GameLanguage has
		/// only two members.
		/// </summary>
		public string textEnglish = string.Empty;
		public string textFrench = string.Empty;
		public string textGerman = string.Empty;
		public string textItalian = string.Empty;
		public string textPolish = string.Empty;
		public string textSpanish = string.Empty;
		public string textRussian = string.Empty;
	}
	
	[Serializable]
	public class GameOptions
	{
		public GameLanguage language = GameLanguage.English;
		public bool mute;
		/// <summary>
		/// A float volume defaulting to 100, unlike the integer volumes in MusicData and VoiceData.
		/// </summary>
		public float volume = 100;
		public QualityLevel levelOfDetail = QualityLevel.Good;
		public bool colorCorrection = true;
		public bool bloomAndFlares = true;
		public bool depthOfField = true;
		public bool contrastEnhance = true;
		public bool antialias = true;
		/// <summary>
		/// Default bindings: number-row 1 to 5 for the five attack keys, then letters and modifiers
		/// for the other actions, and keypad 0 to 3 for the four transform keys.
		/// </summary>
		public KeyCode keyAttackLight = KeyCode.Alpha1;
		public KeyCode keyAttackStrong = KeyCode.Alpha2;
		public KeyCode keyAttack1 = KeyCode.Alpha3;
		public KeyCode keyAttack2 = KeyCode.Alpha4;
		public KeyCode keyAttack3 = KeyCode.Alpha5;
		public KeyCode keyPotionHealth = KeyCode.R;
		public KeyCode keyPotionMana = KeyCode.T;		
		public KeyCode keyBlock = KeyCode.F;
		public KeyCode keyAction = KeyCode.E;
		public KeyCode keyDrain = KeyCode.Q;
		public KeyCode keyJump = KeyCode.Space;
		public KeyCode keyRun = KeyCode.LeftShift;
		public KeyCode keyTarget = KeyCode.LeftAlt;
		public KeyCode keyMap = KeyCode.M;
		public KeyCode keyTransform0 = KeyCode.Keypad0;
		public KeyCode keyTransform1 = KeyCode.Keypad1;
		public KeyCode keyTransform2 = KeyCode.Keypad2;
		public KeyCode keyTransform3 = KeyCode.Keypad3;
	}
	
	[Serializable]
	public enum iTweenPathMagnitude
	{
		Speed, Time		
	}

	[Serializable]
	public enum WaypointMode
	{
		OneWay, TwoWay, OneWayLoop, Random		
	}

	[Serializable]
	public class Waypoint
	{
		public Vector3 waypoint = Vector3.zero;
		public string animation = string.Empty;
		public float duration;
	}
}

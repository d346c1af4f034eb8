/*
 * Stores one quest's definition and progress: identity, state, objectives, display options, linked
 * events, rewards, and the identifiers it unlocks or launches. Localized text comes from the
 * per-language arrays, picked by the option manager's current language index.
 */
using System;
using UnityEngine;

[Serializable]
public class Quest
{
	public string identifier;
	public string displayName;
	public string[] displayNames;
	public string development;
	public GameSpecific.QuestStatus questState;
    public bool autocomplete;
    public string autocompletionText;
    public bool autocompleteItems;
    public GameSpecific.QuestDisplay displayCode;
	public string description;
	public string[] descriptions;
	public GameSpecific.QuestObjective[] objectives;
	public string questTrackerObject;
	public string objectGroup;
	public string eventAccept;
	public string eventComplete;
	public int rewardXP;
	public string[] rewardItems;
	public string[] unlockIdentifiers;
	public string launchIdentifier;

	public Quest()
	{
		identifier = string.Empty;
		displayName = string.Empty;
		// There are twelve language slots. DisplayName and Description throw for a language index
		// of 12 or more, and return null for a slot that was never filled.
		displayNames = new string[12];
		development = string.Empty;
		questState = GameSpecific.QuestStatus.Unlocked;
        autocompletionText = string.Empty;
        displayCode = GameSpecific.QuestDisplay.Primary;
		description = string.Empty;
		descriptions = new string[12];
		objectives = new GameSpecific.QuestObjective[0];
		questTrackerObject = string.Empty;
		objectGroup = string.Empty;
		eventAccept = string.Empty;
		eventComplete = string.Empty;
		rewardItems = new string[0];
		unlockIdentifiers = new string[0];
		launchIdentifier = string.Empty;
	}

	/// <summary>
	/// The displayName field is not used here; only the displayNames entry for the current language
	/// is returned.
	/// </summary>
	public virtual string DisplayName()
	{
		int languageIndex = OptionManager.Get().GetLanguageIndex();
		return displayNames[languageIndex];
	}

	public virtual string Description()
	{
		int languageIndex = OptionManager.Get().GetLanguageIndex();
		return descriptions[languageIndex];
	}

	public virtual void Main()
	{
	}
}

/*
 * Keeps the game's quest list and moves each quest through the Locked, Unlocked, Active and
 * Finished states in response to game events. Methods that take an identifier scan the quests
 * array: TryUnlock, TryLaunch and TryCompletion act only on quests in the state before the one
 * they set, while DeathEvent and LootEvent raise matching kill or collect objectives and may
 * trigger completion. Completing a quest unlocks the quests it lists, hands out rewards and then
 * tries to launch a follow-up, so one completion can lead straight into a launch. Launch and
 * completion either fire their event at once or pass a property table to the GUI when there is
 * text to show. A static instance, set on construction, is reached through Get.
 */
using System;
using System.Collections;
using UnityEngine;
using static GameSpecific;

[System.Serializable]
public class QuestManager : MonoBehaviour {

	/// <summary>
	/// Index into quests of the tracked quest; -1 means no quest is tracked.
	/// </summary>
	public int			questTracker;

	public HintData		questTrackerHint;

	public Quest[]		quests;

	private static QuestManager singleton;

	/// <summary>
	/// Registers this instance as the shared one returned by Get.
	/// </summary>
	public QuestManager() {
		questTracker				= -1;
		questTrackerHint			= new HintData();
		quests						= new Quest[0];

		singleton					= this;
	}

	/// <summary>
	/// Linear search that returns the first matching index, or -1 when nothing matches;
	/// TrackQuest(string) relies on that -1 to clear tracking.
	/// </summary>
	public virtual int  GetQuestIndex( string _identifier ) {
		for( int index = 0; index < quests.Length; index++ ) {
			if( quests[index].identifier == _identifier )
				return index;
	  	}
		return -1;
	}

	/// <summary>
	/// Same scan as GetQuestIndex, but it returns the quest itself, or null when no identifier
	/// matches.
	/// </summary>
	public virtual Quest  GetQuest( string _identifier ) {
		Quest item;
		int i = 0;
		Quest[] array = quests;
		int length;
		for( length = array.Length; i < length; i++ ) {
			item						= array[i];
			if( item.identifier == _identifier )
				return item;
	  	}
		return null;
	}

	/// <summary>
	/// Indexes the array directly, so questTracker must hold a valid index, as TrackQuest sets it.
	/// </summary>
	public virtual Quest  GetTrackedQuest() {
		return quests[questTracker];
	}

	/// <summary>
	/// Out-of-range indices leave tracking unchanged; with 3 quests, 2 is accepted while 3 or -1 is
	/// ignored.
	/// </summary>
	public virtual void  TrackQuest( int index ) {
		if( index < 0 || index > quests.Length - 1 )
			return;
		questTracker				= index;
	}

	/// <summary>
	/// Unlike the index overload, this writes the lookup result without a check, so an unknown
	/// identifier stops tracking.
	/// </summary>
	public virtual void  TrackQuest( string _identifier ) {
		questTracker				= GetQuestIndex( _identifier );
	}

	public virtual void  StopTracking() {
		questTracker				= -1;
		// Resets the GUI's preview index along with the tracker.
		GUIManager.Get().previewIndex4			= -1;
	}

	/// <summary>
	/// Only a Locked quest changes; a call on an Unlocked, Active or Finished quest does nothing.
	/// </summary>
	public virtual void  TryUnlock( string _identifier ) {
		Quest candidate;
		int i = 0;
		Quest[] array = quests;
		for( int length = array.Length; i < length; i++ ) {
			candidate					= array[i];
			if( candidate.identifier == _identifier && candidate.questState == GameSpecific.QuestStatus.Locked )
				candidate.questState		= GameSpecific.QuestStatus.Unlocked;
		}
	}

	public virtual void  TryLaunch( string _identifier ) {
		TryLaunch( _identifier, string.Empty );
	}

	/// <summary>
	/// Only Unlocked quests launch, so a second call for the same quest does nothing.
	/// </summary>
	public virtual void  TryLaunch( string _identifier, string launchText ) {
		Quest candidate, quest;
		Hashtable properties;
		int i = 0;
		Quest[] array = quests;
		for( int length = array.Length; i < length; i++ ) {
			candidate					= array[i];
			if( candidate.identifier == _identifier && candidate.questState == GameSpecific.QuestStatus.Unlocked ) {
				// The quest becomes Active and its object group is loaded before either branch
				// runs, so it is active even while a GUI request is still pending.
				LaunchQuest( candidate );
				// With no text, the accept event fires at once and the player's "Quest" lockdown
				// is lifted; otherwise the GUI receives the quest, "Launch", the text and the
				// accept event to handle.
				if( launchText == string.Empty ) {
					EventManager.Get().HandleEvent( candidate.eventAccept );
					((Player) UnityEngine.Object.FindObjectOfType( typeof(Player) )).RemoveLockdown( "Quest" );
					break;
				}
				else {
					quest						= candidate;
					properties					= new Hashtable();
					properties["quest"]				= quest;
					properties["request"]			= "Launch";
					properties["text"]				= launchText;
					properties["event"]				= quest.eventAccept;
					GUIManager.Get().QuestRequest( properties );
				}
			}
		}
	}

	private void  LaunchQuest( Quest quest ) {
		quest.questState			= GameSpecific.QuestStatus.Active;
		ContentManager.Get().LoadObjectGroup( quest.objectGroup );
	}

	public virtual void  TryModification( string _identifier, QuestModification modifier ) {
		Quest candidate;
		int i = 0;
		Quest[] array = quests;
		for( int length = array.Length; i < length; i++ ) {
			candidate					= array[i];
			// Adds to the objective at modifier.questObjective, e.g. valueCurrent 2 plus
			// questModification 3 gives 5; indices at or past the objective count are ignored.
			if( candidate.identifier == _identifier && candidate.questState == GameSpecific.QuestStatus.Active && modifier.questObjective < candidate.objectives.Length )
				candidate.objectives[modifier.questObjective].valueCurrent		+= modifier.questModification;
		}
	}

	public virtual void  TryCompletion( string _identifier ) {
		TryCompletion( _identifier, null );
	}

	public virtual void  TryCompletion( string _identifier, QuestCompletion completer ) {
		Quest candidate, quest;
		Hashtable properties;
		int i = 0;
		Quest[] array = quests;
		for( int length = array.Length; i < length; i++ ) {
			candidate					= array[i];
			if( candidate.identifier == _identifier && candidate.questState == GameSpecific.QuestStatus.Active && CompletedObjectives( candidate ) ) {
				// CompleteQuest runs first, so the quest is Finished and rewarded before the event
				// fires or the GUI request goes out.
				CompleteQuest( candidate );
				// The request goes to the GUI if either the completer or the quest has text, and shows
				// the completer's text, else the quest's own; only when both are empty does it fire
				// eventComplete directly.
				if( (!completer || completer.text == string.Empty) && candidate.autocompletionText == string.Empty ) {
					EventManager.Get().HandleEvent( candidate.eventComplete );
					((Player) UnityEngine.Object.FindObjectOfType( typeof(Player) )).RemoveLockdown( "Quest" );
					break;
				}
				else {
					quest						= candidate;
					properties					= new Hashtable();
					properties["quest"]				= quest;
					properties["request"]			= "Complete";
					properties["text"]				= completer && completer.text != string.Empty ? completer.text : candidate.autocompletionText;
					properties["event"]				= quest.eventComplete;
					GUIManager.Get().QuestRequest( properties );
				}
			}
		}
	}

	private void  CompleteQuest( Quest quest ) {
		string unlockIdentifier;
		Quest other;
		GameSpecific.QuestObjective objective;
		int j;
		Quest[] array;
		int length;
		int i = 0;
		// Unlocks each quest named in unlockIdentifiers before the follow-up launch at the end, so
		// a quest named in both lists can go from Locked to Active within one completion.
		string[] unlockIdentifiers = quest.unlockIdentifiers;
		for( int unlockCount = unlockIdentifiers.Length; i < unlockCount; i++ ) {
			unlockIdentifier			= unlockIdentifiers[i];
			j							= 0;
			array						= quests;
			for( length = array.Length; j < length; j++ ) {
				other						= array[j];
				if( unlockIdentifier == other.identifier )
					TryUnlock( other.identifier );
			}
		}
		// With autocompleteItems set, the parameter of each CollectItem objective is passed to
		// DropItem.
		if( quest.autocompleteItems ) {
			int k = 0;
			GameSpecific.QuestObjective[] objectives = quest.objectives;
			for( int objectiveCount = objectives.Length; k < objectiveCount; k++ ) {
				objective					= objectives[k];
				if( objective.objectiveType == GameSpecific.QuestObjectiveType.CollectItem )
					ContentManager.Get().DropItem( objective.objectiveParameter );
			}
		}
		quest.questState			= GameSpecific.QuestStatus.Finished;
		AudioPlayer.Get().PlayAudio( ContentManager.Get().questComplete, 0.45f );
		// Experience is granted through a coroutine started on PlayerManager.
		PlayerManager.Get().StartCoroutine_Auto( PlayerManager.Get().ReceiveExperience( quest.rewardXP ) );
		for( int index = 0; index < quest.rewardItems.Length; index++ )
			ContentManager.Get().LootItem( quest.rewardItems[index] );
		// Tracking is cleared only when the finished quest was the tracked one.
		if( questTracker == GetQuestIndex( quest.identifier ) )
			StopTracking();
		// The launch text is empty, so a follow-up quest that is Unlocked fires its accept event
		// directly, with no GUI prompt.
		TryLaunch( quest.launchIdentifier, string.Empty );
	}

	/// <summary>
	/// Unlocks "quest_Primary" only when no Primary quest is unfinished; it returns at the first
	/// unfinished one, and with no Primary quests at all it unlocks at once.
	/// </summary>
	public virtual void  CompletePrimaryQuests() {
		Quest candidate;
		int i = 0;
		Quest[] array = quests;
		for( int length = array.Length; i < length; i++ ) {
			candidate					= array[i];
			if( candidate.displayCode == GameSpecific.QuestDisplay.Primary && candidate.questState != GameSpecific.QuestStatus.Finished )
				return;
	  	}
		ContentManager.Get().UnlockAchievement( "quest_Primary" );
	}

	/// <summary>
	/// Same rule, applied to Secondary quests and "quest_Secondary".
	/// </summary>
	public virtual void  CompleteSecondaryQuests() {
		Quest candidate;
		int i = 0;
		Quest[] array = quests;
		for( int length = array.Length; i < length; i++ ) {
			candidate					= array[i];
			if( candidate.displayCode == GameSpecific.QuestDisplay.Secondary && candidate.questState != GameSpecific.QuestStatus.Finished )
				return;
	  	}
		ContentManager.Get().UnlockAchievement( "quest_Secondary" );
	}

	/// <summary>
	/// True only if every objective has reached valueRequired; a quest with no objectives counts as
	/// complete.
	/// </summary>
	public virtual bool  CompletedObjectives( Quest quest ) {
		bool completed = true;
		GameSpecific.QuestObjective objective;
		int i = 0;
		GameSpecific.QuestObjective[] array = quest.objectives;
		int length;
		for( length = array.Length; i < length; i++ ) {
			objective					= array[i];
			if( objective.valueCurrent >= objective.valueRequired )
				completed					= true;
			else
				return false;
	  	}
		return completed;
	}

	public virtual void  DeathEvent( string identifier ) {
		// The kill achievement counts every reported death, whether or not any quest uses it.
		CompleteDeathAchievement( identifier );
		Quest quest;
		int j;
		GameSpecific.QuestObjective[] objectives;
		int length;
		int i = 0;
		Quest[] array = quests;
		for( int questCount = array.Length; i < questCount; i++ ) {
			quest						= array[i];
			if( quest.questState == GameSpecific.QuestStatus.Active ) {
				j							= 0;
				objectives					= quest.objectives;
				for( length = objectives.Length; j < length; j++ ) {
					// Each matching KillCreature objective in each Active quest gains one; with
					// autocomplete set, TryCompletion runs after every increment and succeeds only
					// once all objectives are met.
					if( (objectives[j].objectiveType == GameSpecific.QuestObjectiveType.KillCreature) && (objectives[j].objectiveParameter == identifier) ) {
						objectives[j].valueCurrent++;
						if( quest.autocomplete )
							TryCompletion( quest.identifier );
					}
				}
			}
		}
	}

	public virtual void  CompleteDeathAchievement( string identifier ) {
		AchievementInfo ai;
		// Any identifier containing "Giant Scarab" is counted under "Scarab", so the lookup key
		// becomes "kill_Scarab".
		if( identifier.Contains( "Giant Scarab" ) )
			identifier					= "Scarab";
		ai						= ContentManager.Get().GetAchievement( "kill_" + identifier );
		if( ai == null || ai.unlocked )
			return;
		// The counter rises by one per kill until it reaches 25, and the next kill unlocks the
		// achievement, so from 0 the 26th kill unlocks; a missing or already unlocked achievement
		// is skipped.
		if( ai.value >= 25 )
			ContentManager.Get().UnlockAchievement( ai.identifier );
		else
            ai.value++;
	}

	public virtual void  LootEvent( string identifier ) {
		// The else pairs with the inner if, so every artifact loot that does not unlock raises the
		// counter, even after the unlock; from value 49, the next loot makes 49+1 reach 50 and
		// unlocks.
		if( identifier == "Achievement Artifact" )
			if( !ContentManager.Get().GetAchievement( "items_Artefacts" ).unlocked && ContentManager.Get().GetAchievement( "items_Artefacts" ).value + 1 >= 50 )
				ContentManager.Get().UnlockAchievement( "items_Artefacts" );
			else
				ContentManager.Get().GetAchievement( "items_Artefacts" ).value++;
		Quest quest;
		int j;
		GameSpecific.QuestObjective[] objectives;
		int length;
		int i = 0;
		Quest[] array = quests;
		for( int questCount = array.Length; i < questCount; i++ ) {
			quest						= array[i];
			if( quest.questState == GameSpecific.QuestStatus.Active ) {
				j							= 0;
				objectives					= quest.objectives;
				for( length = objectives.Length; j < length; j++ ) {
					// Mirrors DeathEvent, here for CollectItem objectives.
					if( (objectives[j].objectiveType == GameSpecific.QuestObjectiveType.CollectItem) && (objectives[j].objectiveParameter == identifier) ) {
						objectives[j].valueCurrent++;
						if( quest.autocomplete )
							TryCompletion( quest.identifier );
					}
				}
			}
		}
	}

	public static QuestManager Get() {
		// Falls back to a scene search if the constructed instance is gone.
		if( singleton == null )
			singleton				= (QuestManager) FindObjectOfType( typeof(QuestManager) );
		return singleton;
	}

	public virtual void  Main() {
	}

}

/*
 * Holds the data of one attack or spell: its name per language, mana cost, cooldown and range,
 * damage and stat modifiers, the sound, animation and thumbnail, the melee timing and the model it
 * spawns. Every constructor fills the same default values and then overwrites only the fields it
 * takes as arguments. Identifier picks the name for the language that OptionManager reports, and
 * Clone copies an action field by field.
 */
using System;
using UnityEngine;
using static GameSpecific;

/// <summary>
/// Serializable, so Unity saves and shows its public fields when an Action sits in a serialized
/// field of a component or asset.
/// </summary>
[System.Serializable]
public class Action {

	public string	identifier;
	public string[]	identifiers;
	public string	development;
	public bool		available;

	public ActionRank rank;
	public int		manaCost;
	public float	cooldown;

	public bool		targetRequired;
	public float	rangeMinimum;
	public float	rangeMaximum;

	public ActionType type;

	public int		pushback;
	public int		pushup;
	public float	damage;
	public Vector3	damageOverTime;
	public StatisticModifier[] modifierCaster;
	public StatisticModifier[] modifierTarget;

	public string	sound;
	public string	animation;
	public string	thumbnail;

	public float	meleeDelay;
	public float	meleeDuration;
	public bool		meleeOneHit;
	public string[]	meleeGizmos;

	public float	instantiateDelay;
	public string	instantiateModel;
	public ActionSpawnType instantiateType;
	public Vector3	instantiateOffset;

	/// <summary>
	/// Private and not marked for serialization, so Unity neither saves nor shows it; each
	/// constructor sets it true once its defaults are in place.
	/// </summary>
	private bool	initialized = false;

	/// <summary>
	/// Default settings used in the editor and by the other constructors; identifiers has one entry
	/// per language.
	/// </summary>
	public 		 Action		() {
		if( initialized ) return;
		identifier					= string.Empty;
		// Twelve slots, one per language index used by Identifier; entries start as null.
		identifiers					= new string[12];
		development					= string.Empty;
		rank						= GameSpecific.ActionRank.One;
		type						= GameSpecific.ActionType.Special;
		damageOverTime				= UnityEngine.Vector3.zero;
		// Empty arrays rather than null, so code can loop over the modifiers of a default action
		// without a null check.
		modifierCaster				= new GameSpecific.StatisticModifier[0];
		modifierTarget				= new GameSpecific.StatisticModifier[0];
		sound						= string.Empty;
		animation					= string.Empty;
		thumbnail					= string.Empty;
		meleeGizmos					= new string[0];
		instantiateModel			= string.Empty;
		instantiateType				= GameSpecific.ActionSpawnType.CasterRelative;
		instantiateOffset			= UnityEngine.Vector3.zero;
		
		initialized = true;
	}

	public 		 Action		( string _identifier) {
		if( initialized ) {}
		else {
			identifier					= string.Empty;
			// Each constructor repeats this same block of defaults, so a new field default has to
			// be added to all four for them to stay consistent.
			identifiers					= new string[12];
			development					= string.Empty;
			rank						= GameSpecific.ActionRank.One;
			type						= GameSpecific.ActionType.Special;
			damageOverTime				= UnityEngine.Vector3.zero;
			modifierCaster				= new GameSpecific.StatisticModifier[0];
			modifierTarget				= new GameSpecific.StatisticModifier[0];
			sound						= string.Empty;
			animation					= string.Empty;
			thumbnail					= string.Empty;
			meleeGizmos					= new string[0];
			instantiateModel			= string.Empty;
			instantiateType				= GameSpecific.ActionSpawnType.CasterRelative;
			instantiateOffset			= UnityEngine.Vector3.zero;
		
			initialized = true;
		}
		
		// Applied after the defaults so the given identifier always replaces the empty one.
		identifier					= _identifier;
	}

	public 		 Action		( string _identifier,  string _animation ) {
		if( initialized ) {}
		else {
			identifier					= string.Empty;
			identifiers					= new string[12];
			development					= string.Empty;
			rank						= GameSpecific.ActionRank.One;
			type						= GameSpecific.ActionType.Special;
			damageOverTime				= UnityEngine.Vector3.zero;
			modifierCaster				= new GameSpecific.StatisticModifier[0];
			modifierTarget				= new GameSpecific.StatisticModifier[0];
			sound						= string.Empty;
			animation					= string.Empty;
			thumbnail					= string.Empty;
			meleeGizmos					= new string[0];
			instantiateModel			= string.Empty;
			instantiateType				= GameSpecific.ActionSpawnType.CasterRelative;
			instantiateOffset			= UnityEngine.Vector3.zero;
		
			initialized = true;			
		}
		
		// Both arguments override the defaults; everything else keeps its default.
		identifier					= _identifier;
		animation					= _animation;
	}

	public 		 Action		(string _identifier,  string _animation,  string _instantiateModel) {
		if ( initialized ) {}
		else {
			identifier					= string.Empty;
			identifiers					= new string[12];
			development					= string.Empty;
			rank						= GameSpecific.ActionRank.One;
			type						= GameSpecific.ActionType.Special;
			damageOverTime				= UnityEngine.Vector3.zero;
			modifierCaster				= new GameSpecific.StatisticModifier[0];
			modifierTarget				= new GameSpecific.StatisticModifier[0];
			sound						= string.Empty;
			animation					= string.Empty;
			thumbnail					= string.Empty;
			meleeGizmos					= new string[0];
			instantiateModel			= string.Empty;
			instantiateType				= GameSpecific.ActionSpawnType.CasterRelative;
			instantiateOffset			= UnityEngine.Vector3.zero;
		
			initialized = true;
		}
		
		// The spawned model name is stored as passed; instantiateType stays CasterRelative with a
		// zero offset.
		identifier					= _identifier;
		animation					= _animation;
		instantiateModel			= _instantiateModel;
	}	

	/// <summary>
	/// Returns the name for the current language; the language index must be 0 to 11, and an
	/// unfilled slot gives null.
	/// </summary>
	public virtual string  Identifier() {
		// The language index is read on every call, so the returned name follows a language change
		// without the action being rebuilt.
		int language = OptionManager.Get().GetLanguageIndex();
		return identifiers[language];
	}

	/// <summary>
	/// MemberwiseClone is shallow. The clone shares the identifiers, modifier and gizmo arrays with
	/// the original, so changing an element in one shows in the other, while replacing a whole
	/// array or a value field does not.
	/// </summary>
	public virtual Action Clone() {
		return MemberwiseClone() as Action;
	}

	public virtual void Main() {}
}

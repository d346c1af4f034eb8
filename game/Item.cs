/*
 * Describes an inventory entry with a quantity, a type defaulting to Quest and an integer
 * consumeValue. Its name and description come from 12-slot arrays indexed by OptionManager's
 * current language index, which is read anew on every call.
 */
using UnityEngine;
using System;
[Serializable]
public class Item
{
	public string identifier = string.Empty;
	public string[] identifiers = new string[12];
	public string[] descriptions = new string[12];
	public string thumbnail = string.Empty;
	public int quantity;
	public GameSpecific.ItemType type = GameSpecific.ItemType.Quest;
	public int consumeValue;
	
	public virtual string Identifier() {
		int index = OptionManager.Get().GetLanguageIndex();
		return identifiers[index];
	}
	
	public virtual string Description() {
		int index = OptionManager.Get().GetLanguageIndex();
		return descriptions[index];
	}
	
	public virtual void Main ()
	{
	}
}

/*
 * A trigger zone that swaps one of the six sound clip slots on a SoundFX component while its
 * object is inside, and can put the slot back on exit. On enter, the current array in slot
 * soundList is saved in buffer under the collider's instance ID. The slot is then overwritten with
 * this zone's sounds, or with the object's own array from slot soundList2. On exit, the saved
 * array is written back into the same slot. Restoring relies on the same collider having entered
 * first, since the key comes from the collider, not the GameObject.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class SoundFXModifier : MonoBehaviour
{
	/// <summary>
	/// By default only objects that also carry a Player component are affected, on both enter and
	/// exit.
	/// </summary>
	public bool playerOnly = true;
	/// <summary>
	/// When false, the replacement stays after the object leaves, and its buffered entry is never
	/// read.
	/// </summary>
	public bool restoreOnExit = true;
	/// <summary>
	/// This slot is the one overwritten on entry and the one restored on exit.
	/// </summary>
	public GameSpecific.SoundList soundList = GameSpecific.SoundList.List1;
	/// <summary>
	/// If this equals soundList, the zone's own sounds are used. Otherwise the object's array from
	/// this slot is copied in: with List1 and List3, list1 ends up referencing the same array as
	/// list3.
	/// </summary>
	public GameSpecific.SoundList soundList2 = GameSpecific.SoundList.List1;
	public AudioClip[] sounds;
	/// <summary>
	/// Maps a collider instance ID string to the array that slot held before entry; a later entry
	/// by the same collider overwrites it.
	/// </summary>
	Hashtable buffer = new Hashtable();
	
	public virtual void  OnTriggerEnter ( Collider coll  ) 
	{
		if  ( !coll.gameObject.GetComponent ( typeof ( SoundFX  )  )  ) 
		{
			return;
		}
		if  ( playerOnly && !coll.gameObject.GetComponent ( typeof ( Player  )  )  ) 
		{
			return;
		}
		string key = coll.GetInstanceID().ToString();
		SoundFX sfx = ( SoundFX  ) coll.gameObject.GetComponent ( typeof ( SoundFX  )  );
		if  ( soundList == GameSpecific.SoundList.List1 ) 
		{
			// The original is saved before the overwrite so OnTriggerExit can put it back.
			buffer[key] = sfx.list1;
			if  ( soundList == soundList2 ) 
			{
				sfx.list1 = sounds;
			}
			else
			{
				sfx.list1 = GetSoundList ( coll, soundList2 );
			}
		}
		else
		{
			if  ( soundList == GameSpecific.SoundList.List2 ) 
			{
				buffer[key] = sfx.list2;
				if  ( soundList == soundList2 ) 
				{
					sfx.list2 = sounds;
				}
				else
				{
					sfx.list2 = GetSoundList ( coll, soundList2 );
				}
			}
			else
			{
				if  ( soundList == GameSpecific.SoundList.List3 ) 
				{
					buffer[key] = sfx.list3;
					if  ( soundList == soundList2 ) 
					{
						sfx.list3 = sounds;
					}
					else
					{
						sfx.list3 = GetSoundList ( coll, soundList2 );
					}
				}
				else
				{
					if  ( soundList == GameSpecific.SoundList.List4 ) 
					{
						buffer[key] = sfx.list4;
						if  ( soundList == soundList2 ) 
						{
							sfx.list4 = sounds;
						}
						else
						{
							sfx.list4 = GetSoundList ( coll, soundList2 );
						}
					}
					else
					{
						if  ( soundList == GameSpecific.SoundList.List5 ) 
						{
							buffer[key] = sfx.list5;
							if  ( soundList == soundList2 ) 
							{
								sfx.list5 = sounds;
							}
							else
							{
								sfx.list5 = GetSoundList ( coll, soundList2 );
							}
						}
						else
						{
							// A soundList outside List1 to List6 matches no branch, so nothing is
							// buffered or replaced.
							if  ( soundList == GameSpecific.SoundList.List6 ) 
							{
								buffer[key] = sfx.list6;
								if  ( soundList == soundList2 ) 
								{
									sfx.list6 = sounds;
								}
								else
								{
									sfx.list6 = GetSoundList ( coll, soundList2 );
								}
							}
						}
					}
				}
			}
		}
	}
	
	public virtual void  OnTriggerExit ( Collider coll  ) 
	{
		if  ( !coll.gameObject.GetComponent ( typeof ( SoundFX  )  )  ) 
		{
			return;
		}
		if  ( playerOnly && !coll.gameObject.GetComponent ( typeof ( Player  )  )  ) 
		{
			return;
		}
		// The filters above match those in OnTriggerEnter, so exit only restores for objects that
		// entry could have changed.
		if(!restoreOnExit)
		{
			return;
		}
		string key = coll.GetInstanceID().ToString();
		SoundFX sfx = ( SoundFX  ) coll.gameObject.GetComponent ( typeof ( SoundFX  )  );
		if  ( soundList == GameSpecific.SoundList.List1 ) 
		{
			// If the key was never stored, the Hashtable indexer yields null, so the slot becomes
			// null.
			sfx.list1 = buffer[key] as AudioClip[];
		}
		else
		{
			if  ( soundList == GameSpecific.SoundList.List2 ) 
			{
				sfx.list2 = buffer[key] as AudioClip[];
			}
			else
			{
				if  ( soundList == GameSpecific.SoundList.List3 ) 
				{
					sfx.list3 = buffer[key] as AudioClip[];
				}
				else
				{
					if  ( soundList == GameSpecific.SoundList.List4 ) 
					{
						sfx.list4 = buffer[key] as AudioClip[];
					}
					else
					{
						if  ( soundList == GameSpecific.SoundList.List5 ) 
						{
							sfx.list5 = buffer[key] as AudioClip[];
						}
						else
						{
							if  ( soundList == GameSpecific.SoundList.List6 ) 
							{
								sfx.list6 = buffer[key] as AudioClip[];
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the array reference held in the named slot, fetching the SoundFX component again in
	/// each branch.
	/// </summary>
	public virtual AudioClip[] GetSoundList ( Collider coll , GameSpecific.SoundList list  ) 
	{
		if  ( list == GameSpecific.SoundList.List1 ) 
		{
			return ( ( SoundFX  ) coll.gameObject.GetComponent ( typeof ( SoundFX  )  )  ).list1;
		}
		else
		{
			if  ( list == GameSpecific.SoundList.List2 ) 
			{
				return ( ( SoundFX  ) coll.gameObject.GetComponent ( typeof ( SoundFX  )  )  ).list2;
			}
			else
			{
				if  ( list == GameSpecific.SoundList.List3 ) 
				{
					return ( ( SoundFX  ) coll.gameObject.GetComponent ( typeof ( SoundFX  )  )  ).list3;
				}
				else
				{
					if  ( list == GameSpecific.SoundList.List4 ) 
					{
						return ( ( SoundFX  ) coll.gameObject.GetComponent ( typeof ( SoundFX  )  )  ).list4;
					}
					else
					{
						if  ( list == GameSpecific.SoundList.List5 ) 
						{
							return ( ( SoundFX  ) coll.gameObject.GetComponent ( typeof ( SoundFX  )  )  ).list5;
						}
						else
						{
							if  ( list == GameSpecific.SoundList.List6 ) 
							{
								return ( ( SoundFX  ) coll.gameObject.GetComponent ( typeof ( SoundFX  )  )  ).list6;
							}
						}
					}
				}
			}
		}
		// Reached only for values outside List1 to List6.
		return null;
	}
	
	public virtual void  Main (  ) 
	{
		
	}
	
}

/*
 * Plays clips picked from up to seven lists, mostly only when the player is closer than maxDist.
 * PlaySoundFX either reuses an AudioSource on this object or makes a temporary child source with
 * linear rolloff, a volume chosen by index and, for low indices, a random pitch, and destroys it
 * once the clip ends. Attack sounds play by chance and step through listAttacks in order,
 * reshuffling it each time the end is reached.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class SoundFX : MonoBehaviour
{
	/// <summary>
	/// Lists 1 to 6 use volumeIndex 1 to 6 and listAttacks uses 7; any other index, such as the 0
	/// from PlaySound, takes `volume`.
	/// </summary>
	public AudioClip[] list1 = new AudioClip[0];
	public AudioClip[] list2 = new AudioClip[0];
	public AudioClip[] list3 = new AudioClip[0];
	public AudioClip[] list4 = new AudioClip[0];
	public AudioClip[] list5 = new AudioClip[0];
	public AudioClip[] list6 = new AudioClip[0];
	public AudioClip[] listAttacks = new AudioClip[0];
	public int shufflePass = 1;
	public float attackSoundPercentage = 0.15f;
	public float volumeRandomFactor = 0.1f;
	/// <summary>
	/// Volumes are percentages scaled by 0.01, so 25 gives 0.25.
	/// </summary>
	public float volume = 25f;
	public float volume1 = 25f;
	public float volume2 = 100f;
	public float volume3 = 100f;
	public float volume4 = 100f;
	public float volume5 = 100f;
	public float volume6 = 100f;
	public float volumeAttacks = 100f;
	public int minDist = 5;
	public int maxDist = 20;
	public int attackSoundCount;
	
	public virtual void PlaySound( AudioClip sound )
	{
		// Plays only when the player is strictly closer than maxDist: 19.9 plays, 20 does not at
		// the default.
		if ( !(Vector3.Distance(PlayerManager.GetObj().transform.position, transform.position) >= maxDist) )
		{
			StartCoroutine_Auto(PlaySoundFX(sound, 0));
		}
	}
	
	public virtual IEnumerator PlaySoundFX( AudioClip sound, int volumeIndex )
	{
		// With an AudioSource already on this object, its clip is replaced and played as is, with
		// no volume or pitch set from the index and no cleanup.
		if ( (bool)(GetComponent(typeof(AudioSource)) as AudioSource) )
		{
			((AudioSource)GetComponent(typeof(AudioSource))).clip = sound;
			((AudioSource)GetComponent(typeof(AudioSource))).Play();
		}
		else
		{
			var playerObject = new GameObject(RuntimeServices.op_Addition("SoundFX - ", sound.name));
			playerObject.transform.position = transform.position;
			playerObject.transform.parent = transform;
			var player = (AudioSource)playerObject.AddComponent(typeof(AudioSource));
			player.rolloffMode = AudioRolloffMode.Linear;
			player.minDistance = minDist;
			player.maxDistance = maxDist;
			if ( volumeIndex == 1 )
			{
				// Indices 1 to 3 add up to ±volumeRandomFactor: 25 with 0.1 gives anything from
				// 0.15 to 0.35.
				player.volume = volume1 * 0.01f + volumeRandomFactor * UnityEngine.Random.Range(-1f, 1f);
			}
			else if ( volumeIndex == 2 )
			{
				player.volume = volume2 * 0.01f + volumeRandomFactor * UnityEngine.Random.Range(-1f, 1f);
			}
			else if ( volumeIndex == 3 )
			{
				player.volume = volume3 * 0.01f + volumeRandomFactor * UnityEngine.Random.Range(-1f, 1f);
			}
			else if ( volumeIndex == 4 )
			{
				player.volume = volume4 * 0.01f;
			}
			else if ( volumeIndex == 5 )
			{
				player.volume = volume5 * 0.01f;
			}
			else if ( volumeIndex == 6 )
			{
				player.volume = volume6 * 0.01f;
			}
			else if ( volumeIndex == 7 )
			{
				player.volume = volumeAttacks * 0.01f;
			}
			else
			{
				player.volume = volume * 0.01f;
			}
			// Pitch varies by ±0.1 only for indices below 4, which includes 0.
			if ( volumeIndex < 4 )
			{
				player.pitch = 1f + UnityEngine.Random.Range(-0.1f, 0.1f);
			}
			player.clip = sound;
			player.Play();
			// Waits a frame at a time until the clip stops, then removes the temporary child
			// source.
			while ( player.isPlaying )
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(playerObject);
		}
	}
	
	[ContextMenu("shuffle")]
	public virtual void ShuffleAttackList()
	{
		AudioClip tempClip = null;
		for ( int i = 0; i < shufflePass; i = checked(i + 1) )
		{
			for ( int j = 0; j < UnityScript.Lang.Extensions.get_length(listAttacks); j = checked(j + 1) )
			{
				var randomIndex = UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(listAttacks));
				tempClip = listAttacks[randomIndex];
				listAttacks[randomIndex] = listAttacks[j];
				listAttacks[j] = tempClip;
			}
		}
	}
	
	public virtual void PlaySoundFromList1()
	{
		// In level "5_Dream" the distance test is skipped; an empty list1 plays nothing.
		if ( UnityEngine.Application.loadedLevelName == "5_Dream" || !(Vector3.Distance(PlayerManager.GetObj().transform.position, transform.position) >= maxDist) )
		{
			if ( UnityScript.Lang.Extensions.get_length(list1) > 0 )
			{
				StartCoroutine_Auto(PlaySoundFX(list1[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(list1))], 1));
			}
		}
	}
	
	public virtual void PlaySoundFromList2()
	{
		// Lists 2 to 6 have no empty check, so each needs at least one clip: with none,
		// Random.Range(0, 0) gives 0, an index out of range.
		StartCoroutine_Auto(PlaySoundFX(list2[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(list2))], 2));
	}
	
	public virtual void PlaySoundFromList3()
	{
		StartCoroutine_Auto(PlaySoundFX(list3[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(list3))], 3));
	}
	
	public virtual void PlaySoundFromList4()
	{
		if ( !(Vector3.Distance(PlayerManager.GetObj().transform.position, transform.position) >= maxDist) )
		{
			StartCoroutine_Auto(PlaySoundFX(list4[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(list4))], 4));
		}
	}
	
	public virtual void PlaySoundFromList5()
	{
		if ( !(Vector3.Distance(PlayerManager.GetObj().transform.position, transform.position) >= maxDist) )
		{
			StartCoroutine_Auto(PlaySoundFX(list5[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(list5))], 5));
		}
	}
	
	public virtual void PlaySoundFromList6()
	{
		if ( !(Vector3.Distance(PlayerManager.GetObj().transform.position, transform.position) >= maxDist) )
		{
			StartCoroutine_Auto(PlaySoundFX(list6[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(list6))], 6));
		}
	}
	
	public virtual void PlayAttackSound()
	{
		if ( UnityScript.Lang.Extensions.get_length(listAttacks) < 1 )
		{
			return;
		}
		// Plays when the roll is below attackSoundPercentage, about 15% of calls at 0.15.
		if ( !(UnityEngine.Random.Range(0f, 1f) >= attackSoundPercentage) )
		{
			StartCoroutine_Auto(PlaySoundFX(listAttacks[attackSoundCount], 7));
			attackSoundCount = checked(attackSoundCount + 1);
			// With three clips, calls play slots 0, 1 and 2, then the count returns to 0 and the
			// order is reshuffled.
			if ( attackSoundCount >= UnityScript.Lang.Extensions.get_length(listAttacks) )
			{
				attackSoundCount = 0;
				ShuffleAttackList();
			}
		}
	}
	
	/// <summary>
	/// Only sources created after a change use the new percentage; sounds already playing keep
	/// their volume.
	/// </summary>
	public virtual void SetVolume( float _volume )
	{
		volume = _volume;
	}
	
	public virtual void SetVolume1( float _volume )
	{
		volume1 = _volume;
	}
	
	public virtual void SetVolume2( float _volume )
	{
		volume2 = _volume;
	}
	
	public virtual void SetVolume3( float _volume )
	{
		volume3 = _volume;
	}
	
	public virtual void SetVolume4( float _volume )
	{
		volume4 = _volume;
	}
	
	public virtual void SetVolume5( float _volume )
	{
		volume5 = _volume;
	}
	
	public virtual void SetVolume6( float _volume )
	{
		volume6 = _volume;
	}
	
	public virtual void SetVolume7( float _volume )
	{
		volumeAttacks = _volume;
	}
	
	public virtual void Main()
	{
	}
}

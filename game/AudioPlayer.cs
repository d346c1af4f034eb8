/*
 * Provides one persistent sound player that follows the active AudioListener and plays clips on
 * temporary child objects. Get creates it on demand, and Awake registers it and keeps it across
 * scene loads. Update keeps its position on the listener, so new sources start at the listener's
 * position.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioPlayer : MonoBehaviour
{
	public static AudioPlayer instance;
	private AudioListener listener;

	public AudioPlayer()
	{
	}

	public static AudioPlayer Get()
    {
        if (instance == null)
            instance = new GameObject("$AudioPlayer").AddComponent(typeof(AudioPlayer)) as AudioPlayer;

		return instance;
	}

	public virtual void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The listener is looked up again whenever the cached one is missing, for example after a
	/// scene change destroys it.
	/// </summary>
	public virtual void Update()
	{
		if (!listener)
			listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;

		if (!listener)
			return;

        transform.position = listener.transform.position;
	}

	public virtual void PlayAudio( AudioClip clip, float volume )
	{
		PlayAudio(clip, volume, false);
	}

    public virtual void PlayAudio( AudioClip clip, float volume, bool loop )
	{
		GameObject audio   = new GameObject("Audio - " + clip.name);
		audio.transform.position = transform.position;
		audio.transform.parent = transform;
		AudioSource source = audio.AddComponent(typeof(AudioSource)) as AudioSource;
		source.rolloffMode = AudioRolloffMode.Linear;
        source.loop = loop;
		source.clip        = clip;
		source.volume      = volume;
		source.Play();
		// Destroys the source after one clip length, so even with loop set a clip plays through
		// once; a 4-second loop stops after 4 seconds.
		Destroy(audio, clip.length);
	}

    /// <summary>
    /// Unlike PlayAudio, this schedules no timed destruction, so a looping clip keeps playing until
    /// its object is removed some other way.
    /// </summary>
    public virtual void PlayCombatAudio( AudioClip clip, float volume, bool loop )
	{
		GameObject audio   = new GameObject("Audio - " + clip.name);
		audio.transform.position = transform.position;
		audio.transform.parent = transform;
		AudioSource source = audio.AddComponent(typeof(AudioSource)) as AudioSource;
		source.rolloffMode = AudioRolloffMode.Linear;
        source.loop = loop;
		source.clip        = clip;
		source.volume      = volume;
		source.Play();
	}

	public virtual void Main()
	{
	}
}

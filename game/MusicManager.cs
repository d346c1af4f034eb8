/*
 * Switches background music between an exploration track and a combat track by fading two audio
 * sources, one for each track, and keeps its own transform on the scene's audio listener. Awake
 * registers the static instance and starts exploration music. PlayCombat keeps combat music going
 * until five seconds after its latest call, and then StopCombat hands back to exploration. The
 * fade coroutines share the fade1 and fade2 flags, so only one fade changes a volume at a time.
 * The static tickets let a newer waiting fade of the same kind drop an older waiting one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class MusicManager : MonoBehaviour
{
    private static MusicManager instance;
    public AudioClip explorationMusic;
    /// <summary>
    /// Percent of full source volume. A fade targets this value truncated to a whole number and
    /// then times 0.01, so 100 gives 1.0 and 50.7 gives 0.5.
    /// </summary>
    public float explorationVolume = 100;
    public AudioSource explorationSource;
    public AudioClip combatMusic;
    public float combatVolume = 100;
    public AudioSource combatSource;
    /// <summary>
    /// Number of volume steps per fade, not a time. Fade-ins wait 0.03 s per step and fade-outs
    /// 0.02 s, so 75 steps last about 2.25 s and 1.5 s.
    /// </summary>
    public int fadeDuration = 75;
    private Transform target;
    private AudioClip current; //Currently playing track
    /// <summary>
    /// Set while a fade-in runs. Every fade, in or out, waits until both flags are clear before it
    /// starts.
    /// </summary>
    public bool fade1 = false;
    public bool fade2 = false;
    /// <summary>
    /// Each new fade takes the next number. A fade still waiting quits once the counter has moved
    /// past its own, so only the latest waiting one runs; a fade already running is never
    /// cancelled.
    /// </summary>
    public static int fadeInTicket = 0;
    public static int fadeOutTicket = 0;
    public static int fadeIndex;
    
    public static MusicManager Instance()
    {
        return instance;
    }
    
    public virtual void Awake()
    {
        //Create an instance of the MusicManager class
        instance = this;

        //Start playing exploration music, as defined in the inspector
        PlayExploration();
    }
    
    public virtual void Update()
    {
        // The listener is looked up only while no target is held, which includes after the held
        // one is destroyed.
        if (!(bool)target && (bool)FindObjectOfType(typeof(AudioListener)))
            target = ((AudioListener)FindObjectOfType(typeof(AudioListener))).transform;
        if (!(bool)target)
            return;
        transform.position = target.position;
        transform.rotation = target.rotation;
    }
    
    [ContextMenu("exploration")]
    public virtual void PlayExploration()
    {
        // Returning when the track is already current makes repeated calls do nothing. current
        // starts null, so the call from Awake goes through.
        if (current == explorationMusic || explorationMusic == null)
            return;
        explorationSource.clip = explorationMusic;
        // When no fade is already running, this fade-in takes the flags at once and the fade-out
        // below waits for it, so the tracks change in turn rather than as a crossfade.
        StartCoroutine(VolumeFadeIn(explorationSource, checked((int)explorationVolume)));
        StartCoroutine(VolumeFadeOut(combatSource));
        current = explorationMusic;
    }
    
    [ContextMenu("combat")]
    public virtual void PlayCombat()
    {
        CancelInvoke("StopCombat");
        // Each call pushes StopCombat back, so combat music lasts until five seconds after the
        // latest call, even when the track is already playing.
        Invoke("StopCombat", 5);
        if (current == combatMusic || combatMusic == null)
            return;
        combatSource.clip = combatMusic;
        StartCoroutine(VolumeFadeIn(combatSource, checked((int)combatVolume)));
        StartCoroutine(VolumeFadeOut(explorationSource));
        current = combatMusic;
    }
    
    public virtual void StopCombat()
    {
        PlayExploration();
    }
    
    private IEnumerator VolumeFadeIn(AudioSource player, int volume)
    {
        // A source left playing by an earlier fade-out is not restarted, so the fade continues
        // from its present volume.
        if (!player.isPlaying)
            player.Play();
        int ticket = fadeInTicket = checked(fadeInTicket + 1);
        while (fade1 || fade2)
        {
            if (fadeInTicket != ticket)
                yield break;
            yield return null;
        }
        fade1 = true;
        // The step covers the gap from the present volume to the target. Going from 0 to 100
        // percent over 75 steps, each step adds about 0.0133; a source already louder than the
        // target steps downward.
        float fadeValue = (volume * 0.01f - player.volume) / fadeDuration;
        int i = 0;
        while (i < fadeDuration)
        {
            player.volume = player.volume + fadeValue;
            yield return new WaitForSeconds(0.03f);
            i = checked(i + 1);
        }
        fade1 = false;
    }
    
    private IEnumerator VolumeFadeOut(AudioSource player)
    {
        int ticket = fadeOutTicket = checked(fadeOutTicket + 1);
        while (fade1 || fade2)
        {
            if (fadeOutTicket != ticket)
                yield break;
            yield return null;
        }
        fade2 = true;
        // Equal steps bring the volume to about zero. The source is not stopped and keeps playing
        // silently.
        float fadeValue = player.volume / fadeDuration;
        int i = 0;
        while (i < fadeDuration)
        {
            player.volume = player.volume - fadeValue;
            yield return new WaitForSeconds(0.02f);
            i = checked(i + 1);
        }
        fade2 = false;
    }
    
    public virtual IEnumerator FadeOut()
    {
        // The next PlayExploration or PlayCombat fades its track in again.
        current = null;
        // One after the other, so the second fade's ticket does not cancel the first; completes
        // once both have run (or a newer fade took over), so a caller can yield on this.
        yield return StartCoroutine(VolumeFadeOut(explorationSource));
        yield return StartCoroutine(VolumeFadeOut(combatSource));
    }

    // MusicManagerRelay's messages: combat plays the combat track, and a region goes to MusicManager2.
    public virtual void SetInCombat(bool inCombat)
    {
        if (inCombat)
            PlayCombat();
        else
            StopCombat();
    }

    public virtual void SetMusicRegion(int regionIndex)
    {
        MusicManager2.Instance.SetMusicRegion(regionIndex);
    }
    
    public virtual void SetExplorationMusic(AudioClip audio)
    {
        explorationMusic = audio;
    }
    
    public virtual void SetExplorationVolume(float volume)
    {
        explorationVolume = volume;
    }
    
    public virtual void SetCombatMusic(AudioClip audio)
    {
        combatMusic = audio;
    }
    
    public virtual void SetCombatVolume(float volume)
    {
        combatVolume = volume;
    }
    
    public virtual void Main()
    {
    }
}

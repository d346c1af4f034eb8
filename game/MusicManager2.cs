/*
 * Plays background music chosen from the scene list or, when an area is set, the area list, each
 * entry having exploration and combat clips. Instance creates a "$Music" object if none exists.
 * Awake starts a repeating level check and a delayed first PlayMusic. After that, Update compares
 * the playing clip with DesiredMusic and runs ChangeMusic, which fades out, switches clip and
 * fades back in. Each region remembers the sample position of each clip, so a track that returns
 * resumes where it stopped.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(AudioSource))]
public class MusicManager2 : MonoBehaviour {

	private static MusicManager2 instance;
	/// <summary>
	/// Static and shared, and read by MusicRegion to pick the clip and volume.
	/// </summary>
	public static bool InCombat;

	AudioSource musicPlayer;
	MusicRegion playingMusic;
	bool initialized;
	/// <summary>
	/// Keeps Update from starting a second ChangeMusic while one is running.
	/// </summary>
	bool isChanging;
	AudioListener listener;
	Transform trsfm;

	[System.Serializable]
	public class MusicRegion{
		public AudioClip explorationMusic;
		public AudioClip combatMusic;
		/// <summary>
		/// Percentages: Fade multiplies by 0.01, so 80 gives a target volume of 0.8.
		/// </summary>
		public int explorationVolume;
		public int combatVolume;
		[HideInInspector]
		public int explorationSample; 
		[HideInInspector]
		public int combatSample;
		public AudioClip Music {
			get {
				return MusicManager2.InCombat ? combatMusic : explorationMusic;
			}
		}
		public int Volume {
			get {
				return MusicManager2.InCombat ? combatVolume : explorationVolume;
			}
		}

	}

	public int sceneIndex;
	public MusicRegion[] scenes = new MusicRegion[0];
	public MusicRegion[] areas = new MusicRegion[0];
	/// <summary>
	/// A fade ends once the volume is within 0.05 of its target.
	/// </summary>
	float fadeTolerance = 0.05f;
	float fadeRate = 0.001f;
	float fadeMinimum = 0.1f;
	float updateRate = 0.5f; // How often script checks for changes in the scene index and applicable music change

	[ContextMenu("Set Music Area")]
	public void SetMusicRegion (int nextArea)
	{
		SetArea(nextArea);
	}
	
	[ContextMenu("Set Combat Status")]
	public void SetInCombat (bool inCombat)
	{
		SetCombat (inCombat);
	}
	
	public int areaIndex = -1;

	void Reset ()
	{
		if (scenes == null || areas == null || scenes.Length == 0 || areas.Length == 0) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// A manager created here runs Awake with empty arrays and returns early, so it plays nothing.
	/// </summary>
	public static MusicManager2 Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject ("$Music");
				instance = go.AddComponent<MusicManager2>();
			}
			return instance;
		}
	}
	
	
	public AudioClip PlayingClip {
		get {
			return musicPlayer.clip;
		}
	}

	public MusicRegion PlayingMusic {
		get {
			return playingMusic;
		}
	}

	public MusicRegion DesiredMusic {
		get {
			// An areaIndex of -1 means scene music; 2 would select areas[2].
			return areaIndex == -1 ? scenes [sceneIndex] : areas [areaIndex];
		}
	}

	void Awake ()
	{
		instance = this;
		trsfm = transform;
		InCombat = false;
		musicPlayer = GetComponent<AudioSource> ();
		// On this early return initialized stays false, so Update does nothing and the object is
		// not kept across level loads.
		if (scenes == null || sceneIndex < 0 || sceneIndex >= scenes.Length || scenes [sceneIndex] == null) { return; }
		playingMusic = scenes [sceneIndex];
		InvokeRepeating ("ReadSceneIndex", updateRate, updateRate);
		DontDestroyOnLoad (gameObject);
		Invoke ("PlayMusic", 0.1f);
		RecalculateCollision ();
	}
	
	void Update ()
	{
		if (!initialized || !FindListener()){ return; }
		FadeMusic ();
	}

	void FadeMusic ()
	{
		if (PlayingClip != DesiredMusic.Music && !isChanging) {
			StartCoroutine (ChangeMusic ());
		}
	}

	IEnumerator ChangeMusic ()
	{
		isChanging = true;
		// The fade-out stores the position under the old region before PlayMusic replaces
		// playingMusic.
		yield return StartCoroutine (Fade (false));
		PlayMusic ();
		yield return StartCoroutine (Fade (true));
		isChanging = false;
	}

	IEnumerator Fade (bool fadeIn)
	{
		if (fadeIn) {
			if (InCombat) {
				// PlayingMusic is already the new region here, so its saved position is restored.
				musicPlayer.timeSamples = PlayingMusic.combatSample;
			} else {
				musicPlayer.timeSamples = PlayingMusic.explorationSample;
			}
		}
		float targetVolume = fadeIn ? DesiredMusic.Volume * 0.01f : 0f;
		while(FloatDifference(musicPlayer.volume, targetVolume) > fadeTolerance){
			float fadeSpeed = InCombat ? fadeMinimum * 3f : fadeMinimum;
			// Each step moves 5% of the remaining gap: from 0 toward 0.8 the first step adds 0.04,
			// and steps shrink until within tolerance.
			musicPlayer.volume += Mathf.Clamp((targetVolume - musicPlayer.volume) * 0.05f, -fadeSpeed, fadeSpeed);
			yield return new WaitForSeconds(fadeRate);
		}
		if (!fadeIn) {
			// The fading track is saved by what it is: combat may already have started or ended.
			if (musicPlayer.clip == PlayingMusic.combatMusic) {
				PlayingMusic.combatSample = musicPlayer.timeSamples;
			} else {
				PlayingMusic.explorationSample = musicPlayer.timeSamples;
			}
		}
	}
	



	// MANAGE COMBAT
	public void SetCombat (bool inCombat)
	{
		InCombat = inCombat;
		// Every call in combat restarts the timer, so combat ends 3 seconds after the last
		// SetCombat(true).
		if (inCombat) {
			CancelInvoke ("StopCombat");
			Invoke ("StopCombat", 3f);
		}
	}
	
	void StopCombat ()
	{
		InCombat = false;
	}


	// MANAGE AREAS
	public void SetArea (int areaIndex)
	{
		// With three areas, 5 becomes 2 and -4 becomes -1.
		this.areaIndex = Mathf.Clamp (areaIndex, -1, areas.Length - 1);
	}
	
	void PlayMusic ()
	{
		// The first play enables fading in Update.
		initialized = true;
		playingMusic = DesiredMusic;
		musicPlayer.clip = DesiredMusic.Music;
		musicPlayer.Play ();
	}

	/// <summary>
	/// Compares magnitudes: 0.3 and -0.8 give 0.5.
	/// </summary>
	float FloatDifference (double value1, double value2){
		value1 = Mathf.Abs((float)value1);
		value2 = Mathf.Abs((float)value2);
		return (float)(value2 > value1 ? value2 - value1 : value1 - value2);
	}

	void ReadSceneIndex()
	{
		// A level without an entry in scenes keeps the music playing.
		if (Application.loadedLevel >= scenes.Length || scenes [Application.loadedLevel] == null) { return; }
		if (Application.loadedLevel != sceneIndex) {
			PlayMusic();
		}
		// DesiredMusic now points at the new level's entry, and Update fades to it if the clip
		// differs.
		sceneIndex = Application.loadedLevel;
	}

	bool FindListener ()
	{
		// Searches again only when the cached listener is missing or destroyed.
		if (!listener){
			listener = (AudioListener) GameObject.FindObjectOfType(typeof(AudioListener));
		}
		if (listener) {
			// Following the listener keeps the music source at the listening position.
			trsfm.position = listener.transform.position;
		}
		return (listener != null);
	}
	
	void RecalculateCollision ()
	{
		GameObject player = GameObject.FindWithTag ("Player");
		if (player) {
			// Needs the tagged Player to carry a CharacterController.
			player.GetComponent<CharacterController>().Move(Vector3.up * Time.deltaTime);
		}
	}
	
	public void Mute (bool mute = true)
	{
		// Acts through Instance, so it always mutes the shared manager.
		Instance.musicPlayer.mute = mute;
	}
	

}

public static class Extensions
{
    /// <summary>
    /// Linear scan; a null array gives false.
    /// </summary>
    public static bool Contains(this int[] target, int nr)
    {
        if (target == null)
            return false;
        foreach (int i in target)
        {
            if (i == nr)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Values from addHash overwrite existing keys; a null addHash changes nothing.
    /// </summary>
    public static void Merge(this System.Collections.IDictionary target, System.Collections.IDictionary addHash)
    {
        if (addHash == null)
        {
            return;
        }

        foreach (object key in addHash.Keys)
        {
            target[key] = addHash[key];
        }
    }
    /// <summary>
    /// Like Merge, but keys that are not strings are skipped.
    /// </summary>
    public static void MergeStringKeys(this System.Collections.IDictionary target, System.Collections.IDictionary addHash)
    {
        if (addHash == null)
        {
            return;
        }

        foreach (object key in addHash.Keys)
        {
            if (key is string)
            {
                target[key] = addHash[key];
            }
        }
    }

    /// <summary>Removes all keys that are not type string. Enables merging dictionaries for Photon events and ignores other key-types.</summary>
    public static System.Collections.Hashtable StripToStringKeys(this System.Collections.IDictionary original)
    {
        // A new table is built, so the original is left unchanged.
        System.Collections.Hashtable target = new System.Collections.Hashtable();

        foreach (System.Collections.DictionaryEntry pair in original)
        {
            if (pair.Key is string)
            {
                target[pair.Key] = pair.Value;
            }
        }

        return target;
    }
}

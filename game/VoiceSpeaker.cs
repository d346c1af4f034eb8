/*
 * Plays voice clips on this object's AudioSource by identifier, searching the shared
 * ContentManager list first and then this speaker's own list.
 */
using UnityEngine;

[System.Serializable]
public class VoiceSpeaker : MonoBehaviour
{
	private ContentManager manager;
	public AudioSource audiosource;
	public GameSpecific.VoiceData[] voices = new GameSpecific.VoiceData[0];

	public virtual void Awake()
	{
		manager = ContentManager.Get();
		audiosource = GetComponent(typeof(AudioSource)) as AudioSource;
	}

	public virtual void Speak(string _dialog)
	{
		// Every match plays on the same source, so the last match is the one heard, and a local
		// entry overrides a shared one.
		for (var i = 0; i < manager.voices.Length; i++)
			if (manager.voices[i].identifier == _dialog)
				PlayVoice(manager.voices[i]);
		
		for (var i = 0; i < voices.Length; i++)
			if (voices[i].identifier == _dialog)
				PlayVoice(voices[i]);
	}
	
	public virtual void ShutUp() {audiosource.Stop();}
	
	private void PlayVoice(GameSpecific.VoiceData voice)
	{
		audiosource.clip = voice.GetVoice();
		// Volume is stored on a 0–100 scale, so 80 becomes 0.8.
		audiosource.volume = voice.volume * 0.01f;
		audiosource.Play();
	}
}

/*
 * When this component starts, it fires each listed event with the current language appended; with
 * the language English, "Intro" is sent as "Intro-English".
 */
using System;
using UnityEngine;

[Serializable]
public class EventStarterLanguage : MonoBehaviour
{
	public string example;
	public string[] events;

	public EventStarterLanguage()
	{
		example  = "1%MyEvent-English";
		events = new string[0];
	}

	public virtual void Start()
	{
        EventManager manager = EventManager.Get();

        foreach (string e in events)
            manager.HandleEvent(e + "-" + OptionManager.Get().language.ToString());
	}

	public virtual void Main()
	{
	}
}

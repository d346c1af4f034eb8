/*
 * Declares the serialized data for scripted events. An event has an identity and an enable state,
 * plus a list of actions. Each action pairs an action type with a parameter kind and a set of
 * typed value arrays. These classes hold data and contain no logic.
 */
using System;
using UnityEngine;

[Serializable]
public static class EventSpecific
{
    [System.Serializable]
    public class EventData
    {
        public string identifier;
        public string development;
        public bool enabled;
        /// <summary>
        /// The constructor does not set this, so it starts at 0.
        /// </summary>
        public int executionRemaining;

        public EventData()
        {
            identifier = string.Empty;
            development = string.Empty;
            enabled = true;
        }
    }

    [System.Serializable]
    public class EventActionData
    {
        public int[] ints;
        public float[] floats;
        public string[] Strings;
        public bool[] booleans;
        public GameObject[] GameObjects;
        public Vector3[] Vector3s;
        public Vector4[] Vector4s;

        /// <summary>
        /// Each array gets one slot by default, except strings (seven empty), GameObjects (two
        /// null) and Vector3s (two zero). Any code that reads past these sizes needs larger arrays.
        /// </summary>
        public EventActionData()
        {
            ints = new int[] {0};
            floats = new float[] {0};
            Strings = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            booleans = new bool[] {false};
            GameObjects = new GameObject[2];
            Vector3s = new Vector3[] {Vector3.zero, Vector3.zero};
            Vector4s = new Vector4[] {Vector4.zero};
        }
    }

    [System.Serializable]
    public class EventAction
    {
        public EventActionType action;
        public EventFunctionParameter parameter;
        public EventActionData data;

        public EventAction()
        {
            action = EventActionType.Wait;
            parameter = EventFunctionParameter.none;
            data = new EventActionData();
        }
    }

    /// <summary>
    /// Unity stores enum fields by their numeric value, so inserting or reordering members here or
    /// in EventFunctionParameter changes what already saved actions mean.
    /// </summary>
    [System.Serializable]
    public enum EventActionType
    {
        Wait,
        Enable,
        Disable,
        Destroy,
        Instantiate,
        Animate,
        Function,
        Thread,
        SetMemory,
        ConditionThread,
        EnableComponent,
        DisableComponent,
        Dialog,
        Teleport,
        LookAt,
        LoadScene,
        SaveGame,
        ShowHint,
        ShowGUI,
    };

    [System.Serializable]
    public enum EventFunctionParameter
    {
        none,
        int_,
        float_,
        String_,
        boolean_,
        GameObject_,
        Quaternion_,
        Vector3_,
    };

	public static void Main()
	{
	}
}

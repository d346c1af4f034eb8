/*
 * Goes through all GameObjects in the scene looking for NPC components and logs how many it
 * handled. SetSpeed only counts them. SetRange, also offered as the SetRangeMax context-menu item,
 * writes rangeMax into statistics.rangeMaximum of every NPC whose statistics.model exactly equals
 * model.
 */
using UnityEngine;
using System;

[System.Serializable]
public class creaturespeed : MonoBehaviour {

	public string model = string.Empty;
	public int rangeMax;

	public virtual void  SetSpeed (){
		var looplength = 0;
		GameObject[] objs = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach (GameObject obj in objs){
			NPC npc = obj.GetComponent<NPC>();
			if (!npc) continue;
			looplength++;
		}
		Debug.Log(looplength + " creatures affected.");
	}
		
	[ContextMenu ("SetRangeMax")]
	public virtual void  SetRange (){
		var looplength = 0;
		// FindObjectsOfType does not return inactive objects, so NPCs on them are left unchanged.
		GameObject[] objs = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach (GameObject obj in objs){
			NPC npc = obj.GetComponent<NPC>();
			if (!npc || npc.statistics.model != model) continue;
			npc.statistics.rangeMaximum = rangeMax;
			looplength++;
		}
		Debug.Log(looplength + " creatures affected.");
	}

}

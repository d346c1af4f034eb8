using System;
using UnityEngine;

[Serializable]
public partial class Sombrero : MonoBehaviour
{
	public string identifier = string.Empty;
	public GameObject[] GroupLeft = new GameObject[0];
	public GameObject[] GroupRight = new GameObject[0];
	public int yieldCount = 1;
	
	/// <summary>
	/// Reacts when the player leaves, not enters, and picks a side from the exit position.
	/// </summary>
	public virtual void OnTriggerExit( Collider coll )
	{
		if ( coll.gameObject.tag != "Player" )
		{
			return;
		}
		// Both positions go into this object's local axes before their x values are compared; 1 is
		// passed when this object's x is greater, else 2.
		if ( transform.InverseTransformDirection(transform.position).x > transform.InverseTransformDirection(coll.gameObject.transform.position).x )
		{
			StartCoroutine_Auto(HandleSide(1));
		}
		else
		{
			StartCoroutine_Auto(HandleSide(2));
		}
	}
	
	/// <summary>
	/// As the village copies do: turns off both groups, then turns on the side's group (1 left,
	/// else right), waiting yieldCount seconds before each effect.
	/// </summary>
	public virtual System.Collections.IEnumerator HandleSide(int side)
	{
		GameObject[][] groups = new GameObject[][] { GroupLeft, GroupRight, (side == 1) ? GroupLeft : GroupRight };
		for (int i = 0; i < groups.Length; i = checked(i + 1))
		{
			foreach (GameObject effect in groups[i])
			{
				yield return new WaitForSeconds(yieldCount);
				effect.GetComponent<ParticleRenderer>().enabled = i == 2;
				effect.particleEmitter.emit = i == 2;
			}
		}
	}
	
	public virtual void Main()
	{
	}
}

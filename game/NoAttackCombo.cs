/*
 * Unity component whose constructor, Awake and Main are empty.
 */
using System;
using UnityEngine;
using WildUtilities;

[Serializable]
public class NoAttackCombo : MonoBehaviour
{
	public NoAttackCombo() : base()
	{
	}

	public virtual void Awake()
	{
	}

	public virtual void Main()
	{
	}
}

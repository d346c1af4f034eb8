/*
 * Keeps this object `height` units above the player's current target, parking it far away at 9999
 * on every axis when there is none, and swaps the projector material's texture for the locked or
 * regular one. Until a player script is found, each Update retries Initialize instead of doing
 * anything else.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

[Serializable]
public class PlayerTarget : MonoBehaviour
{
	private Player player;
	public float height = 3f;
	public GameObject locked;
	public Material projectorMaterial;
	public Texture2D textureRegular;
	public Texture2D textureLocked;
	
	public virtual void Initialize()
	{
		this.player = PlayerManager.GetScript();
	}
	
	public virtual void Update()
	{
		if ( !player )
		{
			Initialize();
		}
		else
		{
			if ( player.targetObject )
			{
				transform.position = player.targetObject.transform.position + Vector3.up * height;
			}
			else
			{
				transform.position = new Vector3(9999f, 9999f, 9999f);
			}
			if ( Player.lockedTarget )
			{
				projectorMaterial.mainTexture = textureLocked;
			}
			else
			{
				projectorMaterial.mainTexture = textureRegular;
			}
		}
	}
	
	public virtual void Main()
	{
	}
}

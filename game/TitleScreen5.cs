/*
 * When enabled, fades the text block in from zero alpha over 1.6 seconds after 1.5 seconds.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class TitleScreen5 : MonoBehaviour
{
	public GameObject titleTextBlock;	
	
	public virtual void OnEnable ()
	{	
		iTween.FadeFrom(titleTextBlock,iTween.Hash("alpha",0,"time",1.6f,"delay",1.5f));
	}
}

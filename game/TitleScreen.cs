/*
 * When enabled, fades two text blocks in from zero alpha over 1.6 seconds each, the second
 * starting two seconds after the first.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class TitleScreen : MonoBehaviour
{
	public GameObject titleTextBlock;	
	public GameObject titleTextBlock2;	
	
	public virtual void OnEnable ()
	{			
		iTween.FadeFrom(titleTextBlock,iTween.Hash("alpha",0,"time",1.6f,"delay",1.5f));
		iTween.FadeFrom(titleTextBlock2,iTween.Hash("alpha",0,"time",1.6f,"delay",3.5f));
	}
}

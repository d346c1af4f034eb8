/*
 * Main-menu button. Hovering highlights its purpose in GUIManager and plays a hover sound.
 * Releasing the mouse plays a click sound and waits for it to finish. It then opens the New,
 * Continue or Multiplayer page, shows credits, or quits. Update keeps the button's GUITexture
 * inset scaled to the screen width.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MenuButton : MonoBehaviour
{
	public AudioClip hoverSound;

	public AudioClip clickSound;

	public ButtonPurpose purpose = ButtonPurpose.New;

	private AudioSource audioSource;

	private GUITexture texture;

	/// <summary>
	/// Indexed by the option language index: entry 0 is English, entry 1 French.
	/// </summary>
	private static string[] tooManyProfilesMessages = new string[2] { "Maximum number of profiles already attributed.", "Nombre maximum de profile atteint." };

	private static string[] noProfileMessages = new string[2] { "No profile found.", "Aucun profile trouve." };

	public virtual void Awake()
	{
		audioSource = (AudioSource)GameObject.Find("AudioPlayer").GetComponent(typeof(AudioSource));
	}

	public virtual void OnMouseEnter()
	{
		// The highlight is the enum's integer value; OnMouseExit sets it back to 0.
		GUIManager.Get().menuHighlight = (int)purpose;
		audioSource.clip = hoverSound;
		audioSource.Play();
	}

	public virtual void OnMouseExit()
	{
		GUIManager.Get().menuHighlight = 0;
	}

	public virtual IEnumerator OnMouseUp()
	{
		audioSource.clip = clickSound;
		audioSource.Play();
		yield return new WaitForSeconds(audioSource.clip.length);
		// Page buttons act only when their page is not already showing.
		if (purpose == ButtonPurpose.New && GUIManager.Get().menuPage != "New")
		{
			GUIManager.Get().profiles = LevelManager.Get().RetrieveProfiles(false);
			// Four profiles is the limit: the message shows and the page stays unchanged.
			if (GUIManager.Get().profiles.Length >= 4)
			{
				GUIManager.Get().MessageRequest(tooManyProfilesMessages[LanguageIndex()]);
				yield break;
			}
			GUIManager.Get().menuPage = "New";
			GUIManager.Get()._menuNew = 101;
		}
		else if (purpose == ButtonPurpose.Continue && GUIManager.Get().menuPage != "Continue")
		{
			GUIManager.Get().profiles = LevelManager.Get().RetrieveProfiles(true);
			// With no profile the message shows, but the Continue page still opens.
			if (GUIManager.Get().profiles.Length < 1)
			{
				GUIManager.Get().MessageRequest(noProfileMessages[LanguageIndex()]);
			}
			GUIManager.Get().menuPage = "Continue";
			GUIManager.Get()._menuContinue = 101;
		}
		else if (purpose == ButtonPurpose.Options)
		{
			GUIManager.Get().ShowCredits(true);
		}
		else if (purpose == ButtonPurpose.Multiplayer && GUIManager.Get().menuPage != "Multiplayer")
		{
			GUIManager.Get().menuPage = "Multiplayer";
			GUIManager.Get()._menuMultiplayer = 101;
		}
		else if (purpose == ButtonPurpose.Quit)
		{
			Application.Quit();
		}
	}

	public virtual void Update()
	{
		if (texture == null)
		{
			texture = (GUITexture)GetComponent(typeof(GUITexture));
		}
		// Rect is a struct, so each field is changed on a copy and written back. At screen width
		// 1000 the inset becomes x -38, y -19, width 145, height 30.
		Rect pixelInset = texture.pixelInset;
		pixelInset.x = Screen.width * -0.038f;
		texture.pixelInset = pixelInset;
		pixelInset = texture.pixelInset;
		pixelInset.y = Screen.width * -0.019f;
		texture.pixelInset = pixelInset;
		pixelInset = texture.pixelInset;
		pixelInset.width = Screen.width * 0.145f;
		texture.pixelInset = pixelInset;
		pixelInset = texture.pixelInset;
		pixelInset.height = Screen.width * 0.03f;
		texture.pixelInset = pixelInset;
	}

	private int LanguageIndex()
	{
		return OptionManager.Get().GetLanguageIndex();
	}
}

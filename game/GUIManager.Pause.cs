/*
 * Draws the in-game pause menu with Unity's immediate-mode GUI. HandlePause chooses a background
 * and a page body from the page string, and DisplayHeader draws tab buttons that change the page
 * through SetHeaderPage, along with back-to-menu, map and close buttons. The back button sets
 * showUnload; ConfirmUnload then shows a confirmation box whose confirm button starts the LoadMenu
 * coroutine, and isLoadingMenu blocks a second run. ConfirmDelete uses showDelete and
 * profileDelete in the same way. DecreaseStatistic lowers one named statistic and gives the point
 * back to statPoints.
 */
#pragma warning disable 1591

using UnityEngine;
using System.Collections;
using GUI2 = WildUtilities.WildUtilities.GUI2;

/// <summary>
/// Player & Quest menu.
/// </summary>
public partial class GUIManager : MonoBehaviour
{
	#region Statistics methods.
		
	/// <summary>
	/// Names that match none of the five branches reach the final else and change nothing. Each
	/// statistic stops at 1: attack 1 returns early, while attack 2 becomes 1 and adds one to
	/// statPoints.
	/// </summary>
	void DecreaseStatistic(string statistic)
	{
		if(statistic == "Attack")
		{
			if(PlayerManager.Get().playerStatistics.attack < 2) return;
			PlayerManager.Get().playerStatistics.attack --;
		}
		else if(statistic == "Agility")
		{
			if(PlayerManager.Get().playerStatistics.agility < 2) return;
			PlayerManager.Get().playerStatistics.agility --;
		}
		else if(statistic == "Vitality")
		{
			if(PlayerManager.Get().playerStatistics.vitality < 2) return;
			PlayerManager.Get().playerStatistics.vitality --;
		}
		else if(statistic == "Magic")
		{
			if(PlayerManager.Get().playerStatistics.magic < 2) return;
			PlayerManager.Get().playerStatistics.magic --;
		}
		else if(statistic == "Regeneration")
		{
			if(PlayerManager.Get().playerStatistics.regeneration < 2) return;
			PlayerManager.Get().playerStatistics.regeneration --; 
		}
		else return;
		
		// Give one free to be allocated.
		PlayerManager.Get().statPoints ++;
		AudioSource source = (AudioSource)GameObject.Find("AudioPlayer").GetComponent(typeof(AudioSource));
		source.clip = ContentManager.Get().soundFailure;
		source.Play();
		// Recomputes the player's statistics after the lowered value and the refunded point are
		// set.
		PlayerManager.GetScript().DetermineStatistics();
	}
	#endregion
	#region Confirmation GUI.
	
	/// <summary>
	/// Confirm box for profile delete.
	/// </summary>
	virtual public void ConfirmDelete()
	{
		// Runs on every GUI pass but draws nothing until showDelete is set.
		if(!showDelete) return;
		
		GUI.DrawTexture(GUI2.Rect2(31,39,38,13), confirmationGUI);
		GUI.Label(GUI2.Rect2(35,44.5f,30,5), ContentManager.Get().GetOtherDialogText("system-Delete") + " " + profileDelete + " ?", "MenuTextSmall");
		// A click is ignored while profileDelete is empty. Clearing it after the delete means a
		// second click cannot delete again.
		if(GUI.Button(GUI2.Rect2(59, 42,3.75f,8), iconConfirm, "Clear") && profileDelete != string.Empty)
		{
			AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1);
			LevelManager.Get().DeleteProfile(profileDelete);
			showDelete = false;
			profileDelete = string.Empty;
		}
		if(GUI.Button(GUI2.Rect2(62, 42,3.75f,8), iconCancel, "Clear")) 
		{
			AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1);
			showDelete = false;
		}
	}
	#endregion
	
	/// <summary>
	/// Pause, toggle player/quest menu.
	/// </summary>
	void HandlePause()
	{
		// The menu is drawn only while a single-player game is paused.
		if(GameManager.multiplayer || !GameManager.paused) 
			return;
		
		// Display background.
		if(page == "Characters") GUI.DrawTexture(GUI2.Rect2(0,7,100,85), menuCharacters);
		else if(page == "Options") GUI.DrawTexture(GUI2.Rect2(0,7,100,85), menuOptions);
		else GUI.DrawTexture(GUI2.Rect2(0,7,100,85), menuQuests);
		
		// The header is drawn before the page body, so its buttons are handled first in the same
		// pass.
		DisplayHeader();
		if(page == "Characters") DisplayCharacters();
		else if(page == "Quests") DisplayQuests();
		else if(page == "Options") DisplayOptions();
		else DisplayHints();

	}
	
	virtual public void SetHeaderPage(string _page)
	{
		page = _page;
		AudioPlayer.Get().PlayAudio(rectMenuChange, 1);
	}
	
	/// <summary>
	/// Display pause header.
	/// </summary>
	void DisplayHeader()
	{
		// Header.
		if(page == "Characters")
		{
			GUI.DrawTexture(GUI2.Rect2(45.5f,9.75f,9,8), headerCharacters);
			if(GUI.Button(GUI2.Rect2(74, 12.5f,4,5), iconHints, "Clear")) SetHeaderPage("Hints");
			// The tab for the current page shows its "on" icon, and clicking it does nothing.
			if(GUI.Button(GUI2.Rect2(78, 12.5f,4,5), iconCharactersOn, "Clear")) {}
            if (GUI.Button(GUI2.Rect2(82, 12.5f, 4, 5), iconQuests, "Clear")) SetHeaderPage("Quests");
            if (GUI.Button(GUI2.Rect2(86, 12.5f, 4, 5), iconOptions, "Clear")) SetHeaderPage("Options");
        }	
		else if(page == "Quests")
		{
			GUI.DrawTexture(GUI2.Rect2(47.75f,10,5,8), headerQuests);
			if(GUI.Button(GUI2.Rect2(74, 12.5f,4,5), iconHints, "Clear")) SetHeaderPage("Hints");
			if(GUI.Button(GUI2.Rect2(78, 12.5f,4,5), iconCharacters, "Clear"))  SetHeaderPage("Characters");
			if(GUI.Button(GUI2.Rect2(82, 12.5f,4,5), iconQuestsOn, "Clear")) {}
            if (GUI.Button(GUI2.Rect2(86, 12.5f, 4, 5), iconOptions, "Clear")) SetHeaderPage("Options");
        }
		else if(page == "Options")
		{
            GUI.DrawTexture(GUI2.Rect2(47.75f, 10, 5, 8), headerOptions);
            if (GUI.Button(GUI2.Rect2(74, 12.5f, 4, 5), iconHints, "Clear")) SetHeaderPage("Hints");
            if (GUI.Button(GUI2.Rect2(78, 12.5f, 4, 5), iconCharacters, "Clear")) SetHeaderPage("Characters");
            if (GUI.Button(GUI2.Rect2(82, 12.5f, 4, 5), iconQuests, "Clear")) SetHeaderPage("Quests");
			if(GUI.Button(GUI2.Rect2(86,12.5f,4,5), iconOptionsOn,"Clear")) {}
		}
		else 
		{
			GUI.DrawTexture(GUI2.Rect2(47.75f, 10, 5, 8), headerHints);
			if(GUI.Button(GUI2.Rect2(74, 12.5f,4,5), iconHintsOn, "Clear")) {} 
			if(GUI.Button(GUI2.Rect2(78, 12.5f,4,5), iconCharacters, "Clear")) SetHeaderPage("Characters");
			if(GUI.Button(GUI2.Rect2(82, 12.5f,4,5), iconQuests, "Clear"))  SetHeaderPage("Quests");
            if (GUI.Button(GUI2.Rect2(86, 12.5f, 4, 5), iconOptions, "Clear")) SetHeaderPage("Options");
        }

        // This button only opens the confirmation box; the return to the menu happens in
        // ConfirmUnload.
        if (GUI.Button(GUI2.Rect2(66, 12.5f, 4, 5), iconBackMenu, "Clear"))
        {
            AudioPlayer.Get().PlayAudio(rectMenuChange, 1);
            showUnload = true;

			// Clear menu options.
			menuHighlight = 0;
			menuPage = string.Empty;
        }
		if(GUI.Button(GUI2.Rect2(70, 12.5f, 4, 5), mapIcon, "Clear")) 
		{
			// The map opens only when the current area map has a non-empty name. Pause is toggled
			// off before the map is toggled on.
			if(ContentManager.Get().GetAreaMap().areaName != string.Empty)
			{
				AudioPlayer.Get().PlayAudio(rectMenuChange,1);
				GameManager.Get().TogglePause();
				GameManager.Get().ToggleMap();
			}
		}
	
		// Closes the menu by toggling pause off, which makes HandlePause return early on later
		// passes.
		if(GUI.Button(GUI2.Rect2(90, 12.5f, 4, 5), iconClose, "Clear")) GameManager.Get().TogglePause();
	}
	
	void ConfirmUnload()
	{
		if(!showUnload) return;
		
		GUI.DrawTexture(GUI2.Rect2(31,39,38,13), confirmationGUI2);
		GUI.Label(GUI2.Rect2(35,44.5f,30,5), ContentManager.Get().GetOtherDialogText("system-backMenu"), "MenuTextBig");
		if(GUI.Button(GUI2.Rect2(59, 42,3.75f,8), iconConfirm, "Clear")) 
		{
			AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1);
			showUnload = false;
			// Started by name, this resolves to the parameterless LoadMenu, which passes true so
			// pause is toggled off.
			StartCoroutine("LoadMenu");
		}
		if(GUI.Button(GUI2.Rect2(62, 42,3.75f,8), iconCancel, "Clear")) 
		{
			AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1);
			showUnload = false;
		}
	}
	
	virtual public IEnumerator LoadMenu()
	{
		// Starts the working coroutine and returns an empty enumerator, so this wrapper finishes
		// at once.
		StartCoroutine(LoadMenu(true));
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	virtual public IEnumerator LoadMenu(bool togglePause)
	{	
		// A call made while a load is already running returns without doing anything.
		if(isLoadingMenu) yield break;
		isLoadingMenu = true;
		
		// Close menu.
		if(togglePause) GameManager.Get().TogglePause();
		
		// The loading scene is loaded first. Only after it finishes is the old music object
		// removed and the $GameSystem prefab created.
		AsyncOperation async = Application.LoadLevelAsync("25_Loading");
        yield return async;
		
		// Destroy previous menu music.
		GameObject go = GameObject.Find("$Music");
		if(go != null) Destroy(go);
		
		// Load $GameSystem prefab.
		GameObject master = Instantiate(Resources.Load("$GameSystem"), 
                                        Vector3.zero, Quaternion.identity) as GameObject;
		// Removes the "(Clone)" suffix that Unity adds when it instantiates an object, so the
		// object keeps the prefab's name.
		master.name = master.name.Replace("(Clone)","");
		
		// Finally, load menu.
		async = Application.LoadLevelAsync("2_Menu");
		yield return async;
		
		// The flag is reset before the root object, this component included, is destroyed.
		isLoadingMenu = false;
		// Finally, destroy current HUD.
		Destroy(transform.root.gameObject);
	}
}

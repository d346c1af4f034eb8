/*
 * Draws the options screen with Unity's immediate-mode GUI each time it is called, reading and
 * writing the shared options object directly, so every click or slider move takes effect at once.
 * Language and level of detail switch between a clickable caption and an arrow editor through the
 * editLanguage and editQuality flags, which keep their value between calls. It then flips the
 * stored "CarreRouge" memory value through a textured button, draws the shared controls, and saves
 * the language to PlayerPrefs.
 */
using UnityEngine;

public partial class GUIManager : MonoBehaviour
{
	void DisplayOptions()
	{
		
		GUI.skin = guiSkinMenu;
		GUI.BeginGroup( WildUtilities.WildUtilities.GUI2.Rect2(15,24,80,100) );
			GUILayout.BeginVertical( GUILayout.Width(Screen.width*0.35f) );
				GUILayout.BeginHorizontal();
					GUILayout.Label( content.GetOtherDialogText("splash-GameOptions") );
					GUILayout.FlexibleSpace();
					if( GUILayout.Button("Default") ) RestoreDefaultOptions();
				GUILayout.EndHorizontal();
				if( !editLanguage )
				{
					// A button drawn in the "Label" style acts as a clickable caption; clicking it
					// sets the flag, so the arrow editor appears from the next call on.
					if( GUILayout.Button( content.GetOtherDialogText("splash-language") + " : " + options.language, "Label" ) ) editLanguage = true;
				}
				else
				{
					GUILayout.BeginHorizontal();
						// The clamp to 0..1 lets only the first two language values be reached; at
						// 0, pressing "<" gives -1, which clamps back to 0.
						if( GUILayout.Button("<") ) options.language = (GameSpecific.GameLanguage)Mathf.Clamp((int)(options.language)-1,0,1);
						if( GUILayout.Button( content.GetOtherDialogText("splash-language") + " : " + options.language, "Label" ) ) editLanguage = false;
						if( GUILayout.Button(">") ) options.language = (GameSpecific.GameLanguage)Mathf.Clamp((int)(options.language)+1,0,1);
					GUILayout.EndHorizontal();
				}
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
				GUILayout.Label( content.GetOtherDialogText("splash-AudioOptions") );
				options.mute = GUILayout.Toggle(options.mute, content.GetOtherDialogText("splash-mute") );
				options.volume = GUILayout.HorizontalSlider(options.volume, 0, 100, GUILayout.Width(Screen.width*0.25f) );
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
				GUILayout.Label( content.GetOtherDialogText("splash-VideoOptions") );
				if( !editQuality )
				{
					if( GUILayout.Button( content.GetOtherDialogText("splash-levelOfDetail") + " : " + options.levelOfDetail, "Label" ) ) editQuality = true;
				}
				else
				{
					GUILayout.BeginHorizontal();
						// The clamp keeps the level within 0..5; at 5, pressing "+" gives 6, which
						// clamps back to 5.
						if( GUILayout.Button("-") ) options.levelOfDetail = (QualityLevel)Mathf.Clamp((int)(options.levelOfDetail)-1,0,5);
						if( GUILayout.Button( content.GetOtherDialogText("splash-levelOfDetail") + " : " + options.levelOfDetail, "Label" ) ) editQuality = false;
						if( GUILayout.Button("+") ) options.levelOfDetail = (QualityLevel)Mathf.Clamp((int)(options.levelOfDetail)+1,0,5);
					GUILayout.EndHorizontal();
				}
				options.colorCorrection = GUILayout.Toggle(options.colorCorrection, content.GetOtherDialogText("splash-colorCorrection") );
				options.bloomAndFlares = GUILayout.Toggle(options.bloomAndFlares, content.GetOtherDialogText("splash-bloomAndFlares") );
				options.depthOfField = GUILayout.Toggle(options.depthOfField, content.GetOtherDialogText("splash-depthOfField") );
				options.contrastEnhance = GUILayout.Toggle(options.contrastEnhance, content.GetOtherDialogText("splash-contrastEnhance") );
				options.antialias = GUILayout.Toggle(options.antialias, content.GetOtherDialogText("splash-antialiasing") );
			GUILayout.EndVertical();
		GUI.EndGroup();
		
		//Display the Dysan square
		GUI.Label( WildUtilities.WildUtilities.GUI2.Rect2(17,71,30,30), ContentManager.Get().GetOtherDialogText("redsquare-menu") );
		// A stored 1 shows dysanTex, and a click resets it to 0; any other value shows the
		// alternate texture, and a click shows the message and stores 1.
		if( ContentManager.Get().GetMemory("CarreRouge")==1 )
		{
			if( GUI.Button( WildUtilities.WildUtilities.GUI2.Rect2(11,70, 6, 10.5f), dysanTex, "Clear" ) ) ContentManager.Get().SetMemory("CarreRouge",0);
		}
		else if( GUI.Button( WildUtilities.WildUtilities.GUI2.Rect2(11,70, 6, 10.5f), dysanTexCarreRouge, "Clear" ) )	
		{
			MessageRequest( ContentManager.Get().GetOtherDialogText("redsquare-message") );
			ContentManager.Get().SetMemory("CarreRouge",1);
		}
		DrawControls();
	
		// Runs on every call, not only when the language changes.
		PlayerPrefs.SetString("MELVINEX-Language", options.language.ToString());
	}
}

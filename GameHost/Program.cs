// The game's start: does the part of the engine's player, the boot scene (0_Black) and the prefabs.
// It creates the persistent system object with the managers, registers it as the Resources prefab
// "$GameSystem", registers for each scene only the project's script objects that the code looks
// for there, then runs the engine loop on typed commands. Art stays blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class GameHost
{
	public static void Main(string[] args)
	{
		Setup();
		EngineHost.LoadLevel("0_Black");
		EngineHost.RunConsole(Console.In, Console.Out);
	}

	// The gameplay levels and the player's prefabs, the dream room, the multiplayer scenes, the spell and
	// creature prefabs of combat (which arm the player's prefabs and forms, so they come after the levels and
	// the content), and the content data of the in-game screens (the forms among them), each in its own file.
	static partial void RegisterLevels(GameObject system);
	static partial void RegisterDream();
	static partial void RegisterMultiplayer();
	static partial void RegisterCombat();
	static partial void RegisterContent(GameObject system);

	// Registers the prefabs and the scenes; the caller loads the first scene.
	public static void Setup()
	{
		EngineHost.Reset();
		GameObject system = CreateSystem();

		EngineHost.RegisterScene("0_Black", delegate
		{
			GameObject master = (GameObject)UnityEngine.Object.Instantiate(system);
			master.name = "$GameSystem";
			CreateCamera();
			Black black = (Black)Create("Black", typeof(Black));
			black.gameMaster = master;
		});
		EngineHost.RegisterScene("1_Splash", delegate
		{
			CreateCamera();
			GameObject splash = new GameObject("Splash");
			splash.AddComponent(typeof(MeshRenderer));
			LoadingMovie movie = (LoadingMovie)splash.AddComponent(typeof(LoadingMovie));
			movie.showEvaluation = true;
			movie.playVideo = true;
			LoadingMovieMELVINEX next = (LoadingMovieMELVINEX)splash.AddComponent(typeof(LoadingMovieMELVINEX));
			next.scene = 2;
			Fill(movie);
			Fill(next);
		});
		EngineHost.RegisterScene("2_Menu", delegate
		{
			CreateCamera();
			foreach (ButtonPurpose purpose in new ButtonPurpose[] { ButtonPurpose.New, ButtonPurpose.Continue, ButtonPurpose.Multiplayer, ButtonPurpose.Options, ButtonPurpose.Quit })
			{
				GameObject button = new GameObject("Menu" + purpose);
				button.AddComponent(typeof(GUITexture));
				MenuButton menuButton = (MenuButton)button.AddComponent(typeof(MenuButton));
				menuButton.purpose = purpose;
				Fill(menuButton);
			}
		});
		EngineHost.RegisterScene("25_Loading", delegate
		{
			CreateCamera();
			LoadingImages images = (LoadingImages)Create("LoadingImages", typeof(LoadingImages));
			images.images = new Texture2D[] { Placeholder("Loading1"), Placeholder("Loading2") };
			images.delay = 1f;
		});
		RegisterLevels(system);
		RegisterContent(system);
		RegisterCombat();
		RegisterDream();
		RegisterMultiplayer();

		// The build's scene list, each name at its index, for the loads by scene name.
		List<string> names = new List<string>();
		foreach (string scene in EngineHost.Scenes)
		{
			int index = int.Parse(new string(scene.TakeWhile(char.IsDigit).ToArray()));
			while (names.Count <= index)
				names.Add(string.Empty);
			names[index] = scene;
		}
		((LevelManager)system.GetComponent(typeof(LevelManager))).sceneList = names.ToArray();
	}

	// The persistent system object, as the prefab "$GameSystem".
	private static GameObject CreateSystem()
	{
		GameObject system = EngineHost.NewPrefab("$GameSystem");
		foreach (Type type in new Type[] { typeof(ContentManager), typeof(OptionManager), typeof(GUIManager), typeof(LevelManager), typeof(PlayerManager), typeof(QuestManager), typeof(EventManager), typeof(EventFunctions), typeof(CameraFX), typeof(GameManager) })
			Fill(system.AddComponent(type));

		// The music manager and its relay on the child that MusicManagerRelay and the events' "%MusicM" find by name.
		GameObject music = new GameObject("MusicManager");
		music.transform.parent = system.transform;
		Fill(music.AddComponent(typeof(MusicManager)));
		music.AddComponent(typeof(MusicManagerRelay));

		GameObject audio = new GameObject("AudioPlayer");
		audio.transform.parent = system.transform;
		audio.AddComponent(typeof(AudioSource));
		audio.AddComponent(typeof(AudioPlayer));

		// The texts: one a line, its id, and after a space what the text holds beyond its id (the "%" the code fills).
		ContentManager content = (ContentManager)system.GetComponent(typeof(ContentManager));
		string[] ids = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "texts.txt"));
		content.dialogsOther = new GameSpecific.DialogText[ids.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			content.dialogsOther[i] = new GameSpecific.DialogText();
			content.dialogsOther[i].identifier = ids[i].Split(' ')[0];
			content.dialogsOther[i].textEnglish = ids[i];
			content.dialogsOther[i].textFrench = ids[i];
		}
		return system;
	}

	public static GameObject CreateCamera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent(typeof(Camera));
		camera.AddComponent(typeof(AudioListener));
		return camera;
	}

	internal static Component Create(string name, Type type)
	{
		return Fill(new GameObject(name).AddComponent(type));
	}

	// Missing art and sound: every empty texture, clip and material field gets a blank placeholder.
	internal static Component Fill(Component component)
	{
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.GetValue(component) != null)
				continue;
			if (field.FieldType == typeof(Texture2D) || field.FieldType == typeof(Texture))
				field.SetValue(component, Placeholder(field.Name));
			else if (field.FieldType == typeof(AudioClip))
				field.SetValue(component, new AudioClip(field.Name, 0.5f));
			else if (field.FieldType == typeof(MovieTexture))
				field.SetValue(component, new MovieTexture());
			else if (field.FieldType == typeof(AudioSource))
				field.SetValue(component, component.gameObject.AddComponent(typeof(AudioSource)));
			else if (field.FieldType == typeof(Material))
				field.SetValue(component, new Material(Shader.Find("Diffuse")));
		}
		return component;
	}

	internal static Texture2D Placeholder(string name)
	{
		Texture2D texture = new Texture2D(2, 2);
		texture.name = name;
		return texture;
	}
}

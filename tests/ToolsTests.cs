/*
 * Runs editor tools and the game's context-menu commands outside the editor, and renders the image
 * effects. Menu finds the method whose ContextMenu attribute carries the item's name and invokes
 * it by reflection; Add makes a bare object holding one component. Each test starts from
 * EngineHost.Reset or Play.Boot, sets fields, runs menu items or frames, and checks files, fields,
 * drawn labels or logged text. xUnit makes a new instance per test, so each gets its own temporary
 * folder from the constructor, deleted with its contents in Dispose.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The editor's context-menu jobs of 005 and the game, invoked as the editor does, and the image effects.
public class ToolsTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "tools-" + Guid.NewGuid().ToString("N"));

	public ToolsTests() { Directory.CreateDirectory(dir); }
	public void Dispose() { Directory.Delete(dir, true); }

	// The editor runs the method that carries the context-menu attribute with that item's name.
	static void Menu(Component component, string item)
	{
		// Non-public methods are searched too, since a menu method may be private; the first match
		// is invoked without arguments and the search ends.
		foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			foreach (ContextMenu menu in method.GetCustomAttributes(typeof(ContextMenu), true))
				if (menu.menuItem == item) { method.Invoke(component, null); return; }
		// Reached only when no method carries that item, so a misspelt item fails the test instead
		// of doing nothing.
		throw new ArgumentException("no context-menu item " + item);
	}

	static T Add<T>() where T : Component { return (T)new GameObject(typeof(T).Name).AddComponent(typeof(T)); }

	[Fact]
	public void ImageSerializerTurnsAPngIntoBase64AndBack()
	{
		EngineHost.Reset();
		Texture2D image = new Texture2D(3, 2);
		// A red pixel at (2, 1) on a 3×2 image lets the round trip be checked by size and by that
		// pixel.
		image.SetPixel(2, 1, Color.red);
		image.Apply();
		ImageSerializer serializer = Add<ImageSerializer>();
		serializer.inputPath = Path.Combine(dir, "in.png");
		serializer.outputPath = Path.Combine(dir, "out.png");
		File.WriteAllBytes(serializer.inputPath, image.EncodeToPNG());

		Menu(serializer, "Serialize Path");
		// Serialize Path must write back exactly the PNG bytes it read and load them as
		// outputImage.
		Assert.Equal(File.ReadAllBytes(serializer.inputPath), File.ReadAllBytes(serializer.outputPath));
		Assert.Equal(3, serializer.outputImage.width);
		Assert.Equal(Color.red, serializer.outputImage.GetPixel(2, 1));

		// Deleting the output first shows that Serialize Image writes a new file from inputImage.
		File.Delete(serializer.outputPath);
		serializer.inputImage = image;
		Menu(serializer, "Serialize Image");
		Assert.True(File.Exists(serializer.outputPath));
		Assert.Equal(Color.red, serializer.outputImage.GetPixel(2, 1));
	}

	[Fact]
	public void ZipperPacksTheFoldersAndUnpacksTheArchive()
	{
		EngineHost.Reset();
		Directory.CreateDirectory(Path.Combine(dir, "a"));
		Directory.CreateDirectory(Path.Combine(dir, "b"));
		File.WriteAllText(Path.Combine(dir, "a/one.txt"), "1");
		File.WriteAllText(Path.Combine(dir, "b/two.txt"), "2");
		Zipper zipper = Add<Zipper>();
		zipper.inputPaths = new[] { Path.Combine(dir, "a"), Path.Combine(dir, "b") };
		zipper.outputPath = Path.Combine(dir, "package.melvinex");
		Menu(zipper, "Zip");
		Assert.True(File.Exists(zipper.outputPath));

		// Unzip is expected to put the files straight on the desktop. Any old two.txt is deleted
		// first so the read comes from this run, and both files are removed afterwards.
		string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
		string extracted = Path.Combine(desktop, "two.txt");
		if (File.Exists(extracted)) File.Delete(extracted);
		Menu(zipper, "Unzip");
		Assert.Equal("2", File.ReadAllText(extracted));
		File.Delete(extracted);
		File.Delete(Path.Combine(desktop, "one.txt"));
	}

	[Fact]
	public void TextWriterExportsEachTextAnewEachTime()
	{
		Play.Boot();
		// The $Traductions folder under the data path must exist before Save All writes into it.
		string traductions = Application.dataPath + "/$Traductions/";
		Directory.CreateDirectory(traductions);
		TextWriter writer = Add<TextWriter>();
		Menu(writer, "Save All");
		foreach (string file in new[] { writer.fileItem, writer.fileDialog, writer.fileAchievement, writer.fileQuest, writer.fileTransformation, writer.fileSkillNode })
			Assert.NotEqual(string.Empty, File.ReadAllText(traductions + file));
		string first = File.ReadAllText(traductions + "DialogOther.txt");
		Assert.Contains("splash-Play\nsplash-Play\nsplash-Play\n", first);
		// A second export of the other dialogs must equal the first, so each run rewrites the file
		// rather than appending to it.
		Menu(writer, "Save Other Dialogs");
		Assert.Equal(first, File.ReadAllText(traductions + "DialogOther.txt"));
	}

	[Fact]
	public void StatBankCopiesSwitchesDeletesAndPastesStatistics()
	{
		Play.Boot();
		PlayerManager manager = PlayerManager.Get();
		// Holding the first and third transformations lets later asserts check object identity
		// after the bank reorders them.
		GameSpecific.TransformationInfo first = manager.transformations[0], third = manager.transformations[2];
		StatBank bank = Add<StatBank>();
		bank.manager = manager;
		Menu(bank, "Copy From Manager");
		bank.index1 = 0;
		bank.index2 = 2;
		Menu(bank, "Switch Index");
		// With four entries A B C D, switching 0 and 2 gives C B A D, and deleting index 0 leaves
		// B A D, which is why the old first ends at index 1 after Paste.
		Assert.Same(third, bank.statistics[0]);
		Menu(bank, "Delete Index");
		Assert.Equal(3, bank.statistics.Length);
		Menu(bank, "Paste");
		// Paste hands the manager the bank's own array, not a copy.
		Assert.Same(bank.statistics, manager.transformations);
		Assert.Same(first, manager.transformations[1]);
	}

	[Fact]
	public void GameVersionStampsTheEditorAndDrawsItsLabels()
	{
		EngineHost.Reset();
		GameVersion version = Add<GameVersion>();
		version.version = "1.2";
		EngineHost.Frame();
		// Outside edit mode the machine name stays empty; once EditMode is set, one frame stamps
		// it and draws both labels.
		Assert.Equal(string.Empty, version.machine);
		EngineHost.EditMode = true;
		EngineHost.Frame();
		Assert.Equal(Environment.MachineName, version.machine);
		Assert.Contains("Label 'machine: " + Environment.MachineName + "'", Play.Drawn);
		Assert.Contains("Label 'version: 1.2'", Play.Drawn);
	}

	[Fact]
	public void TheImageEffectsProcessTheCameraWhenEnabled()
	{
		EngineHost.Reset();
		GameObject camera = GameHost.CreateCamera();
		// Each effect is added alone, given one frame to render and disabled before the next, so
		// lastMaterial belongs to that effect.
		foreach (Type type in new[] { typeof(PP_Bleach), typeof(PP_Desaturate), typeof(PP_Dream_Color), typeof(PP_Dream_Grey), typeof(PP_EdgeDetect), typeof(PP_Emboss), typeof(PP_LensCircle), typeof(PP_Negative), typeof(PP_NightVision) })
		{
			Behaviour effect = (Behaviour)camera.AddComponent(type);
			EngineHost.Frame();
			Shader shader = ((PostProcessBase)effect).shader;
			Assert.StartsWith("Hidden/", shader.name);
			Assert.Same(shader, Graphics.lastMaterial.shader);
			effect.enabled = false;
		}
		// With every effect disabled, a frame must render no material, shown by lastMaterial
		// staying null.
		Graphics.lastMaterial = null;
		EngineHost.Frame();
		Assert.Null(Graphics.lastMaterial);
		Assert.Equal(0, EngineHost.ExceptionCount);
	}

	[Fact]
	public void GraphicsOptionsSwitchTheStandardEffectsOnTheCamera()
	{
		Play.Boot();
		GameObject camera = GameHost.CreateCamera();
		Behaviour bloom = (Behaviour)camera.AddComponent(typeof(BloomAndFlares));
		OptionManager.Get().bloomAndFlares = false;
		GameManager.Get().UpdateOptions();
		EngineHost.Frames(3);
		Assert.False(bloom.enabled);
	}

	[Fact]
	public void PhotonLaggerSetsThePeersSimulationAndReadsItsLosses()
	{
		EngineHost.Reset();
		PhotonNetwork.Reset();
		PhotonLagger lagger = Add<PhotonLagger>();
		lagger.outgoingLag = 120;
		// With 100% incoming loss, every received package is dropped, so after connecting the
		// lagger's lost count must be above 0 and match the peer's own count.
		lagger.incomingLossPercentage = 100;
		EngineHost.Frame();
		Assert.True(PhotonNetwork.networkingPeer.IsSimulationEnabled);
		Assert.Equal(120, PhotonNetwork.networkingPeer.NetworkSimulationSettings.OutgoingLag);
		PhotonNetwork.ConnectUsingSettings();
		EngineHost.Frames(3);
		Assert.True(lagger.incomingPackagesLost > 0);
		Assert.Equal(PhotonNetwork.networkingPeer.NetworkSimulationSettings.LostPackagesIn, lagger.incomingPackagesLost);
	}

	[Fact]
	public void NameReaderDatabaseLocationCameraFinderAndRegexerReport()
	{
		Play.Boot();
		StringWriter log = new StringWriter();
		System.IO.TextWriter error = Console.Error;
		// These tools report to standard error, which is captured here and restored in finally
		// even if a menu item throws.
		Console.SetError(log);
		try
		{
			Menu(Add<NameReader>(), "Get Computer Name");
			Menu(Add<DatabaseLocation>(), "Find Database");
			CameraFinder finder = Add<CameraFinder>();
			finder.root = GameHost.CreateCamera();
			// Deactivating the root means Find Cameras must find an inactive camera; one is
			// expected.
			finder.root.SetActive(false);
			Menu(finder, "Find Cameras");
		}
		finally { Console.SetError(error); }
		Assert.Contains("Computer Name :" + Environment.MachineName, log.ToString());
		Assert.Contains("database path: " + Application.persistentDataPath + "/profiles.melvinex", log.ToString());
		Assert.Contains("found: 1", log.ToString());
		// CleanString is private, so it is called by reflection; with the pattern [0-9a-zA-Z]* the
		// hyphen is dropped from a-b1.
		Assert.Equal("ab1", typeof(Regexer).GetMethod("CleanString", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Add<Regexer>(), new object[] { "a-b1", "[0-9a-zA-Z]*" }));
	}

	[Fact]
	public void TheGamesContextMenuItems()
	{
		Play.Boot();
		ItemLoot loot = Add<ItemLoot>();
		Menu(loot, "GenerateID");
		// The generated ID is 30 characters longer than the instance ID's digits: an instance ID
		// of -1234 gives 4 + 30 = 34.
		Assert.Equal(Mathf.Abs(loot.GetInstanceID()).ToString().Length + 30, loot.uniqueID.Length);

		GameEvent launched = Add<GameEvent>();
		launched.data.identifier = "door-open";
		launched.data.executionRemaining = 2;
		Menu(launched, "Launch");
		// Launch runs the event once, taking one from its remaining count.
		Assert.Equal(1, launched.data.executionRemaining);

		DysanTransformer illness = Add<DysanTransformer>();
		Menu(illness, "make ill");
		Assert.Equal("Dysan_ill", PlayerManager.Get().transformations[0].assetIdentifier);
		Assert.Equal(1, ContentManager.Get().GetMemory("isIll"));
		Menu(illness, "make healthy");
		Assert.Equal("Dysan", PlayerManager.Get().transformations[0].assetIdentifier);
		Assert.Equal(0, ContentManager.Get().GetMemory("isIll"));

		// Close is only required not to throw.
		Menu(LevelManager.Get(), "Close");
		Assert.Equal(0, EngineHost.ExceptionCount);

		GameObject wolf = new GameObject("wolf");
		wolf.AddComponent(typeof(Animation));
		NPC npc = (NPC)wolf.AddComponent(typeof(NPC));
		npc.statistics.model = "Wolf";
		creaturespeed speed = Add<creaturespeed>();
		speed.model = "Wolf";
		speed.rangeMax = 42;
		// SetRangeMax must give the NPC whose model matches, the wolf here, a maximum range of 42.
		Menu(speed, "SetRangeMax");
		Assert.Equal(42, npc.statistics.rangeMaximum);
	}
}

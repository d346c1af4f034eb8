/*
 * Runs the console program as a child mono process for each call, writes the typed lines to its
 * input and returns all it printed. HOME and XDG_CONFIG_HOME point at a fresh temporary folder, so
 * each test finds only its own config and data files. Tools the console launches finish later, so
 * those tests poll the file system with Until. The log test uses a fixed folder at the file-system
 * root, and moves any log already there aside and back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Mono.Data.Sqlite;
using Xunit;

// Drives the debug console as a user does: typed lines on its standard input, its standard output read back.
public class ConsoleTests : IDisposable
{
	const string Game = "/Bright Orchard Publishing/Dungeon Gate/";
	/// <summary>
	/// xUnit makes a new instance for each test, so every test gets its own folder, made by the
	/// constructor and deleted by Dispose.
	/// </summary>
	readonly string home = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N"));

	public ConsoleTests() { Directory.CreateDirectory(home); }
	public void Dispose() { Directory.Delete(home, true); }

	string Run(params string[] lines)
	{
		var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DungeonUtils.exe") + "\"");
		info.UseShellExecute = false;
		info.RedirectStandardInput = info.RedirectStandardOutput = true;
		info.EnvironmentVariables["HOME"] = home;
		info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
		// MONO_IOMAP=all makes Mono ignore letter case and separator differences in file paths.
		info.EnvironmentVariables["MONO_IOMAP"] = "all";
		using (var process = Process.Start(info))
		{
			// The appended exit line ends the session after the given lines, and closing the input
			// marks the end of input.
			process.StandardInput.Write(string.Join("\n", lines) + "\nexit\n");
			process.StandardInput.Close();
			// Reading starts before the wait so that the child is never blocked on a full output
			// pipe; after 60 s the process is killed, and the exit-code check then fails.
			var output = process.StandardOutput.ReadToEndAsync();
			if (!process.WaitForExit(60000)) process.Kill();
			Assert.Equal(0, process.ExitCode);
			return output.Result;
		}
	}

	// The console never waits for a launched tool, so its result is polled for.
	static void Until(Func<bool> done)
	{
		// Polls up to 300 times at 100 ms, about 30 s, then checks once more so that a timeout
		// fails the test.
		for (int i = 0; i < 300 && !done(); i++) Thread.Sleep(100);
		Assert.True(done());
	}

	[Fact]
	public void HelpClearAndExit()
	{
		string output = Run("help", "clear");
		Assert.Contains("cmd: data query\ncmd: utility\ncmd: util-compiler", output);
		Assert.EndsWith("exiting...\n", output);
	}

	[Fact]
	public void UnknownCommandWarns()
	{
		Assert.Contains("[warning] 'Data Size' command unrecognized.", Run("Data Size"));
	}

	[Fact]
	public void DataSizeQueryAndDelete()
	{
		string dir = Path.Combine(home, ".config/Harbor Pixel Works Ltd/DungeonGate");
		Directory.CreateDirectory(dir);
		string file = Path.Combine(dir, "profiles.melvinex");
		using (var db = new SqliteConnection("URI=file:" + file))
		{
			db.Open();
			var cmd = db.CreateCommand();
			cmd.CommandText = "CREATE TABLE p (name TEXT, level INT); INSERT INTO p VALUES ('ann', 3), ('bob', 7);";
			cmd.ExecuteNonQuery();
		}
		long length = new FileInfo(file).Length;

		// Each data query line is followed by the SQL text and then yes or no; the later SELECT
		// returning 9 shows that the UPDATE answered no still took effect.
		string output = Run("data size", "data query", "SELECT name, level FROM p", "yes",
			"data query", "UPDATE p SET level = 9 WHERE name = 'bob'", "no",
			"data query", "SELECT level FROM p WHERE name = 'bob'", "yes",
			"data query", "SELECT * FROM missing", "yes");
		// The size is whole kilobytes by integer division, so for example a 3000-byte file shows
		// 2kb.
		Assert.Contains("database file is: " + length / 1024 + "kb.", output);
		Assert.Contains("querying database...\n\nann\n3\nbob\n7\n", output);
		Assert.Contains("querying database...\n\n9\n", output);
		Assert.Contains("[warning] SQLite error", output);
		Assert.Contains("no such table: missing\n[error] unable to read database file...", output);

		Assert.Contains("database deleted.", Run("data delete"));
		Assert.False(File.Exists(file));
		output = Run("data size", "data query", "SELECT 1", "yes", "data delete");
		// Once the file is gone, size, query and delete each report it missing: splitting on the
		// message gives four pieces, so it appears three times.
		Assert.Equal(3, output.Split(new[] { "[error] unable to locate database file..." }, StringSplitOptions.None).Length - 1);
	}

	[Fact]
	public void LogOpenAndDelete()
	{
		string log = Game + "output_log.txt", kept = log + ".kept";
		Directory.CreateDirectory(Game);
		// Any log already at that path is moved aside here and restored in finally, because the
		// path is shared with other runs.
		if (File.Exists(log)) File.Move(log, kept);
		try
		{
			File.WriteAllText(log, "line one\nline two\n");
			Assert.Contains("line one\nline two\n\nfinished reading log.", Run("log open"));
			Assert.Contains("log deleted.", Run("log delete"));
			Assert.False(File.Exists(log));
			Assert.Contains("[error] unable to locate log file...", Run("log open"));
		}
		finally
		{
			File.Delete(log);
			if (File.Exists(kept)) File.Move(kept, log);
		}
	}

	[Fact]
	public void UtilityLaunchesProgram()
	{
		string made = Path.Combine(home, "made");
		// The lines give the program, all its arguments as one line, and yes to confirm; the shell
		// then writes the marker file.
		Run("utility", "/bin/sh", "-c \"echo launched > " + made + "\"", "yes");
		Until(() => File.Exists(made) && File.ReadAllText(made) == "launched\n");
	}

	[Fact]
	public void DifferThenPatcherRebuildsFile()
	{
		string old = Path.Combine(home, "old.bin"), updated = Path.Combine(home, "new.bin");
		string patch = Path.Combine(home, "p.patch"), rebuilt = Path.Combine(home, "rebuilt.bin");
		var bytes = new byte[30000];
		new Random(1).NextBytes(bytes);
		File.WriteAllBytes(old, bytes);
		// One flipped bit at offset 100 and three appended bytes give the differ both a changed
		// byte and a changed length to encode.
		bytes[100] ^= 1;
		File.WriteAllBytes(updated, bytes.Concat(new byte[] { 1, 2, 3 }).ToArray());

		Run("util-differ", old, updated, patch);
		Until(() => File.Exists(patch) && new FileInfo(patch).Length > 0);
		Run("util-patcher", old, rebuilt, patch);
		// The rebuilt file must match the new file byte for byte.
		Until(() => File.Exists(rebuilt) && File.ReadAllBytes(rebuilt).SequenceEqual(File.ReadAllBytes(updated)));
	}

	[Fact]
	public void CompilerRunsScript()
	{
		string script = Path.Combine(home, "script.cs"), made = Path.Combine(home, "made");
		// The script writes "ran 42" to the marker file, which can only happen if it was compiled
		// and its Main was run.
		File.WriteAllText(script, "class S { static void Main() { System.IO.File.WriteAllText(@\"" + made + "\", \"ran \" + (6 * 7)); } }");
		Run("util-compiler", script);
		Until(() => File.Exists(made) && File.ReadAllText(made) == "ran 42");
	}
}

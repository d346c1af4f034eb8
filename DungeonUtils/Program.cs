/*
 * Runs an interactive debug console that reads one line at a time, looks it up as an exact key in
 * a table of commands and runs the handler it maps to. Handlers report the size of a database
 * file, delete it, run any SQL against it, print or delete a log file, and launch external
 * programs, three of them from a utilities folder with quoted path arguments. Every location is
 * rebuilt on each access from a system folder, a fixed backslash-separated subfolder and a
 * file-name field. Small console helpers handle prompts, yes/no questions and coloured warnings
 * and errors.
 */
namespace DungeonUtils
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Diagnostics;
    using Mono.Data.Sqlite;

    internal class Program
    {


        //---functions---

        //database
        private static void GetDataSize()
        {
            Write("retrieving dabatase size file...");
            EndLine();

			// No separator is added here because databasePath always ends with a backslash.
			string path = databasePath + databaseName;
			FileInfo file = new FileInfo(path);

            if(!file.Exists) { Error("unable to locate database file..."); return; }

			// The cast binds before the division, and integer division truncates: a 1500-byte file
			// reports 1kb, and anything under 1024 bytes reports 0kb.
			int size = (int)file.Length / 1024;
			Write("database file is: " + size.ToString() + "kb.");
        }

        private static void DeleteData()
        {
            Write("deleting database file...");
            EndLine();

			string path = databasePath + databaseName;

            // File.Delete does not throw when the file is absent, so without this check a missing
            // database would still print "database deleted."
            if(!File.Exists(path)) { Error("unable to locate database file..."); return; }
			try
			{
                File.Delete(path);
                Write("database deleted.");
			}
			catch(Exception e)
            {
                Warning("unable to delete database file.");
            }
        }

        private static void QueryDatabase()
        {
            string query = Read("enter query string...");
            // Both kinds of query run through the same reader call; the answer only decides
            // whether result rows are printed.
            bool isReadQuery = Ask("is this a read query?");

            queryDatabase(query, isReadQuery);
        }

        private static void queryDatabase(string query, bool isReadQuery)
        {
            Write("querying database...");
            EndLine();

            if(!File.Exists(databasePath + databaseName)) { Error("unable to locate database file..."); return; }

            SqliteConnection dbconn = null;
            try
            {
                // "URI=file:" is the connection string form Mono.Data.Sqlite takes for a database
                // file path.
                dbconn = new SqliteConnection("URI=file:" + databasePath + databaseName);
                dbconn.Open();

                using SqliteCommand dbcmd = dbconn.CreateCommand();
                dbcmd.CommandText = query;
                using SqliteDataReader reader = dbcmd.ExecuteReader();

                // For a write query the command has already executed inside ExecuteReader; the
                // early return disposes the reader and command, then finally closes the connection.
                if(!isReadQuery) return;

                // Every column value goes on its own line with nothing between rows, so a
                // two-column, three-row result prints six lines. A database NULL prints as an
                // empty line.
                while(reader.Read())
                    for(int i = 0; i < reader.FieldCount; i++) Write(reader.GetValue(i).ToString());
            }
            catch(Exception e)
            {
                Warning(e.Message);

                Error("unable to read database file...");
            }
            finally
            {
                // This runs after an exception and after the early return for write queries, so
                // the connection is closed either way.
                if(dbconn != null) dbconn.Close();
            }
        }

        //utility
        private static void UseExternal()
        {
            string utility = Read("launch which utility?");
            string args = Read("enter the arguments to pass...");
            bool hidden = Ask("hide utility window?");

            useExternal(utility, args, hidden);
        }

        private static void useExternal(string utility, string args, bool hidden)
        {
            Write("launching utility...");
            EndLine();

            try
            {
                Process process = new Process();
                // Mono's Process.Start ignores MONO_IOMAP, so the computed backslash path is mapped here.
                process.StartInfo.FileName = utility.Replace('\\', Path.DirectorySeparatorChar);
                process.StartInfo.Arguments = args;
                // CreateNoWindow only takes effect when the shell is not used to start the
                // process.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = hidden;
                // Start returns once the process is launched and does not wait for it to finish,
                // so the util commands return before their tool completes.
                process.Start();
            }
            catch(Exception e)
            {
                Warning("unable to launch process...");
            }
        }

        private static void UtilCompiler()
        {
            string script = Read("enter script path...");
            // The script path is quoted as one argument, so a path with spaces stays whole.
            useExternal(utilitiesPath + compilerName, "\"" + script + "\"", true);
        }

        private static void UtilDiffer()
        {
            string old = Read("enter outdated file path...");
            string @new = Read("enter updated file path...");
            string patch = Read("enter patch file path...");

            // Each path is quoted as one argument, so a path that contains a space stays whole.
            useExternal(utilitiesPath + diffName, "\"" + old + "\" \"" + @new + "\" \"" + patch + "\"", true);
        }

        private static void UtilPatcher()
        {
            string old = Read("enter outdated file path...");
            string @new = Read("enter updated file path...");
            string patch = Read("enter patch file path...");

            // The arguments follow the same old, new, patch order as UtilDiffer.
            useExternal(utilitiesPath + patchName, "\"" + old + "\" \"" + @new + "\" \"" + patch + "\"", true);
        }

        //console
        private static void CmdHelp()
        {
            Write("printing commands...");
            EndLine();

            // Every key in the command table is listed in its enumeration order, so a new table
            // entry shows up here without further changes.
            foreach(KeyValuePair<string, Action> pair in commands)
            {
                Write("cmd: " + pair.Key);
            }
        }

        private static void CmdQuit()
        {
            Write("exiting...");
            // The exit code is 0 whether this runs from the exit command or from Error with crash
            // set.
            Environment.Exit(0);
        }

        //log
        private static void OpenLog()
        {
            Write("opening log file..."); 
            EndLine();

			if(!File.Exists(logPath)) { Error("unable to locate log file..."); return; }

            // The whole log is read into memory and printed as one block.
            string log = File.ReadAllText(logPath);

            Write(log);
            Write("finished reading log.");
        }

        private static void DeleteLog()
        {
            Write("deleting log file..."); 
            EndLine();

			if(!File.Exists(logPath)) { Error("unable to locate log file..."); return; }

            try
            {
                File.Delete(logPath);
                Write("log deleted.");
            }
            catch(Exception e)
            {
                Warning("unable to delete log file.");
            }
        }



        //---i/o methods---

        private static string databasePath
        {
            get
            {
				string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				// A path such as "...\AppData\Roaming" becomes "...\AppData\LocalLow".
				// string.Replace changes every occurrence of "Roaming", not just the last folder.
				path = path.Replace("Roaming", "LocalLow");
				// The trailing backslash lets callers append a file name directly.
				path = path + "\\Harbor Pixel Works Ltd\\DungeonGate\\";

                return path;
            }
        }

        private static string logPath
        {
            get
            {
				string path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
				// Unlike databasePath, this result already includes the file name.
				path = path + "\\Bright Orchard Publishing\\Dungeon Gate\\" + logName;

                return path;
            }
        }

        private static string utilitiesPath
        {
            get
            {
				string path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
				path = path + "\\Bright Orchard Publishing\\Dungeon Gate\\Utilities\\";

                return path;
            }
        }

        private static void EndLine() { Write(""); }
        private static void Clear() { Console.Clear(); }
        private static void Write(string output) { Console.WriteLine(output); }
        /// <summary>
        /// The prompt line is printed only when it is non-empty, so Wait reads a line without
        /// printing anything.
        /// </summary>
        private static string Read(string prompt = "") { if(prompt != "") { Write(prompt); } return Console.ReadLine(); }

        private static bool Ask(string question, string confirm = INPUT_CONFIRM, string cancel = INPUT_CANCEL)
        {
            // For example, Ask("hide utility window?") prints "hide utility window? [yes/no]".
            question = question + " [" + confirm + "/" + cancel + "]";

            string answer = "";

			// The comparison is exact and case-sensitive, so "Yes" or "y" repeats the question
			// until "yes" or "no" is typed.
			do {
                answer = Read(question);
			} while(answer != confirm && answer != cancel);

			return(answer == confirm);
        }

        /// <summary>
        /// The colour is reset to white afterwards rather than to whatever colour was set before.
        /// </summary>
        private static void Warning(string output) { Console.ForegroundColor = ConsoleColor.Yellow;   Write("[warning] " + output); Console.ForegroundColor = ConsoleColor.White; }
        /// <summary>
        /// With crash set, the message is printed before CmdQuit ends the process.
        /// </summary>
        private static void Error(string output, bool crash = false) { Console.ForegroundColor = ConsoleColor.Red;   Write("[error] " + output); Console.ForegroundColor = ConsoleColor.White; if(crash) CmdQuit(); }
        private static void Wait() { Read(""); }
        private static void Interpret(string input)
        {
            // Lookup uses the dictionary's default ordinal comparer, so input must match a key
            // exactly, including case and the inner space of multi-word commands like "data size".
            if(commands.ContainsKey(input))
            {
                commands[input].Invoke();
            }
			else
			{
				EndLine();
				Warning("'" + input + "' command unrecognized.");
			}
        }
        /// <summary>
        /// These are constants because Ask uses them as default parameter values, which must be
        /// compile-time constants.
        /// </summary>
        private const string INPUT_CONFIRM = "yes";
        private const string INPUT_CANCEL = "no";


        //---variables---

        private static string databaseName = "profiles.melvinex";
        private static string logName	   = "output_log.txt";
        private static string compilerName = "cscs.exe";
        private static string diffName	   = "bsdiff.exe";
        private static string patchName	   = "bspatch.exe";

        /// <summary>
        /// Each entry maps the exact text a user types to the parameterless handler that Interpret
        /// invokes.
        /// </summary>
        private static Dictionary<string, Action> commands = new Dictionary<string, Action>()
            {
                {"clear",		   Clear},
                {"help",		   CmdHelp},
                {"exit",		   CmdQuit},

                {"data size",	   GetDataSize},
                {"data delete",    DeleteData},
                {"data query",	   QueryDatabase},

                {"utility",		   UseExternal},
				{"util-compiler",  UtilCompiler},
                {"util-patcher",   UtilPatcher},
                {"util-differ",	   UtilDiffer},

                {"log open",	   OpenLog},
                {"log delete",	   DeleteLog},
            };



        //---main-method---

        private static void Main(string[] args)
        {
			Write("Dungeon Gate Debug Console v1.0");
			Write("Copyright: Harbor Pixel Works");
			Write("Author: Alex Martin");
			Write("Release: 2012-07-06");
			EndLine();

            // The loop has no exit condition. The process ends when a handler calls CmdQuit, which
            // uses Environment.Exit.
            while(true)
            {
                Interpret(Read("ready!"));
                EndLine();
            }
        }
    }
}

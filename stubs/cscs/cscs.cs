// Stand-in for the cscs C# script runner: compiles the given C# script file and runs its Main.
using System;
using System.CodeDom.Compiler;
using System.Linq;
using Microsoft.CSharp;

internal static class Cscs
{
	private static int Main(string[] args)
	{
		if (args.Length == 0) { Console.Error.WriteLine("usage: cscs script.cs [args...]"); return 1; }

		// Only these two assemblies; real cscs also honours //css_ref directives.
		CompilerParameters options = new CompilerParameters(new[] { "System.dll", "System.Core.dll" });
		options.GenerateExecutable = true;
		options.GenerateInMemory = true;
		CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(options, args[0]);
		if (results.Errors.HasErrors)
		{
			foreach (CompilerError error in results.Errors) Console.Error.WriteLine(error);
			return 1;
		}

		var main = results.CompiledAssembly.EntryPoint;
		object[] call = main.GetParameters().Length == 0 ? null : new object[] { args.Skip(1).ToArray() };
		object code = main.Invoke(null, call);
		return code is int ? (int)code : 0;
	}
}

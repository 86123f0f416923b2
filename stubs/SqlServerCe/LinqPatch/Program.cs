// Patch program for the SQL Server Compact stand-in (stubs/SqlServerCe): System.Data.SQLite.Linq
// 1.0.115.5 (the EF4 provider services of System.Data.SQLite) calls
// SQLiteConnection.ParseConnectionString(string, bool, bool), which System.Data.SQLite 2.0.4 only
// has with a fourth argument (strict), and asks SQLite for last_rows_affected(), which plain SQLite
// calls changes(). This writes ../System.Data.SQLite.Linq.dll with both retargeted.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Mono.Cecil;
using Mono.Cecil.Cil;

var home = Environment.GetEnvironmentVariable("NUGET_PACKAGES")
           ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages");
var input = args.Length > 0 ? args[0] : Path.Combine(home, "system.data.sqlite.linq", "1.0.115.5", "lib", "net46", "System.Data.SQLite.Linq.dll");
var output = args.Length > 1 ? args[1] : Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "System.Data.SQLite.Linq.dll");

var module = ModuleDefinition.ReadModule(input);
module.AssemblyReferences.Single(r => r.Name == "System.Data.SQLite").Version = new Version(2, 0, 4, 0);
foreach (var method in module.Types.SelectMany(t => t.NestedTypes.Concat(new[] { t })).SelectMany(t => t.Methods).Where(m => m.HasBody))
{
    var il = method.Body.GetILProcessor();
    foreach (var instruction in method.Body.Instructions.ToList())
    {
        if (instruction.Operand is MethodReference call && call.Name == "ParseConnectionString" && call.Parameters.Count == 3)
        {
            var target = new MethodReference(call.Name, call.ReturnType, call.DeclaringType);
            foreach (var parameter in call.Parameters)
                target.Parameters.Add(new ParameterDefinition(parameter.ParameterType));
            target.Parameters.Add(new ParameterDefinition(module.TypeSystem.Boolean));
            il.InsertBefore(instruction, il.Create(OpCodes.Ldc_I4_0));
            instruction.Operand = target;
        }
        else if (instruction.Operand is string text && text.Contains("last_rows_affected()"))
        {
            instruction.Operand = text.Replace("last_rows_affected()", "changes()");
        }
    }
}
module.Write(Path.GetFullPath(output));
Console.WriteLine("Wrote " + Path.GetFullPath(output));

static string SourceFile([CallerFilePath] string file = "") => file;

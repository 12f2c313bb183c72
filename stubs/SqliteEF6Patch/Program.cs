// Part of the stand-in for SQL Server (see README): System.Data.SQLite.EF6 1.0.115.5 calls the
// internal SQLiteConnection.ParseConnectionString(string, bool, bool), which System.Data.SQLite
// 2.0.4 holds only with a fourth bool (strict). This tool retargets that one call in a copy of
// System.Data.SQLite.EF6.dll: it pushes false and calls the four-argument overload. Running it
// again on a patched file changes nothing.
using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

var path = args[0];
var module = ModuleDefinition.ReadModule(new MemoryStream(File.ReadAllBytes(path)));
int patched = 0;
foreach (var method in module.GetTypes().SelectMany(t => t.Methods).Where(m => m.HasBody))
{
    var il = method.Body.GetILProcessor();
    foreach (var call in method.Body.Instructions.ToList())
    {
        if (call.Operand is not MethodReference target || target.Name != "ParseConnectionString"
            || target.DeclaringType.FullName != "System.Data.SQLite.SQLiteConnection" || target.Parameters.Count != 3)
            continue;
        var retarget = new MethodReference(target.Name, target.ReturnType, target.DeclaringType) { HasThis = target.HasThis };
        foreach (var p in target.Parameters)
            retarget.Parameters.Add(new ParameterDefinition(p.ParameterType));
        retarget.Parameters.Add(new ParameterDefinition(target.Parameters[2].ParameterType));
        il.InsertBefore(call, il.Create(OpCodes.Ldc_I4_0));
        call.Operand = retarget;
        patched++;
    }
}
if (patched > 0)
    module.Write(path);
Console.WriteLine($"{path}: {patched} call(s) retargeted");

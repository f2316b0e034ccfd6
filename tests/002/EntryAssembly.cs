using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;

namespace Tests.Lanrivex
{
    /// <summary>
    /// The test runner's domain has no entry assembly, and WindowsRegister names its registry path
    /// after it: running an empty program in this domain makes that program the entry assembly.
    /// </summary>
    static class EntryAssembly
    {
        private static readonly object gate = new object();

        public static void Ensure()
        {
            lock (gate)
            {
                if (Assembly.GetEntryAssembly() != null) return;
                string exe = Path.Combine(Path.GetTempPath(), "IxmelorTestHost.exe");
                var options = new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe };
                var result = new CSharpCodeProvider().CompileAssemblyFromSource(options, "static class P { static void Main() { } }");
                if (result.Errors.HasErrors) throw new InvalidOperationException(result.Errors[0].ToString());
                AppDomain.CurrentDomain.ExecuteAssembly(exe);
            }
        }
    }
}

using System;
using System.Linq;
using System.Reflection;

namespace Examples
{
    // One short example per library: the first argument names the class whose Run(string[]) is called
    // with the remaining arguments (e.g. `mono Examples.exe KeyProvider`).
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var examples = typeof(Program).Assembly.GetTypes()
                .Where(t => t.Namespace == "Examples" && t.GetMethod("Run", BindingFlags.Public | BindingFlags.Static) != null)
                .ToDictionary(t => t.Name, StringComparer.OrdinalIgnoreCase);
            if (args.Length == 0 || !examples.ContainsKey(args[0]))
            {
                Console.WriteLine("usage: Examples.exe <" + string.Join("|", examples.Keys.OrderBy(k => k)) + "> [args]");
                return 1;
            }
            var result = examples[args[0]].GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
            return result is int code ? code : 0;
        }
    }
}

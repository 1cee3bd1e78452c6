using System;
using System.Linq;
using System.Reflection;

namespace Examples
{
    /// <summary>
    /// Runs one example, chosen by name: "Examples.exe calnoza" runs the class CalnozaExample.
    /// Each example is a class named {Name}Example in this folder with a static Run(string[] args).
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            var examples = typeof(Program).Assembly.GetTypes()
                .Where(t => t.Name.EndsWith("Example") && t.GetMethod("Run", BindingFlags.Public | BindingFlags.Static) != null)
                .ToDictionary(t => t.Name.Substring(0, t.Name.Length - "Example".Length).ToLowerInvariant());
            if (args.Length == 0 || !examples.ContainsKey(args[0].ToLowerInvariant()))
            {
                Console.WriteLine("usage: Examples.exe <name> [args]; names: " + string.Join(", ", examples.Keys.OrderBy(k => k)));
                return 1;
            }
            examples[args[0].ToLowerInvariant()].GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
            return 0;
        }
    }
}

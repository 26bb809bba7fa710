using System;
using System.Text;
using quatevio.Plugin.FileContentValidation;

namespace Examples
{
    // quatevio.Plugin.FileContentValidation: `PluginFileContentValidation [name...]` (default a.pdf a.exe) has the
    // validation plugin check each upload; executables are rejected with an exception.
    public static class PluginFileContentValidation
    {
        public static int Run(string[] args)
        {
            IFileContentValidationPlugin plugin = PluginInternal.Load<IFileContentValidationPlugin, FileContentValidationPluginWrapper>(
                PluginInternal.Settings("TestPlugins.FileContentValidation.dll", "TestPlugins.FileContentValidationPlugin"));
            foreach (string name in args.Length > 0 ? args : new[] { "a.pdf", "a.exe" })
            {
                try
                {
                    plugin.ValidateAsync(name, Encoding.ASCII.GetBytes("%PDF"), false).Wait();
                    Console.WriteLine(name + ": accepted");
                }
                catch (AggregateException e)
                {
                    Console.WriteLine(name + ": " + e.InnerException.Message);
                }
            }
            return 0;
        }
    }
}

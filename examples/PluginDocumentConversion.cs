using System;
using System.IO;
using System.Text;
using quatevio.Plugin.DocumentConversion;

namespace Examples
{
    // quatevio.Plugin.DocumentConversion: `PluginDocumentConversion [text] [out.pdf]` has the conversion plugin turn
    // a .txt document into a one-page PDF; a .docx is refused by the plugin.
    public static class PluginDocumentConversion
    {
        public static int Run(string[] args)
        {
            IDocumentConversionPlugin plugin = PluginInternal.Load<IDocumentConversionPlugin, DocumentConversionPluginWrapper>(
                PluginInternal.Settings("TestPlugins.DocumentConversion.dll", "TestPlugins.DocumentConversionPlugin"));
            byte[] pdf = plugin.ConvertDocument(Encoding.ASCII.GetBytes(args.Length > 0 ? args[0] : "Hello"), ".txt").Result;
            string output = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "converted.pdf");
            File.WriteAllBytes(output, pdf);
            Console.WriteLine("wrote " + pdf.Length + " bytes to " + output);
            try
            {
                plugin.ConvertDocument(new byte[1], ".docx").Wait();
            }
            catch (AggregateException e)
            {
                Console.WriteLine(".docx: " + e.InnerException.Message);
            }
            return 0;
        }
    }
}

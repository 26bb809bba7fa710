using System;
using System.IO;

namespace Examples
{
    // quateza.Sdk.Localization: `Localization <folder> <language> <group> <id>` translates the id from
    // the folder's language files (de.xlf, de.json, ...); without arguments it writes a German file
    // to a temp folder and translates from it.
    public static class Localization
    {
        public static int Run(string[] args)
        {
            if (args.Length < 4)
            {
                string dir = Path.Combine(Path.GetTempPath(), "localization-example");
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "de.xlf"), "<xliff version=\"1.1\" xmlns=\"urn:oasis:names:tc:xliff:document:1.1\"><file><body><group id=\"Dialog\"><trans-unit id=\"Title\"><source>Title</source><target>Titel</target></trans-unit></group></body></file></xliff>");
                args = new[] { dir, "de-AT", "Dialog", "Title" };
            }
            using (var localization = new quateza.Sdk.Localization.Localization(args[0]))
            {
                Console.WriteLine(args[1] + " " + args[2] + "." + args[3] + ": " + localization.T(args[1], args[2], args[3]));
                Console.WriteLine(args[1] + " " + args[2] + ".unknown: " + localization.T(args[1], args[2], "unknown"));
            }
            return 0;
        }
    }
}

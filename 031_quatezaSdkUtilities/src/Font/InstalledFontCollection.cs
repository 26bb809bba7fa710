/*
 * Builds the list of installed fonts once, in the static constructor, on first use of the class.
 * It scans every file in the system Fonts folder, loads each into a PrivateFontCollection to learn
 * its family names, and parses the file once per family with InstalledFont.FromPath. Null results
 * are dropped, and failures are logged per file. The finally block always publishes the list, so
 * InstalledFonts is never null, even if enumeration fails partway.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;

namespace quateza.Sdk.Utilities.Font
{
    public static class InstalledFontCollection
    {
        public static readonly IReadOnlyList<InstalledFont> InstalledFonts;

        static InstalledFontCollection()
        {
            var installedFonts = new List<InstalledFont>();
            try
            {
                // All files in the folder are tried, whatever their extension; those the
                // collection cannot load fail inside the inner try and are skipped.
                var fontFiles = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Fonts));
                for (var i = 0; i < fontFiles.Length; i++)
                {
                    var path = fontFiles[i];

                    try
                    {
                        using (var pfc = new PrivateFontCollection())
                        {
                            pfc.AddFontFile(path);
                            // A file reporting several families yields one entry per family, all
                            // sharing the same path.
                            for (var j = 0; j < pfc.Families.Length; j++)
                            {
                                var font = InstalledFont.FromPath(pfc.Families[j].Name, path);
                                if (font != null)
                                    installedFonts.Add(font);
                            }
                        }
                    }
                    catch (Exception fileEx)
                    {
                        // An unreadable file is skipped so the remaining fonts are still read.
                        SdkLogging.Log("Failed to read font file " + path, fileEx);
                    }
                }
            }
            catch (Exception ex)
            {
                SdkLogging.Log("Failed to enumerate installed fonts", ex);
            }
            finally
            {
                // Assigned in finally so a failed directory read still leaves an empty or partly
                // filled list instead of null.
                InstalledFonts = installedFonts;
            }
        }
    }
}

/*
 * Reads a TrueType file's table directory to locate the name table, then walks its name records to
 * take the full name (id 1) and sub-family (id 2). Bold and italic style comes from the sub-family
 * text, or from the file path when the sub-family is empty. Multi-byte values are read big-endian
 * by reversing the bytes before BitConverter converts them. Equals accepts either a
 * System.Drawing.Font, compared by family and bold/italic, or another InstalledFont, compared by
 * its three name strings, which GetHashCode also uses.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace quateza.Sdk.Utilities.Font
{
    using Encoding = System.Text.Encoding;

    public class InstalledFont
    {
        private string _fontName;
        private string _fontFamily;
        private string _fontSubFamily;
        private FontStyle _fontStyle;
        private string _path;

        /// Get the full name of the font
        public string FontName { get => _fontName; private set => _fontName = value; }
        /// Get the family name of the font
        public string FontFamily { get => _fontFamily; private set => _fontFamily = value; }
        /// Get the sub-family name of the font
        public string FontSubFamily
        {
            get => _fontSubFamily;
            private set
            {
                _fontSubFamily = value;
                // Every assignment resets the style to Regular and then ORs in flags from a
                // case-insensitive substring match; for example, "Bold Italic" gives Bold|Italic
                // and "Oblique" stays Regular.
                FontStyle = FontStyle.Regular;
                if (!string.IsNullOrEmpty(FontSubFamily))
                {
                    if (FontSubFamily.ToLower().Contains("bold"))
                        FontStyle |= FontStyle.Bold;
                    if (FontSubFamily.ToLower().Contains("italic"))
                        FontStyle |= FontStyle.Italic;
                }
            }
        }
        /// Get the font style from the sub-family
        public FontStyle FontStyle { get => _fontStyle; private set => _fontStyle = value; }
        /// Get the font path
        public string FontPath { get => _path; private set => _path = value; }

        /// Tries to determine the font sub-family and style if not contained within the meta data
        private void DetermineFont()
        {
            // Runs only when no sub-family was read, so the style it builds starts from the
            // default Regular value and is OR'd from path matches. For example,
            // "Arial-BoldItalic.ttf" gives Bold|Italic, while "arialbd.ttf" matches nothing.
            if (string.IsNullOrEmpty(FontSubFamily))
            {
                var isBold = Regex.IsMatch(FontPath.ToLower(), "bold");
                var isItalic = Regex.IsMatch(FontPath.ToLower(), "italic");
                if (isBold)
                    FontStyle |= FontStyle.Bold;
                if (isItalic)
                    FontStyle |= FontStyle.Italic;
                // Writes the field directly rather than through the setter, which would reset the
                // style just computed; Bold|Italic prints as "Bold, Italic" and becomes
                // "BoldItalic", and no flags give "Regular".
                _fontSubFamily = FontStyle.ToString().Replace(", ", string.Empty);
            }
        }

        /// <summary>
        /// Extract meta data from font ttf file
        /// </summary>
        /// <param name="fontFamily">Type of font, e.g. Arial</param>
        /// <param name="fontPath">Full path of font file location, e.g. c:\fonts\arial.ttf</param>
        public static InstalledFont FromPath(string fontFamily, string fontPath)
        {
            FileStream fs = null;
            InstalledFont font;
            try
            {
                // The object is created before the file is opened, so the early returns below
                // still carry the family and path for DetermineFont.
                font = new InstalledFont
                {
                    FontFamily = fontFamily,
                    FontPath = fontPath
                };
                fs = new FileStream(fontPath, FileMode.Open, FileAccess.Read);
                //read offset table and make sure its a ttf
                var ftCollection = new WordSextetOne
                {
                    MajorVersion = ReadUshort(fs),
                    MinorVersion = ReadUshort(fs),
                    NumTables = ReadUshort(fs),
                    SearchRange = ReadUshort(fs),
                    EntrySelector = ReadUshort(fs),
                    RangeShift = ReadUshort(fs)
                };

                //Font Collection Not Supported
                if (ftCollection.MajorVersion != 1 || ftCollection.MinorVersion != 0)
                {
                    SdkLogging.Log("Font not ttf file - " + fontPath + " - Font not supported, cannot determine style");
                    font.DetermineFont();
                    return font;
                }
                //Tag Data

                var tag = default(DataBlock);
                var hasEnglish = false;

                // Each table record is four tag bytes followed by three uint fields; Offset holds
                // the table's offset from the file start, used by the seek below.
                for (var i = 0; i <= ftCollection.NumTables; i++)
                {
                    tag = default(DataBlock);
                    tag.InitializeData();
                    //Read offset table
                    fs.Read(tag.Data, 0, tag.Data.Length);
                    tag.Checksum = ReadUint(fs);
                    tag.Offset = ReadUint(fs);
                    tag.Length = ReadUint(fs);

                    //Get name data
                    if (Encoding.UTF8.GetString(tag.Data).CompareTo("name") == 0)
                    {
                        // Set when the name table is found; no language id is examined at this
                        // point.
                        hasEnglish = true;
                        break;
                    }
                }

                //No English Language
                if (!hasEnglish)
                {
                    SdkLogging.Log("Font not English - " + fontPath + " - Font not supported, cannot determine style");
                    font.DetermineFont();
                    return font;
                }

                // Jumps to the start of the name table, whose header gives the record count and
                // where the string storage begins relative to the table.
                fs.Seek(tag.Offset, SeekOrigin.Begin);

                var staticData = new WordTriple
                {
                    Format = ReadUshort(fs),
                    Count = ReadUshort(fs),
                    StorageOffset = ReadUshort(fs)
                };


                for (var i = 0; i <= staticData.Count; i++)
                {
                    var record = new WordSextetTwo
                    {
                        PlatformId = ReadUshort(fs),
                        EncodingId = ReadUshort(fs),
                        LanguageId = ReadUshort(fs),
                        NameId = ReadUshort(fs),
                        StringLength = ReadUshort(fs),
                        StringOffset = ReadUshort(fs)
                    };
                    // Records are assumed ordered by NameId; once it exceeds 2, no later full name
                    // or sub-family record is expected.
                    if (record.NameId > 2)
                        break;
                    var fontPos = fs.Position;

                    // The string's absolute position is table offset + storage offset + string
                    // offset; for example, 1000 + 300 + 20 reads from byte 1320.
                    fs.Seek(tag.Offset + record.StringOffset + staticData.StorageOffset, SeekOrigin.Begin);
                    var fontName = new byte[record.StringLength];
                    fs.Read(fontName, 0, record.StringLength);
                    
                    Encoding code;
                    // Encoding ids 1 and 3 are decoded as UTF-16 big-endian, everything else as
                    // UTF-8.
                    if (record.EncodingId == 3 || record.EncodingId == 1)
                        code = Encoding.BigEndianUnicode;
                    else
                        code = Encoding.UTF8;
                    var fName = code.GetString(fontName);

                    // Name id 0 is read but ignored; id 2 goes through the FontSubFamily setter,
                    // which recomputes FontStyle from the text.
                    switch (record.NameId)
                    {
                        case 1:
                            font.FontName = fName;
                            break;
                        case 2:
                            font.FontSubFamily = fName;
                            break;
                    }

                    fs.Seek(fontPos, SeekOrigin.Begin);
                }
            }
            catch (Exception ex)
            {
                // Any exception while opening or parsing logs and returns null instead of a
                // partial font, and the finally block still disposes the stream.
                SdkLogging.Log("Failed to determine font " + fontPath, ex);
                return null;
            }
            finally
            {
                fs?.Dispose();
            }
            // After a successful parse, the path-based fallback applies only if the name table
            // supplied no sub-family.
            font.DetermineFont();
            return font;
        }

        /// Compate Font types and InstalledFonts 
        /// <param name="obj">InstalledFont or Font</param>
        public override bool Equals(object obj)
        {
            if (obj is System.Drawing.Font font)
            {
                // The family name must match exactly, case-sensitively; other Font properties such
                // as size or underline are not compared.
                if (!font.FontFamily.Name.Equals(FontFamily))
                {
                    return false;
                }

                // Each flag must agree in both directions; for example, a bold Font against an
                // entry styled Bold|Italic fails on italic.
                bool equalBold = font.Bold ? (FontStyle & FontStyle.Bold) == FontStyle.Bold : (FontStyle & FontStyle.Bold) != FontStyle.Bold;
                bool equalItalic = font.Italic ? (FontStyle & FontStyle.Italic) == FontStyle.Italic : (FontStyle & FontStyle.Italic) != FontStyle.Italic;

                bool result = equalBold && equalItalic;

                return result;
            }

            if (obj is InstalledFont installedFont)
            {
                // Two null names count as equal; FontStyle and FontPath are not compared, matching
                // the fields GetHashCode uses.
                return (installedFont.FontName?.Equals(FontName) ?? FontName == null) &&
                       (installedFont.FontFamily?.Equals(FontFamily) ?? FontFamily == null) &&
                       (installedFont.FontSubFamily?.Equals(FontSubFamily) ?? FontSubFamily == null);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Mixes the same three strings Equals compares, substituting a fixed literal for null;
            // overflow wraps in the default unchecked context.
            int hash = 391;

            hash = hash + (FontName ?? "FontName").GetHashCode();
            hash = hash * (23);
            hash = hash + (FontFamily ?? "FontFamily").GetHashCode();
            hash = hash * (23);
            hash = hash + (FontSubFamily ?? "FontSubFamily").GetHashCode();

            return hash;
        }

        private static ushort ReadUshort(FileStream fs)
        {
            var store = new byte[2];
            // The two bytes arrive reversed from ReadBytes, so the file's big-endian order is read
            // correctly on a little-endian machine.
            return BitConverter.ToUInt16(ReadBytes(fs, store.Length), 0);
        }

        private static uint ReadUint(FileStream fs)
        {
            var store = new byte[4];
            return BitConverter.ToUInt32(ReadBytes(fs, store.Length), 0);
        }
        // Set endian of bytes that are read from file
        private static byte[] ReadBytes(FileStream fs, int num)
        {
            var store = new byte[num];
            fs.Read(store, 0, store.Length);
            // File values are big-endian; reversing puts them in the order BitConverter expects on
            // little-endian hosts.
            Array.Reverse(store);
            return store;
        }
    }
}

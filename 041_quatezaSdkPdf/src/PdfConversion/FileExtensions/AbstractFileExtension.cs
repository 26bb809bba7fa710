using System;
using System.Collections.Generic;
using System.Linq;
using pdftron.PDF;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions
{
    /// <summary>
    /// Base for each convertible format: the extensions it covers, an optional magic number,
    /// conversion options and a support check. Subclasses narrow IsSupported by calling the base
    /// first.
    /// </summary>
    public abstract class AbstractFileExtension
    {
        /// <summary>
        /// At least one extension is required. Both a null array and an empty array throw.
        /// </summary>
        protected AbstractFileExtension(FileExtensionEnum[] fileExtensions, ulong? magicNumber)
        {
            if (fileExtensions == null || fileExtensions.Length == 0)
                throw new ArgumentNullException("file extensions");

            this.fileExtensions = fileExtensions;
            this.magicNumber = magicNumber;
        }

        readonly FileExtensionEnum[] fileExtensions;

        public FileExtensionEnum[] FileExtensions
        {
            get
            {
                return this.fileExtensions;
            }
        }

        /// <summary>
        /// Lowercased enum names joined with a comma and a space. Example: { Doc, Docx } gives
        /// "doc, docx".
        /// </summary>
        public string Extension
        {
            get
            {
                if (this.FileExtensions == null)
                    return string.Empty;
                return string.Join(", ", this.FileExtensions.Select(x => x.ToString().ToLowerInvariant()));
            }
        }

        /// <summary>
        /// Null means no magic number is known for the format.
        /// </summary>
        readonly ulong? magicNumber;

        public ulong? MagicNumber
        {
            get
            {
                return this.magicNumber;
            }
        }

        /// <summary>
        /// Gets the boolean value indication whether or not the written file should be re-read be read in order to calculate its MD5 hash code and determine its file size
        /// </summary>
        /// <returns>Whether or not to re-read the source file</returns>
        public virtual KeyValuePair<bool, bool> ConvertWrittenFile()
        {
            // In the base class, the key (re-read the written file) is true only when no magic
            // number is known. The value is always false here.
            return new KeyValuePair<bool, bool>(this.MagicNumber == null, false);
        }

        /// <summary>
        /// Gets the object used to parametrize the appropriate conversion method
        /// </summary>
        /// <returns>The object used to parametrize the appropriate conversion method</returns>
        public virtual OptionsBase GetConversionOptions()
        {
            // Downloading of external media is switched off by default for every format that does
            // not override this.
            return new ConversionOptions().SetEnableExternalMediaDownloads(false);
        }

        /// <summary>
        /// Gets the boolean value indicating whether or not this file extension is supported by the currently used version of pdftron.NET
        /// </summary>
        /// <returns>True, if this file extension is supported by the currently used version of pdftron.NET, otherwise false.</returns>
        public virtual bool IsSupported()
        {
            return true;
        }
    }
}

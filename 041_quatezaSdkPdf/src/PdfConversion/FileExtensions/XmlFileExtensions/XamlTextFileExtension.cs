/*
 * Describes the XAML file type for conversion: ConvertWrittenFile answers with a true/true pair,
 * and support needs both the base check and SystemInfo.IsWindowsNt.
 */
using System.Collections.Generic;
using quateza.Sdk.Utilities;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.XmlFileExtensions
{
    public sealed class XamlTextFileExtension : AbstractXmlFileExtension
    {
        public XamlTextFileExtension()
            : base(new[] { FileExtensionEnum.Xaml }, null)
        {
        }

        public override KeyValuePair<bool, bool> ConvertWrittenFile()
        {
            return new KeyValuePair<bool, bool>(true, true);
        }

        public override bool IsSupported()
        {
            return base.IsSupported() && SystemInfo.IsWindowsNt();
        }
    }
}

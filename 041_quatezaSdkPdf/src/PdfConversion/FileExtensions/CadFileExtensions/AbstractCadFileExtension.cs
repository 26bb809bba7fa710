/*
 * Base for CAD formats: both written-file flags are true and conversion uses CADConvertOptions in
 * place of the generic options.
 */
using System.Collections.Generic;
using pdftron.PDF;
using quateza.Sdk.Pdf.PdfConversion;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.CadFileExtensions
{
    public abstract class AbstractCadFileExtension : AbstractFileExtension
    {
        protected AbstractCadFileExtension(FileExtensionEnum[] fileExtensions, ulong? magicNumber)
            : base(fileExtensions, magicNumber)
        {
        }

        public override KeyValuePair<bool, bool> ConvertWrittenFile()
        {
            return new KeyValuePair<bool, bool>(
                true,
                true
            );
        }

        public override OptionsBase GetConversionOptions()
        {
            return new CADConvertOptions();
        }

        public override bool IsSupported()
        {
            // The module probe runs only when the base check passes and the global CAD switch in
            // DocumentConversion is on; if either fails, the method returns false.
            if (base.IsSupported() && quateza.Sdk.Pdf.PdfConversion.DocumentConversion.CADConversionEnabled)
                return CADModule.IsModuleAvailable();
            return false;
        }
    }
}

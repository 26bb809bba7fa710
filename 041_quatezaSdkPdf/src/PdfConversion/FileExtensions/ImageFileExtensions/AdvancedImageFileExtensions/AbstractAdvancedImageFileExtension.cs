/*
 * Base for image formats converted through the library's advanced imaging module: conversion uses
 * AdvancedImagingConvertOptions, both written-file flags are true, and support needs the inherited
 * image check, a global switch in DocumentConversion and the module's availability.
 */
using System.Collections.Generic;
using pdftron.PDF;
using quateza.Sdk.Pdf.PdfConversion;

namespace quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions.AdvancedImageFileExtensions
{
    public abstract class AbstractAdvancedImageFileExtension : AbstractImageFileExtension
    {
        protected AbstractAdvancedImageFileExtension(FileExtensionEnum[] fileExtensions, ulong? magicNumber)
            : base(fileExtensions, magicNumber)
        {
        }

        public override OptionsBase GetConversionOptions()
        {
            return new AdvancedImagingConvertOptions();
        }

        public override KeyValuePair<bool, bool> ConvertWrittenFile()
        {
            return new KeyValuePair<bool, bool>(
                true,
                true
            );
        }

        public override bool IsSupported()
        {
            // The module probe runs only after the base check passes and the switch is on.
            if (base.IsSupported() && quateza.Sdk.Pdf.PdfConversion.DocumentConversion.AdvancedImageConversionEnabled)
                return AdvancedImagingModule.IsModuleAvailable();
            return false;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Text;
using pdftron;
using pdftron.PDF;
using pdftron.PDF.PDFA;
using pdftron.SDF;
using quateza.Sdk.Pdf.PdfWriter;
using quateza.Sdk.Pdf.PdfWriter.Elements;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.Font;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf
{
    public static class PdfAUtils
    {
        static PdfAUtils()
        {
            // Set the mode to Internal.
            PDFNet.SetColorManagement( PDFNet.CMSType.e_lcms );
        }

        public static bool IsPdfACompliant( byte[] pdfContent, PDFACompliance.Conformance pdfaConformanceLevel, out int errorCount )
        {
            PDFACompliance.Conformance declaredPdfaConformanceLevel = PDFACompliance.Conformance.e_NoConformance;
            PDFDoc testDoc;

            if( pdfContent == null || pdfContent.Length == 0 ||
                pdfaConformanceLevel == PDFACompliance.Conformance.e_NoConformance )
            {
                errorCount = 0;
                return false;
            }

            string pdfAConformanceLevelAsString = Enum.GetName( typeof( PDFACompliance.Conformance ), pdfaConformanceLevel );

            try
            {
                using( testDoc = new PDFDoc( pdfContent, pdfContent.Length ) )
                {
                    // check the declared conformance level
                    declaredPdfaConformanceLevel = PDFACompliance.GetDeclaredConformance( testDoc );
                    if( declaredPdfaConformanceLevel == PDFACompliance.Conformance.e_NoConformance || declaredPdfaConformanceLevel == pdfaConformanceLevel )
                    {
                        var errors = CheckPdfaErrors( pdfContent, pdfaConformanceLevel );
                        errorCount = errors.Count;
                        return errors.Count == 0; // if no errors were detected, document is pdfa compliant
                    }
                    else
                    {
                        errorCount = 0;
                        return pdfaConformanceLevel == declaredPdfaConformanceLevel;
                    }
                }
            }
            catch( Exception e )
            {
                errorCount = 1;
                SdkLogging.Log( "PDF/A-" + pdfAConformanceLevelAsString + " compliance could not be checked!", e );
            }
            return false;
        }

        public static bool IsPdfACompliant( this PDFDoc pdfDoc, PDFACompliance.Conformance pdfaConformanceLevel, out int errorCount )
        {
            PDFACompliance.Conformance declaredPdfaConformanceLevel = PDFACompliance.Conformance.e_NoConformance;

            if( pdfDoc == null || pdfaConformanceLevel == PDFACompliance.Conformance.e_NoConformance )
            {
                errorCount = 0;
                return false;
            }

            var pdfAConformanceLevelAsString = Enum.GetName( typeof( PDFACompliance.Conformance ), pdfaConformanceLevel );

            try
            {
                // 1) check the declared conformance level
                declaredPdfaConformanceLevel = PDFACompliance.GetDeclaredConformance( pdfDoc );

                if( declaredPdfaConformanceLevel == PDFACompliance.Conformance.e_NoConformance )
                {
                    // 2) if unknown try to find compliance errors per validation
                    byte[] docBytes = pdfDoc.Save( SDFDoc.SaveOptions.e_incremental | SDFDoc.SaveOptions.e_compatibility );
                    var errors = CheckPdfaErrors( docBytes, pdfaConformanceLevel );
                    errorCount = errors.Count;
                    return errors.Count == 0; // if no errors were detected, document is pdfa compliant
                }
                else
                {
                    errorCount = 0;
                    return pdfaConformanceLevel == declaredPdfaConformanceLevel;
                }
            }
            catch( Exception e )
            {
                errorCount = 1;
                SdkLogging.Log( "PDF/A-" + pdfAConformanceLevelAsString + " compliance could not be checked!", e );
            }

            return false;
        }

        private static List<PDFACompliance.ErrorCode> CheckPdfaErrors( byte[] content, PDFACompliance.Conformance conformance )
        {
            // check for errors on pdfa compliant
            using( PDFACompliance pdfACompliance = new PDFACompliance( false, content, null, conformance, null, 10, false ) )
            {
                var errorCount = pdfACompliance.GetErrorCount();
                List<PDFACompliance.ErrorCode> errorList = new List<PDFACompliance.ErrorCode>();

                for( var index = 0; index < errorCount; index++ )
                {
                    errorList.Add( pdfACompliance.GetError( index ) );
                }

                return errorList;
            }
        }

        public static PdfAVersions GetPdfAVersion( PDFDoc doc )
        {
            var conformance = PDFACompliance.Conformance.e_NoConformance;

            try
            {
                conformance = PDFACompliance.GetDeclaredConformance( doc );
                switch( conformance )
                {
                    case PDFACompliance.Conformance.e_NoConformance:
                        return PdfAVersions.None;
                    case PDFACompliance.Conformance.e_Level1A:
                    case PDFACompliance.Conformance.e_Level1B:
                        return PdfAVersions.Version1;
                    case PDFACompliance.Conformance.e_Level2A:
                    case PDFACompliance.Conformance.e_Level2B:
                    case PDFACompliance.Conformance.e_Level2U:
                        return PdfAVersions.Version2;
                    case PDFACompliance.Conformance.e_Level3A:
                    case PDFACompliance.Conformance.e_Level3B:
                    case PDFACompliance.Conformance.e_Level3U:
                        return PdfAVersions.Version3;
                    default:
                        return PdfAVersions.None;
                }
            }

            catch( Exception ex )
            {
                return PdfAVersions.None;
            }
        }

        public static void SetPdfAMetadata( PDFDoc doc, PdfAVersions version, PdfALevel compliance )
        {
            var xmpStr = string.Format(
@"<?xpacket begin=""﻿"" id=""W5M0MpCehiHzreSzNTczkc9d""?>
    <x:xmpmeta xmlns:x=""adobe:ns:meta/"">
        <rdf:RDF xmlns:rdf=""http://www.w3.org/1999/02/22-rdf-syntax-ns#"">
            <rdf:Description rdf:about=""""
                xmlns:pdfaid=""http://www.aiim.org/pdfa/ns/id/"">
                <pdfaid:part>{0}</pdfaid:part>
                <pdfaid:conformance>{1}</pdfaid:conformance>
            </rdf:Description>
        </rdf:RDF>
    </x:xmpmeta>
<?xpacket end=""W5M0MpCehiHzreSzNTczkc9d""?>", (int)version, Enum.GetName( typeof( PdfALevel ), compliance ) );

            var xmp = doc.CreateIndirectStream( Encoding.UTF8.GetBytes( xmpStr ) );
            xmp.PutName( "Type", "Metadata" );
            xmp.PutName( "Subtype", "XML" );

            // Modify the trailer of the document to use the metadata stream.
            doc.GetRoot().Put( "Metadata", xmp );
        }

        public static void AddOutputIntent( PDFDoc doc )
        {
            Obj outintent = doc.CreateIndirectDict();
            outintent.PutName( "Type", "OutputIntent" );
            outintent.PutName( "S", "GTS_PDFA1" );
            outintent.PutString( "OutputConditionIdentifier", "Custom" );

            // Embeds a color profile in the PDF file.
            byte[] icc = null;
            using( var iccFile = SdkResources.Get( SdkResources.sRGB_icc ) )
            {
                icc = PdfNetUtils.ReadFully( iccFile );
            }

            Obj iccStrm;
            using( var flateEncode = new pdftron.Filters.FlateEncode( null ) )
            {
                iccStrm = doc.CreateIndirectStream( icc, flateEncode );
            }

            iccStrm.PutNumber( "N", 3 );

            // Specify the ICC profile stream.
            outintent.Put( "DestOutputProfile", iccStrm );

            // Add output intent dictionary to the Catalog.
            var root = doc.GetRoot();
            var outputIntents = root.FindObj( "OutputIntents" );
            if( outputIntents == null )
            {
                outputIntents = doc.CreateIndirectArray();
                root.Put( "OutputIntents", outputIntents );
            }
            outputIntents.PushBack( outintent );
        }

        public static byte[] CreatePdfA2BBase64EncodedFile( byte[] content, string heading )
        {

            var sectionMargin = 20;
            var paddingToText = 20;
            var pdfPageHeight = 800;
            var lineEndX = 555;
            var lineMargin = 10;

            using( var pdfDoc = new PDFDoc() )
            {
                var pdfPage = pdfDoc.PageCreate( new Rect( 0, 0, 595, 842 ) );
                Page currentPage = null;

                SetPdfAMetadata( pdfDoc, PdfAVersions.Version2, PdfALevel.B );
                AddOutputIntent( pdfDoc );

                NewPage();

                using( var textSystemFont = new System.Drawing.Font( "Arial", 12 ) )
                using( var textFont = pdftron.PDF.Font.CreateCIDTrueTypeFont( pdfDoc, textSystemFont.GetPath(), true, true ) )
                using( var titleSystemFont = new System.Drawing.Font( "Arial", 16, FontStyle.Bold ) )
                using( var titleFont = pdftron.PDF.Font.CreateCIDTrueTypeFont( pdfDoc, titleSystemFont.GetPath(), true, true ) )
                {
                    var headingElement = new TextBlockElement( titleFont, heading, lineEndX )
                    {
                        FontSize = 12,
                        Bold = true,
                        Alignment = HorizontalAlignment.Center,
                        Position = new PointD( sectionMargin, pdfPageHeight ),
                        WordWrap = true,
                        PdfACompliantColorSpace = true,
                        WriteToExistingTextBlock = false //do not write heading on new text block
                    };

                    var content64Element = new TextBlockElement( textFont, System.Convert.ToBase64String( content ), lineEndX )
                    {
                        FontSize = 6,
                        Position = new PointD( sectionMargin, pdfPageHeight + paddingToText ),
                        WordWrap = true,
                        PdfACompliantColorSpace = true,
                        WriteToExistingTextBlock = true //write content on same text block as heading
                    };

                    using( var elementWriter = new ElementWriter() )
                    using( var elementBuilder = new ElementBuilder() )
                    {
                        var y = pdfPageHeight;
                        if( !string.IsNullOrWhiteSpace( heading ) )
                        {
                            var headerTextBlockSize = headingElement.CalculateElementSize( pdfDoc, pdfPage, elementWriter, elementBuilder );
                            headingElement.Position = new PointD( headingElement.Position.X, pdfPageHeight + paddingToText );
                            headingElement.WriteCalculatedElements( pdfDoc, currentPage, elementWriter, elementBuilder );

                            y -= ( int )Math.Ceiling( headerTextBlockSize.Height );
                            y -= lineMargin;
                            content64Element.Position = new PointD( content64Element.Position.X, pdfPageHeight + sectionMargin - lineMargin - ( int )Math.Ceiling( headerTextBlockSize.Height ) );
                        }

                        var b64Size = content64Element.CalculateElementSizeWithFixedCharWidth( pdfDoc, pdfPage, elementWriter, elementBuilder );
                        content64Element.CreateTextBegin( currentPage, elementWriter, elementBuilder, false );
                        if( b64Size.Height > y )
                        {
                            //multiple lines needed by current lines available to write
                            for( var startLine = 0; startLine < content64Element.NumberOfCalculatedLines; )
                            {
                                var linesToWrite = ( int )Math.Max( 1, ( int )Math.Floor( y / content64Element.LineHeight ) );
                                content64Element.WriteCalculatedElements( pdfDoc, currentPage, elementWriter, elementBuilder, startLine, linesToWrite, true );
                                startLine += linesToWrite;
                                if( startLine < content64Element.NumberOfCalculatedLines )
                                {
                                    //still lines to write on next page
                                    content64Element.CreateTextEnd( elementBuilder, elementWriter );
                                    NewPage();
                                    y = pdfPageHeight;
                                    content64Element.Position = new PointD( sectionMargin, pdfPageHeight + paddingToText );
                                    content64Element.CreateTextBegin( currentPage, elementWriter, elementBuilder, false );
                                }
                            }
                        }
                        else
                        {
                            //b64 will fit on page
                            content64Element.WriteCalculatedElements( pdfDoc, currentPage, elementWriter, elementBuilder );
                        }

                        content64Element.CreateTextEnd( elementBuilder, elementWriter );
                    }

                    return pdfDoc.Save( SDFDoc.SaveOptions.e_remove_unused );
                }

                void NewPage()
                {
                    currentPage = pdfDoc.PageCreate( new Rect( 0, 0, 595, 842 ) );
                    pdfDoc.PagePushBack( currentPage );
                }
            }
        }

        public enum PdfAVersions
        {
            None = 0x00,
            Version1 = 0x01,
            Version2 = 0x02,
            Version3 = 0x03
        }

        public enum PdfALevel
        {
            A = 0x00,
            B = 0x01
        }
    }
}

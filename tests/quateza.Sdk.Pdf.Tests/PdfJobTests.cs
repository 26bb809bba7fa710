using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using pdftron.PDF;
using pdftron.SDF;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfAnnotation;
using quateza.Sdk.Pdf.PdfAttachment;
using quateza.Sdk.Pdf.PdfForms;
using quateza.Sdk.Pdf.PdfNavigation;
using quateza.Sdk.Pdf.PdfParser;
using quateza.Sdk.Pdf.PdfSignature;
using quateza.Sdk.Pdf.PdfSignature.Pades;
using quateza.Sdk.Pdf.PdfVerification;
using quateza.Sdk.Pdf.PdfWatermark;
using quateza.Sdk.Pdf.PdfWriter.Elements;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.Types;
using Xunit;

namespace quateza.Sdk.Pdf.Tests
{
    /// <summary>
    /// One test per job of quateza.Sdk.Pdf. PdfDocument, PdfSignature, PrintPdfHelper and the viewer
    /// stop at the licence gate, so the tests drive the classes they hand their work to.
    /// </summary>
    public class PdfJobTests
    {
        [Fact] // 041-25: our build is not signed with the vendor key, so every PdfDocument stops here.
        public void LicenceGateRefusesUnsignedBuild()
        {
            var e = Assert.Throws<TypeInitializationException>(() => new PdfDocument(TestPdf.Bytes(TestPdf.New()), null));
            Assert.IsType<ApplicationException>(e.InnerException);
        }

        [Theory] // 041-01, 041-22: open a password-protected document
        [InlineData("secret", null)]
        [InlineData(null, typeof(PdfReadPasswordIsRequiredException))]
        [InlineData("wrong", typeof(PdfReadPasswordIsInvalidException))]
        public void OpenWithPassword(string password, Type expected)
        {
            PDFDoc doc = TestPdf.New(2);
            var handler = new SecurityHandler();
            handler.ChangeUserPassword("secret");
            doc.SetSecurityHandler(handler);
            byte[] encrypted = TestPdf.Bytes(doc);

            if (expected != null)
                Assert.Throws(expected, () => PdfNetUtils.CreatePdfDoc(encrypted, password));
            else
                Assert.Equal(2, PdfNetUtils.CreatePdfDoc(encrypted, password).GetPageCount());
        }

        [Fact] // 041-05, 041-06: create, parse, fill, clear and lock form fields
        public void FormsAreCreatedFilledAndParsed()
        {
            PDFDoc doc = TestPdf.New();
            var font = new FontSettings { FontName = PdfNetUtils.StandardFontHelvetica, FontSize = 10, TextColor = Color.Black, Align = HorizontalAlignment.Left };
            new PdfFormsCreator().InsertFields(doc, new List<PdfForm>
            {
                new PdfFormTextField { Id = "name", PageNumber = 1, Position = new PointF(72, 600), Size = new SizeF(200, 20), FontSettings = font },
                new PdfFormCheckBox { Id = "agree", PageNumber = 1, Position = new PointF(72, 560), Size = new SizeF(12, 12), ExportValue = "Yes" },
                new PdfFormRadioButton { GroupName = "colour", ExportValue = "red", PageNumber = 1, Position = new PointF(72, 520), Size = new SizeF(12, 12) },
                new PdfFormRadioButton { GroupName = "colour", ExportValue = "blue", PageNumber = 1, Position = new PointF(100, 520), Size = new SizeF(12, 12) },
            });

            var filler = new PdfFormsFiller(doc);
            filler.SetFormFields(new List<PdfFormFieldValue>
            {
                new PdfFormFieldValueString { Key = "name", Value = "Jane Doe" },
                new PdfFormFieldValueBool { Key = "agree", Value = true },
            }, false);
            Assert.Equal("Jane Doe", doc.GetField("name").GetValueAsString());
            Assert.True(doc.GetField("agree").GetValueAsBool());

            List<PdfForm> parsed = PdfFormsParser.ParsePdfDocument(doc);
            Assert.Contains(parsed, f => f is PdfFormTextField t && t.Id == "name" && t.Value == "Jane Doe");
            Assert.Equal(2, parsed.OfType<PdfFormRadioButton>().Count());
            Assert.Equal(new[] { "red", "blue" }, parsed.OfType<PdfFormRadioButton>().Select(r => r.ExportValue));

            filler.ClearFields(new List<string> { "name" });
            filler.SetAllFieldsReadonly();
            Assert.True(string.IsNullOrEmpty(doc.GetField("name").GetValueAsString()));
            Assert.True(doc.GetField("agree").GetFlag(Field.Flag.e_read_only));
        }

        [Fact] // error path of 041-05: an unknown field
        public void FillingAnUnknownFieldThrows()
        {
            var values = new List<PdfFormFieldValue> { new PdfFormFieldValueString { Key = "missing", Value = "x" } };
            Assert.Throws<PdfFormsFillingFieldNotFoundException>(() => new PdfFormsFiller(TestPdf.New()).SetFormFields(values, false));
        }

        [Fact] // error path of 041-06: a field on a page the document does not have
        public void FieldOnMissingPageThrows()
        {
            var field = new PdfFormCheckBox { Id = "late", PageNumber = 3, Size = new SizeF(12, 12), ExportValue = "Yes" };
            Assert.Throws<PdfPageDoesNotExistException>(() => new PdfFormsCreator().InsertFields(TestPdf.New(), new List<PdfForm> { field }));
        }

        [Fact] // 041-07, 041-09, 041-13: fill, add a signature field, sign in two steps, verify (also with pdfsig)
        public void FilledDocumentIsSignedAndVerifies()
        {
            PDFDoc doc = TestPdf.New(1, "Contract");
            var font = new FontSettings { FontName = PdfNetUtils.StandardFontHelvetica, FontSize = 10, TextColor = Color.Black };
            var name = new PdfFormTextField { Id = "name", PageNumber = 1, Position = new PointF(72, 600), Size = new SizeF(200, 20), FontSettings = font };
            var field = new SignatureField { Name = "Signature1", PositionPage = 1, PositionLowerLeft = new PointD(300, 100), PositionUpperRight = new PointD(500, 160) };
            new PdfFormsCreator().InsertFields(doc, new List<PdfForm> { name, field.ToPdfForm() });
            new PdfFormsFiller(doc).SetFormFields(new List<PdfFormFieldValue> { new PdfFormFieldValueString { Key = "name", Value = "Jane Doe" } }, false);
            Assert.False(PdfVerifier.ParseSignatureField(doc, doc.GetField("Signature1"), false).Signed);

            byte[] signed = Sign(TestPdf.Bytes(doc), "Approval", null);

            PdfVerificationResult result = PdfVerifier.VerifySignatures(signed, null).Single();
            Assert.Equal(quateza.Sdk.Signing.Common.Verification.SignatureIntegrity.Ok, result.Integrity);
            Assert.Equal("Widget", TestPdf.Open(signed).GetField("Approval").GetSDFObj().FindObj("Subtype").GetName());

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            File.WriteAllBytes(file, signed);
            var pdfsig = Process.Start(new ProcessStartInfo("pdfsig", file) { UseShellExecute = false, RedirectStandardOutput = true });
            string report = pdfsig.StandardOutput.ReadToEnd();
            pdfsig.WaitForExit();
            File.Delete(file);
            Assert.Contains("Signature Validation: Signature is Valid.", report);
        }

        [Fact] // 041-13: the prepared hash result is kept between the two steps by serializing it; the hash to sign and the document hash stay apart
        public void PreparedHashResultSerializesBothHashes()
        {
            SignaturePreparationResultHash prepared = Prepare(TestPdf.Bytes(TestPdf.New()), "Approval", null);
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, prepared);
            stream.Position = 0;
            var restored = (SignaturePreparationResultHash)formatter.Deserialize(stream);

            Assert.Equal(prepared.Hash, restored.Hash);
            Assert.Equal(prepared.DocumentHash, restored.DocumentHash);
        }

        [Fact] // 041-11: a field lock keeps the listed field from being signed later
        public void LockedFieldCannotBeSignedAgain()
        {
            var fieldLock = new PdfSignatureLock { LockAction = PdfSignatureLock.LockActions.Include, Fields = new List<string> { "Second" } };

            byte[] signed = Sign(TestPdf.Bytes(TestPdf.New()), "First", fieldLock);

            PDFDoc reopened = TestPdf.Open(signed);
            Assert.Equal(new[] { "Second" }, PdfSignatureLock.FromExistingField(reopened.GetField("First").GetSDFObj()).Fields);
            Assert.Throws<LockedDocumentException>(() => Sign(signed, "Second", null));
        }

        [Fact] // 041-10: document timestamp from the TSA stand-in
        public void DocumentTimestampIsAdded()
        {
            using (var tsa = new TimestampAuthority.TimestampAuthorityServer(TestPdf.FreePort()).Start())
            {
                var configuration = new quateza.Sdk.Signing.Common.Timestamping.SignatureTimestampConfiguration
                {
                    TimestampRequester = new quateza.Sdk.Signing.Common.Timestamping.BasicAuthenticationTimeStampRequester(new Uri(tsa.Url), null, null, null, null),
                    SkipTimestampTokenCertificateVerification = true,
                };
                byte[] stamped = new DocumentTimestamp(TestPdf.Bytes(TestPdf.New()), null, true)
                    .AddDocumentTimestamp(configuration, quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha256, "Timestamp1", false);

                PdfVerificationResult result = PdfVerifier.VerifySignatures(stamped, null).Single();
                Assert.Equal("ETSI.RFC3161", result.Filter);
                Assert.Equal(quateza.Sdk.Signing.Common.Verification.SignatureIntegrity.Ok, result.Integrity);
            }
        }

        [Fact] // 041-12: long-term validation data in the DSS
        public void DssDictionaryHoldsTheCertificates()
        {
            PDFDoc doc = TestPdf.New();
            new PadesLtv(doc).AddDSSDictionary(new List<System.Security.Cryptography.X509Certificates.X509Certificate2> { TestPdf.Signer }, new List<byte[]>(), new List<byte[]>());

            var dss = new PadesLtv(TestPdf.Open(TestPdf.Bytes(doc))).GetDssDictionary();
            Assert.Equal(TestPdf.Signer.Thumbprint, dss.Certificates.Single().Thumbprint);
        }

        [Fact] // 041-15: ink annotation from strokes
        public void FreehandAnnotationIsAdded()
        {
            PDFDoc doc = TestPdf.New();
            var stroke = new FreehandAnnotationStroke(new List<PointD> { new PointD(100, 100), new PointD(150, 140), new PointD(200, 110) });
            new FreehandAnnotationConfiguration(1, Color.Blue, 2, new List<FreehandAnnotationStroke> { stroke }).AddAnnotationToPdf(doc);

            Assert.Equal(Annot.Type.e_Ink, doc.GetPage(1).GetAnnot(0).GetType());
        }

        [Fact] // 041-15: typewriter annotation; its rich text is kept in RC
        public void TypewriterAnnotationIsAdded()
        {
            PDFDoc doc = TestPdf.New();
            var font = new TypewriterAnnotationFont(Color.Black, PdfNetUtils.StandardFontHelvetica, 10, false, false);
            new TypewriterAnnotationConfiguration(1, new PointD(100, 100), null, "Hello", HorizontalAlignment.Left, font, "t").AddAnnotationToPdf(doc);

            Assert.Contains("<span>Hello</span>", doc.GetPage(1).GetAnnot(0).GetSDFObj().FindObj("RC")?.GetAsPDFText());
        }

        [Theory] // error paths of 041-15
        [InlineData(false, typeof(FreehandAnnotationMissingStrokesException))]
        [InlineData(true, typeof(PdfPageDoesNotExistException))]
        public void FreehandAnnotationErrors(bool withStrokes, Type expected)
        {
            var strokes = withStrokes ? new List<FreehandAnnotationStroke> { new FreehandAnnotationStroke(new List<PointD> { new PointD(1, 1), new PointD(5, 5) }) } : new List<FreehandAnnotationStroke>();
            Assert.Throws(expected, () => new FreehandAnnotationConfiguration(withStrokes ? 4 : 1, Color.Blue, 2, strokes).AddAnnotationToPdf(TestPdf.New()));
        }

        [Fact] // 041-16: embedded attachment
        public void AttachmentIsAddedAndExtracted()
        {
            PDFDoc doc = TestPdf.New();
            AttachmentWriter.AddAttachment(doc, "notes.txt", "Notes", new byte[] { 1, 2, 3 });

            PdfAttachmentInformation attachment = AttachmentWriter.GetAttachmentInformation(TestPdf.Open(TestPdf.Bytes(doc))).Single();
            Assert.Equal("notes.txt", attachment.Name);
            Assert.Equal(new byte[] { 1, 2, 3 }, attachment.Data);

            PDFDoc cyrillic = TestPdf.New();
            AttachmentWriter.AddAttachment(cyrillic, "\u0444\u0430\u0439\u043b.txt", null, new byte[] { 4 });
            Assert.Equal("\u0444\u0430\u0439\u043b.txt", AttachmentWriter.GetAttachmentInformation(TestPdf.Open(TestPdf.Bytes(cyrillic))).Single().Name);
        }

        [Fact] // 041-17: hyperlink annotation
        public void HyperlinkIsParsed()
        {
            PDFDoc doc = TestPdf.New();
            var link = pdftron.PDF.Annots.Link.Create(doc, new Rect(72, 700, 200, 720), pdftron.PDF.Action.CreateURI(doc, "https://example.org"));
            doc.GetPage(1).AnnotPushBack(link);
            Obj goTo = doc.CreateIndirectDict(); // an XYZ destination that gives only left: top and zoom stay as they are
            goTo.PutName("S", "GoTo");
            Obj dest = goTo.PutArray("D");
            dest.PushBack(doc.GetPage(1).GetSDFObj());
            dest.PushBackName("XYZ");
            dest.PushBackNumber(72);
            doc.GetPage(1).AnnotPushBack(pdftron.PDF.Annots.Link.Create(doc, new Rect(72, 650, 200, 670), new pdftron.PDF.Action(goTo)));

            List<PdfLink> links = LinkParser.ParseLinks(doc, true, true);
            PdfLink parsed = links.Single(l => l.LinkTarget is LinkTargetHyperlink);
            Assert.Equal("https://example.org", ((LinkTargetHyperlink)parsed.LinkTarget).Uri);
            Assert.Equal(1, parsed.LinkOrigin.PageNumber);
            TargetPosition position = ((LinkTargetLocation)links.Single(l => l.LinkTarget is LinkTargetLocation).LinkTarget).TargetPosition;
            Assert.Equal(72f, position.Left);
            Assert.Null(position.Top);
            Assert.Null(position.Zoom);
        }

        [Fact] // 041-18: sig strings found in the text, their parameters read, and the strings removed
        public void SigStringIsParsedAndRemoved()
        {
            PDFDoc doc = TestPdf.New(1, "Please sign: {sig;w=10;h=2}");
            ParseResultCollection<ParseResult> found = new FieldParser(doc).ParseDocument(new List<ParsePattern> { new ParsePattern("{", "}") });

            SigStringParseResult sigString = found.ToSigSigStringParseResultCollection().Single();
            Assert.Equal(1, sigString.PageNumber);
            Assert.Equal("10", sigString.Parameters["w"].Single());

            new FieldRemover<ParseResult>(doc).RemoveFields(found, null);
            RectangleD box = sigString.BoundingBox;
            using (var draw = new PDFDraw())
            {
                draw.SetDPI(72);
                Bitmap page = draw.GetBitmap(TestPdf.Open(TestPdf.Bytes(doc)).GetPage(1));
                for (int x = (int)box.X; x < box.Right; x++)
                    for (int y = (int)box.Y; y < box.Bottom; y++)
                        Assert.True(page.GetPixel(x, page.Height - 1 - y).GetBrightness() > 0.8f);
            }
        }

        [Fact] // 041-18: markers of two characters are found whole, not as any one of their characters
        public void SigStringMarkersOfTwoCharactersAreFoundWhole()
        {
            PDFDoc doc = TestPdf.New(1, "Sign {here}: {{sig;w=10}}");
            ParseResult found = new FieldParser(doc).ParseDocument(new List<ParsePattern> { new ParsePattern("{{", "}}") }).Single();
            Assert.Equal("sig;w=10", found.Value);
        }

        [Fact] // 041-18: a start marker left open on a long line is no match, found at once (no endless backtracking)
        public void AnOpenMarkerOnALongLineIsNoMatch()
        {
            string pattern = ParseResultCollection<ParseResult>.GenerateRegExForPatterns(new List<ParsePattern> { new ParsePattern("{", "}") }).ToString();
            Assert.False(new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.None, TimeSpan.FromSeconds(5)).IsMatch("Please sign {sig;w=10;h=2 on the line below, thank you"));
        }

        [Fact] // 041-18: the right-to-left check reads its shipped template; the stand-in keeps the stored order, so no flip
        public void RtlCheckAnswersAndKeepsTheSetting()
        {
            pdftron.PDFNet.Initialize(string.Empty); // the check opens no test document, so nothing else starts the engine
            FieldParser.FlipSigStringRtlOrder = true;
            try
            {
                Assert.False(FieldParser.CheckFlipSigStringRtlOrder());
                Assert.True(FieldParser.FlipSigStringRtlOrder);
            }
            finally
            {
                FieldParser.FlipSigStringRtlOrder = false;
            }
        }

        [Fact] // 041-18: a flipped right-to-left value keeps its digits in reading order
        public void FlippedRightToLeftValueKeepsItsDigits()
        {
            Assert.Equal("\u05E9\u05DC\u05D5\u05DD 12", quateza.Sdk.Pdf.PdfParser.Internal.StringUtils.FlipRtlCharacterSequences("12 \u05DD\u05D5\u05DC\u05E9"));
        }

        [Fact] // 041-19: writer elements on a page
        public void WriterElementsAreDrawn()
        {
            PDFDoc doc = TestPdf.New();
            Page page = doc.GetPage(1);
            var font = pdftron.PDF.Font.Create(doc, pdftron.PDF.Font.StandardType1Font.e_helvetica);
            var elements = new AbstractBaseElement[]
            {
                new TextBlockElement(font, "Written by the PDF writer", 300) { Position = new PointD(72, 500) },
                new ImageElement(TestPdf.Image(), 40, 20, 72, 450),
                new LineElement(200, 1, 72, 400),
            };
            foreach (var element in elements)
                element.DrawToPage(doc, page, new ElementWriter(), new ElementBuilder());

            Assert.Contains("Written by the PDF writer", TestPdf.Text(TestPdf.Open(TestPdf.Bytes(doc))));
        }

        [Fact] // 041-20: text and image watermarks; the image one as an unlicensed save stamps Watermark.png
        public void WatermarksAreStamped()
        {
            PDFDoc doc = TestPdf.New();
            var watermarker = new PdfWatermarker(doc);
            watermarker.AddTextWatermarkToPdf(new PdfWatermarkConfiguration(), "CONFIDENTIAL", PdfNetUtils.StandardFontHelvetica, 0, Color.Red, true, false, false);
            using (Bitmap unlicensed = SdkResources.GetImage("Watermark.png"))
                watermarker.AddImageWatermarkToPdf(new PdfWatermarkConfiguration { Positioning = PdfWatermarkPosition.Absolute, XInPoints = 10, YInPoints = 10, IsBackground = true, SizeRelativeToPageSize = 0.5f, Opacity = 1f }, unlicensed);

            PDFDoc stamped = TestPdf.Open(TestPdf.Bytes(doc));
            Assert.Contains("CONFIDENTIAL", TestPdf.Text(stamped));
            using (var draw = new PDFDraw())
            {
                // the image lies 10 pt from the lower left corner, 297.5 x 59.5 pt: its red frame crosses the row 40 pt up
                draw.SetDPI(72);
                Bitmap page = draw.GetBitmap(stamped.GetPage(1));
                Assert.Contains(Enumerable.Range(10, 297), x => page.GetPixel(x, page.Height - 40).R > 150 && page.GetPixel(x, page.Height - 40).G < 100);
            }
        }

        [Fact] // 041-21: PDF/A metadata and output intent
        public void PdfAMetadataIsWrittenAndRead()
        {
            PDFDoc doc = TestPdf.New();
            PdfAUtils.SetPdfAMetadata(doc, PdfAUtils.PdfAVersions.Version2, PdfAUtils.PdfALevel.B);
            PdfAUtils.AddOutputIntent(doc);

            PDFDoc reopened = TestPdf.Open(TestPdf.Bytes(doc));
            Assert.Equal(PdfAUtils.PdfAVersions.Version2, PdfAUtils.GetPdfAVersion(reopened));
            Assert.NotNull(reopened.GetRoot().FindObj("OutputIntents"));
        }

        [Fact] // 041-23: conversion needs the PdfConversion licence, which this build does not have
        public void ConversionIsRefusedWithoutLicence()
        {
            var e = Assert.ThrowsAny<Exception>(() => PdfConversion.DocumentConversion.ConvertDocument(new byte[] { 1 }, "png").GetAwaiter().GetResult());
            Assert.IsType<PdfConversionNotAllowedBySdkLicenseException>(e);
        }

        [Fact] // 041-14: biometric data must be one of the known containers before it is signed in
        public void UnknownBiometricContainerIsRejected()
        {
            var information = new SignatureInformation { EncryptedBiometricSignatureContainer = PdfSignatureXmlContainer.FromXmlString("<Unknown/>") };
            Assert.Throws<InvalidSignatureDataContainerException>(() => Sign(TestPdf.Bytes(TestPdf.New()), "Bio", null, information));
        }

        private static byte[] Sign(byte[] pdf, string fieldName, PdfSignatureLock fieldLock, SignatureInformation information = null)
        {
            SignaturePreparationResultHash prepared = Prepare(pdf, fieldName, fieldLock, information);
            var finalization = new SignatureFinalizationConfigurationHash(prepared)
            {
                Signature = TestPdf.Signer.GetRSAPrivateKey().SignHash(prepared.Hash, System.Security.Cryptography.HashAlgorithmName.SHA256, System.Security.Cryptography.RSASignaturePadding.Pkcs1)
            };
            return new SignatureFinalization().FinalizeSignature(finalization);
        }

        private static SignaturePreparationResultHash Prepare(byte[] pdf, string fieldName, PdfSignatureLock fieldLock, SignatureInformation information = null)
        {
            var configuration = new SignaturePreparationConfiguration
            {
                ExistingSignatureFieldName = fieldName,
                SignatureInformation = information ?? new SignatureInformation { Reason = "Agreed" },
                PdfSignatureLock = fieldLock,
            };
            var certificate = new SignatureCryptographicDataCertificate { SigningCertificate = TestPdf.Signer, HashAlgorithm = quateza.Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms.Sha256 };
            return (SignaturePreparationResultHash)new SignaturePreparation(pdf, null, true, null).PrepareSignature(configuration, certificate, true);
        }
    }
}

using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using pdftron;
using pdftron.PDF;
using pdftron.SDF;

namespace quateza.Sdk.Pdf.Tests
{
    /// <summary>
    /// Test documents and a self-made signing certificate. The engine stand-in is started here, as
    /// PdfDocument's static constructor would do it after the licence gate.
    /// </summary>
    internal static class TestPdf
    {
        public static readonly X509Certificate2 Signer = SelfSigned();

        static TestPdf()
        {
            PDFNet.Initialize(string.Empty);
        }

        /// <summary>A document of A4 pages; each line of text goes on the first page, one below the other.</summary>
        public static PDFDoc New(int pages = 1, params string[] lines)
        {
            var doc = new PDFDoc();
            for (int i = 0; i < pages; i++)
            {
                Page page = doc.PageCreate(new Rect(0, 0, 595, 842));
                if (i == 0 && lines.Length > 0)
                {
                    var builder = new ElementBuilder();
                    var writer = new ElementWriter();
                    writer.Begin(page);
                    writer.WriteElement(builder.CreateTextBegin(pdftron.PDF.Font.Create(doc, pdftron.PDF.Font.StandardType1Font.e_helvetica), 12));
                    for (int l = 0; l < lines.Length; l++)
                    {
                        Element run = builder.CreateTextRun(lines[l]);
                        run.SetTextMatrix(1, 0, 0, 1, 72, 700 - 20 * l);
                        writer.WriteElement(run);
                    }
                    writer.WriteElement(builder.CreateTextEnd());
                    writer.End();
                }
                doc.PagePushBack(page);
            }
            return doc;
        }

        public static byte[] Bytes(PDFDoc doc) => doc.Save(SDFDoc.SaveOptions.e_linearized);

        public static PDFDoc Open(byte[] bytes) => PdfNetUtils.CreatePdfDoc(bytes, null);

        public static string Text(PDFDoc doc, int page = 1)
        {
            var extractor = new TextExtractor();
            extractor.Begin(doc.GetPage(page));
            return extractor.GetAsText(false);
        }

        public static Bitmap Image()
        {
            var bitmap = new Bitmap(40, 20);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(Color.SteelBlue);
            return bitmap;
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static X509Certificate2 SelfSigned()
        {
            var random = new SecureRandom();
            var keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair keys = keyGenerator.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(new X509Name("CN=PDF Test Signer"));
            generator.SetSubjectDN(new X509Name("CN=PDF Test Signer"));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(keys.Public);
            var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", keys.Private));
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("key", new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(certificate) });
            using (var stream = new MemoryStream())
            {
                store.Save(stream, "test".ToCharArray(), random);
                return new X509Certificate2(stream.ToArray(), "test", X509KeyStorageFlags.Exportable);
            }
        }
    }
}

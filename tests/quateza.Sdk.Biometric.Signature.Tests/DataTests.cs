using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using quateza.Sdk.Biometric.BiometricServer;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline;
using quateza.Sdk.Biometric.Signature.Rendering.StepOver;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.IsoIec19794;
using quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common;
using quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2007;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Biometric.Signature.Types.Signature.Processing;
using Xunit;
using static quateza.Sdk.Signing.XmlDSig;

namespace quateza.Sdk.Biometric.Signature.Tests
{
    /// <summary>The signature data containers (029-05…10, 029-22) on the test device's signature.</summary>
    public class DataTests
    {
        private static readonly SignatureDataContainer Sample = Pad.Sample();

        [Theory]
        [InlineData(0, false)]      // 16 bit values
        [InlineData(40000, false)]  // times beyond 16 bit
        [InlineData(0, true)]       // with the z axis
        public void XmlKeepsThePackets(int timeOffset, bool zAxis)
        {
            var container = new SignatureDataContainer(Sample);
            container.DeviceInformation.zAxis.Supported = zAxis;
            foreach (var p in container.SignaturePackets) { p.Time += timeOffset; p.Z = (short)(zAxis ? 7 : 0); }

            var back = SignatureDataContainer.FromXmlString(container.ToXmlDocument().OuterXml);

            Assert.Equal(container.SignaturePackets.Select(p => (p.X, p.Y, p.Pressure, p.Time, p.Z)), back.SignaturePackets.Select(p => (p.X, p.Y, p.Pressure, p.Time, p.Z)));
            Assert.Equal(container.DeviceInformation.SignatureArea.Size, back.DeviceInformation.SignatureArea.Size);
            Assert.Equal(1023, back.DeviceInformation.Pressure.Maximum);
        }

        [Fact]
        public void RawXmlKeepsTimesBeyond32Bits()
        {
            var raw = RawSignatureDataContainer.FromSignatureDataContainer(Sample);
            raw.SignaturePackets[0].DeviceTime = 3000000000;   // an unsigned 32 bit device clock
            raw.SignaturePackets[1].TimerTime = 1700000000000; // milliseconds since 1970

            var back = RawSignatureDataContainer.FromXmlString(raw.ToXmlDocument().OuterXml);

            Assert.Equal(raw.SignaturePackets.Select(p => (p.X, p.Y, p.Pressure, p.DeviceTime, p.TimerTime)), back.SignaturePackets.Select(p => (p.X, p.Y, p.Pressure, p.DeviceTime, p.TimerTime)));
        }

        [Fact]
        public void IsoIec19794ExportAndImport()
        {
            byte[] v2007 = Sample.ToIsoIec19794v2007FullFormat().ToBytes();
            byte[] v2014 = Sample.ToIsoIec19794v2014FullFormat().ToBytes();

            Assert.Equal(IsoIec19794Versions.IsoIec19794V2007, IsoIec19794VersionSelector.DetectVersion(v2007));
            Assert.Equal(IsoIec19794Versions.IsoIec19794V2014, IsoIec19794VersionSelector.DetectVersion(v2014));
            var from2007 = SignatureDataContainer.FromIsoIec19794v2007FullFormat(IsoIec19794v2007Signature.FromBytes(v2007), null, null);
            Assert.Equal(Sample.SignaturePackets.Length, from2007.SignaturePackets.Length);
            Assert.Equal(Sample.SignaturePackets.Select(p => p.Pressure), from2007.SignaturePackets.Select(p => p.Pressure));
            Assert.ThrowsAny<Exception>(() => IsoIec19794v2007Signature.FromBytes(v2007.Take(20).ToArray()));
        }

        [Fact]
        public void ConstantTimeDeltaMayStandInEachPoint()
        {
            // a fixed rate of 200 time units a second, the constant delta of one unit also given in each point
            var signature = Sample.ToIsoIec19794v2007FullFormat();
            signature.Channels.Remove(IsoIec19794Channel.T);
            signature.Channels[IsoIec19794Channel.DT] = new IsoIec19794ChannelDescription { Channel = IsoIec19794Channel.DT,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double> { { IsoIec19794ChannelAttribute.ScalingValue, 200 }, { IsoIec19794ChannelAttribute.Const, 1 } } };
            foreach (var point in signature.Body.SamplePoints) { point.Properties.Remove(IsoIec19794Channel.T); point.Properties[IsoIec19794Channel.DT] = 1; }

            var imported = SignatureDataContainer.FromIsoIec19794v2007FullFormat(IsoIec19794v2007Signature.FromBytes(signature.ToBytes()), null, null);
            Assert.Equal(new[] { 0, 5, 10 }, imported.SignaturePackets.Take(3).Select(p => p.Time));
            signature.Body.SamplePoints[1].Properties[IsoIec19794Channel.DT] = 2;
            Assert.Throws<IsoIec19794Exception>(() => signature.Validate());
        }

        [Fact]
        public void EncryptedForTheBiometricCertificate()
        {
            var encrypted = EncryptedSignatureDataContainer.FromXmlString(Sample.Encrypt().ToXmlDocument().OuterXml);
            Assert.Equal(Sample.SignaturePackets.Select(p => p.Y), encrypted.Decrypt(Pad.Key()).SignaturePackets.Select(p => p.Y));

            var bioData = BioDataEncryptor.EncryptBioData(Sample, new[] { Pad.Key() }, Digests.Sha256);
            var decrypted = BioDataEncryptor.DecryptBioData(bioData, Pad.Key());
            Assert.True(BioDataEncryptor.VerifySignatureDataContainerIntegrity(decrypted, bioData));
            decrypted.SignaturePackets[0].X++;
            Assert.False(BioDataEncryptor.VerifySignatureDataContainerIntegrity(decrypted, bioData));

            Assert.ThrowsAny<Exception>(() => encrypted.Decrypt(new System.Security.Cryptography.X509Certificates.X509Certificate2(Pad.Key().RawData)));
        }

        [Fact]
        public void StepOverContainerDecryptsWithTheDocumentHash()
        {
            // records of a counter and two packets (stroke, x, y, pressure as UInt16), each packet block
            // AES-256 with the session key, the session key AES-256 with the document hash, then RSA
            byte[] plain = { 1, 1, 0, 100, 0, 200, 0, 50, 0, 1, 0, 110, 0, 210, 0, 60, 0, 2, 2, 0, 44, 1, 100, 0, 70, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            byte[] sessionKey = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            byte[] encrypted = Enumerable.Range(0, 2).SelectMany(r => plain.Skip(r * 17).Take(1).Concat(Ecb(sessionKey, plain.Skip(r * 17 + 1).Take(16).ToArray()))).ToArray();
            byte[] aesKey = ((RSA)Pad.Key().PublicKey.Key).Encrypt(Ecb(((HashBinding)Pad.Binding).Hash, sessionKey), RSAEncryptionPadding.Pkcs1);
            string xml = "<StepOverSignatureDataContainer><EncryptedSignatureData>" + Convert.ToBase64String(encrypted) + "</EncryptedSignatureData>"
                + "<EncryptionPublicKey>AA==</EncryptionPublicKey><EncryptedAESKey>" + Convert.ToBase64String(aesKey) + "</EncryptedAESKey>"
                + "<NotaryInfo>CN=DO_NOT_USE_FOR_PROD-SignatureReaderTool</NotaryInfo><RenderingSize>200,100</RenderingSize>"
                + "<RenderingPixels>" + Convert.ToBase64String(new byte[] { 10, 0, 20, 0, 59, 0, 69, 0 }) + "</RenderingPixels>"
                + "<SignatureAreaLocationInPointsFromLowerLeft>0,0</SignatureAreaLocationInPointsFromLowerLeft><SignatureAreaSizeInPoints>100,50</SignatureAreaSizeInPoints>"
                + new SignatureDataContainer(Sample) { Binding = Pad.Binding }.ToXmlDocument().DocumentElement.OuterXml + "</StepOverSignatureDataContainer>";

            var container = StepOverSignatureDataContainer.FromXmlString(xml);
            var decrypted = container.Decrypt(Pad.Key(), Pad.Key());

            Assert.Equal(plain, container.DecryptedSignatureData);
            // y from the top of the signature area (1000), a pen-up packet between the strokes, 2 ms a packet
            Assert.Equal(new[] { (100, 800, 50, 2), (110, 790, 60, 4), (110, 790, 0, 4), (300, 900, 70, 6) },
                decrypted.SignaturePackets.Select(p => (p.X, p.Y, (int)p.Pressure, p.Time)));
            var size = container.GetSignatureRealSize();
            Assert.Equal((new PointF(5, 15), new SizeF(25, 25), new SizeF(100, 50)), (size.PhysicalPosition, size.PhysicalSize, size.DevicePhysicalSize));
            Assert.Equal("72ACB597FE4FB01AEAB7F0556BDE9205B01396F4", container.MapNotaryInfoToCertificateInfo().Thumbprint);
            // other notary infos are searched for hidden markers (EmbeddedStrings), and writing names an attribute by one
            Assert.Null(StepOverSignatureDataContainer.FromXmlString(xml.Replace("DO_NOT_USE_FOR_PROD-SignatureReaderTool", "Notary")).MapNotaryInfoToCertificateInfo());
            Assert.Throws<XmlException>(() => container.ToXmlDocument());
            Assert.Throws<SignatureDataXmlParseFailedException>(() => StepOverSignatureDataContainer.FromXmlString(xml.Replace("RenderingSize>", "Size>")));
        }

        [Fact]
        public void SignotecContainerGivesTheDocumentHash()
        {
            string xml = "<SignotecSignatureDataContainer version=\"1.1\"><EncryptedSignatureData>0A1B</EncryptedSignatureData>"
                + "<EncryptionCertificateIdentifier>CN=Pad (Test) (0A1B)</EncryptionCertificateIdentifier>"
                + new SignatureDataContainer(Sample) { Binding = Pad.Binding }.ToXmlDocument().DocumentElement.OuterXml + "</SignotecSignatureDataContainer>";

            var container = SignotecSignatureDataContainer.FromXmlString(xml);
            var binding = container.EncryptedSignatureDataContainer.Decrypt(Pad.Key()).Binding;

            Assert.Equal(((HashBinding)Pad.Binding).Hash, SignotecSignatureDataContainer.ExtractDocumentHash(binding).Hash);
            Assert.Equal(((HashBinding)Pad.Binding).Hash, SignotecSignatureDataContainer.ExtractDocumentHash(new MultiBinding { Bindings = { binding } }).Hash);
            Assert.Equal(SHA512.Create().ComputeHash(new byte[] { 0, 1, 2, 3 }), SignotecSignatureDataContainer.ExtractDocumentHash(null).Hash);
            Assert.Equal(("CN=Pad (Test)", "0A1B"), (container.GetSubjectFromCertificateIdentifier(), container.GetSerialNumberFromCertificateIdentifier()));
            Assert.Throws<SignatureDataXmlParseFailedException>(() => SignotecSignatureDataContainer.FromXmlString(xml.Replace("EncryptionCertificateIdentifier>", "Identifier>")));
        }

        private static byte[] Ecb(byte[] key, byte[] data)
        {
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB; aes.Padding = PaddingMode.None; aes.Key = key;
                return aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            }
        }

        [Fact]
        public void RawPacketsBecomeStrokes()
        {
            var raw = Sample.SignaturePackets.Select((p, i) => new RawSignaturePacket { X = p.X, Y = p.Y, Pressure = p.Pressure, TimerTime = p.Time }).ToList();
            var packets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(raw, false);

            Assert.Equal(3, SignatureDataProcessing.ConvertSignaturePacketsToStrokes(packets).Count);
            Assert.Equal(raw.Count, SignatureDataProcessing.ConvertStrokesToRawSignaturePackets(SignatureDataProcessing.ConvertRawSignaturePacketsToStrokes(raw)).Count);
            Assert.True(SignaturePlausibilityCheck.CheckSignaturePlausibility(Sample));
            Assert.True(new SignatureComplexityCheck(Sample).GetComplexity() > 1);
            SignatureDataProcessing.CheckSignaturePlausibility(Sample.DeviceInformation, raw, false);

            var outside = new SignatureDataContainer(Sample);
            outside.SignaturePackets[3].X = 5000;
            var error = Assert.Throws<SignaturePlausibilityException>(() => new PreProcessing().Process(outside));
            Assert.Contains("out of bounds", error.Message);
        }

        [Fact]
        public void DotIsOfTheLowestComplexityAndDrawn()
        {
            var dot = Pad.Sample();
            dot.SignaturePackets = dot.SignaturePackets.Where(p => p.Pressure > 0).Take(1).ToArray();

            var check = new SignatureComplexityCheck(dot);
            Assert.Equal(1, check.GetComplexity());
            Assert.True(check.IsComplex(1));
            using (var image = new BezierSplineSignatureRenderer(dot).RenderSignatureOnly(300, 150, Color.Black, Color.White, 3, PressureMode.None))
                Assert.Equal(new Size(300, 150), image.Size);
        }

        [Theory]
        [InlineData(0)]     // pen down from the first packet
        [InlineData(1)]     // one hovering packet first
        public void EachCornerOfAZigzagIsOneSharp(int hover)
        {
            // four strokes of 20 packets, each turning with one slow step
            var zigzag = Pad.Sample();
            int x = 100, y = 100;
            zigzag.SignaturePackets = Enumerable.Range(-hover, 80 + hover).Select(i =>
            {
                int step = i < 0 ? 0 : i % 20 == 0 ? 2 : 20;
                x += step; y += i / 20 % 2 == 0 ? step : -step;
                return new SignaturePacket { X = x, Y = y, Pressure = (short)(i < 0 ? 0 : 500), Time = 5 * (i + hover) };
            }).ToArray();

            var check = new SignatureComplexityCheck(zigzag);
            check.GetComplexity();
            Assert.Equal(3, check.LastCalculatedComplexityObject.Sharps);
        }

        [Fact]
        public void BezierSplineRendererDrawsTheStrokes()
        {
            var renderer = new BezierSplineSignatureRenderer(Sample) { RenderQuality = RenderQuality.High };
            using (var only = renderer.RenderSignatureOnly(300, 150, Color.Black, Color.White, 3, PressureMode.None))
            using (var onTablet = renderer.RenderSignatureOnTablet(300, 150, Color.Black, Color.White, 3, PressureMode.None))
            {
                Assert.True(Pad.Ink(only) > 500);
                Assert.True(Pad.Ink(onTablet) > 200 && Pad.Ink(onTablet) < Pad.Ink(only));
            }
        }

        [Fact]
        public void StepOverRendererDrawsThePadPixelsWithThePen()
        {
            // a stroke from (20, 30) to (40, 30) on a 100 x 60 pad; the optimizer's canvas is a pen width larger
            byte[] pixels = Enumerable.Range(20, 21).SelectMany(x => new byte[] { (byte)x, 0, 30, 0 }).ToArray();
            string xml = "<StepOverSignatureDataContainer><EncryptedSignatureData /><EncryptionPublicKey /><EncryptedAESKey /><NotaryInfo />"
                + "<RenderingSize>100,60</RenderingSize><RenderingPixels>" + Convert.ToBase64String(pixels) + "</RenderingPixels>"
                + "<SignatureAreaLocationInPointsFromLowerLeft>0,0</SignatureAreaLocationInPointsFromLowerLeft><SignatureAreaSizeInPoints>100,60</SignatureAreaSizeInPoints>"
                + new SignatureDataContainer(Sample) { Binding = Pad.Binding }.ToXmlDocument().DocumentElement.OuterXml + "</StepOverSignatureDataContainer>";

            using (var image = new StepOverSignatureRenderer(StepOverSignatureDataContainer.FromXmlString(xml)).Render(new Size(500, 300), Color.Blue, Color.White, false))
            {
                // at about 500 / 105 output pixels a pad pixel: pen along the stroke, background beside and after it
                Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(100, 140).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(190, 140).ToArgb());
                Assert.Equal(Color.White.ToArgb(), image.GetPixel(140, 150).ToArgb());
                Assert.Equal(Color.White.ToArgb(), image.GetPixel(210, 140).ToArgb());
            }
            // a white pen on a dark background
            using (var image = new StepOverSignatureRenderer(StepOverSignatureDataContainer.FromXmlString(xml)).Render(new Size(500, 300), Color.White, Color.Black, false))
            {
                Assert.Equal(Color.White.ToArgb(), image.GetPixel(100, 140).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(140, 150).ToArgb());
            }
        }
    }
}

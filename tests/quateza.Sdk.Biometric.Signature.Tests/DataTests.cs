using System;
using System.Drawing;
using System.Linq;
using quateza.Sdk.Biometric.BiometricServer;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline;
using quateza.Sdk.Biometric.Signature.Types.IsoIec19794;
using quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2007;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Biometric.Signature.Types.Signature.Processing;
using Xunit;
using static quateza.Sdk.Signing.XmlDSig;

namespace quateza.Sdk.Biometric.Signature.Tests
{
    /// <summary>The signature data containers (029-05…08, 029-10, 029-22) on the test device's signature.</summary>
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
    }
}

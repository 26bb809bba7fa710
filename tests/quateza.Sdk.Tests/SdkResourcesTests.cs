using System;
using System.Drawing;
using System.IO;
using System.Text;
using quateza.Sdk.Utilities;
using Xunit;

namespace quateza.Sdk.Tests
{
    public class SdkResourcesTests
    {
        [Fact]
        public void ResourcesComeFromTheAssemblyAndCustomEntriesMustBeSigned()
        {
            using (Bitmap watermark = SdkResources.GetImage("Watermark.png"))
            {
                Assert.True(watermark.Width > 0);
            }
            Assert.Null(SdkResources.Get("no such resource"));

            // The element names of the custom resource document are hidden; their placeholders stand in.
            const string prefix = "dje_zID3A6_MCUQ__T3X_ejd";
            var xml = "<dje_zSCC6SNZTJ1XZRFYC_ejd>" +
                      "<" + prefix + "dje_zTDDKSIW9910RGN2R_ejd>Watermark.png</" + prefix + "dje_zTDDKSIW9910RGN2R_ejd>" +
                      "<" + prefix + "dje_zCC2U6TDT5BOYKGG5_ejd>AAEC</" + prefix + "dje_zCC2U6TDT5BOYKGG5_ejd>" +
                      "<" + prefix + "dje_zMDVG_V_VJ7ZN5BFO_ejd>AAEC</" + prefix + "dje_zMDVG_V_VJ7ZN5BFO_ejd>" +
                      "</dje_zSCC6SNZTJ1XZRFYC_ejd>";
            Assert.Throws<CustomResourceSignatureException>(() => SdkResources.SetCustomResource(Encoding.UTF8.GetBytes(xml)));
            Assert.Throws<CustomResourceFormatException>(() => SdkResources.SetCustomResource(Encoding.UTF8.GetBytes(xml.Replace("AAEC</" + prefix + "dje_zCC2U6", "!</" + prefix + "dje_zCC2U6"))));
            SdkResources.SetCustomResource(Encoding.UTF8.GetBytes("<resources/>"));
            Assert.NotNull(SdkResources.Get("Watermark.png"));
        }

        [Fact]
        public void WithoutALicenceTheBiometricCertificateIsTheShippedOneWhateverTheIndex()
        {
            // the unlicensed certificate's hidden name is embedded under its placeholder
            var shipped = new MemoryStream();
            typeof(SdkResources).Assembly.GetManifestResourceStream("dje_zLHM8BV3TR72BNTA_ejddje_zMNQHUIAS9T1KZ5XT_ejd").CopyTo(shipped);
            Assert.Equal(shipped.ToArray(), SdkResources.GetBiometricDataEncryptionCertificate().RawData);
            SdkResources.EncryptionCertificateIndex = 2;
            try
            {
                Assert.Equal(shipped.ToArray(), SdkResources.GetBiometricDataEncryptionCertificate().RawData);
            }
            finally
            {
                SdkResources.EncryptionCertificateIndex = 0;
            }
        }

        [Fact]
        public void UnsignedCallersMayNotReplaceOrResetResources()
        {
            Assert.Throws<ApplicationException>(() => SdkResources.Replace("Watermark.png", new byte[] { 1 }));
            Assert.Throws<ApplicationException>(() => SdkResources.Reset("Watermark.png"));
        }
    }
}

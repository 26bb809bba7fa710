using System;
using System.Runtime.CompilerServices;
using quateza.Sdk.AssemblySignature;
using quateza.Sdk.Licensing.ChallengeResponse;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Licensing.ProductLicense;
using Xunit;

namespace quateza.Sdk.Tests
{
    public class SdkLicenseTests
    {
        [Fact]
        public void WithoutALicenceEveryComponentStaysUnlicensed()
        {
            var device = LicensedComponent.SdkBiometricSignature;
            var challenge = SdkLicense.CreateChallenge(device);
            Assert.StartsWith("01", challenge);
            Assert.StartsWith("00", SdkLicense.CreateChallenge(LicensedComponent.standard));
            Assert.Throws<ApplicationException>(() => SdkLicense.SetLicense(device, challenge, "unlimited:0011"));
            Assert.Throws<ApplicationException>(() => SdkLicense.SetLicense(LicensedComponent.ClientSdk, challenge, "unlimited:0011"));
            SdkLicense.ResetLicenses();
            foreach (LicensedComponent component in Enum.GetValues(typeof(LicensedComponent)))
            {
                Assert.False(SdkLicense.IsLicensed(component));
            }
        }

        [Fact]
        public void DemoForeignAndExpiredProductLicencesAreRefused()
        {
            var license = new License { Expiration = "unlimited", Signature = "00" };
            license.CreateChallenge(ChallengeResponseLicense.GetMachineName());
            Assert.Equal(license.Challenge, SdkLicense.CreateLicenseBinding(LicensedComponent.DeviceSdk));
            license.IsDemoLicense = true;
            Assert.Contains("demo", Assert.Throws<ApplicationException>(() => SdkLicense.SetLicense(LicensedComponent.DeviceSdk, license)).InnerException.Message);
            license.IsDemoLicense = false;
            license.CreateChallenge("another machine");
            Assert.Contains("differs", Assert.Throws<ApplicationException>(() => SdkLicense.SetLicense(LicensedComponent.AcBiometric, license)).InnerException.Message);
            license.CreateChallenge(ChallengeResponseLicense.GetMachineName());
            license.Expiration = "2000-01-01";
            Assert.Throws<ApplicationException>(() => SdkLicense.SetLicense(LicensedComponent.DeviceSdk, license));
            Assert.False(SdkLicense.IsLicensed(LicensedComponent.DeviceSdk));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool AskForTheCorporateStrongName()
        {
            return AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName();
        }

        [Fact]
        public void AnUnsignedCallerHasNoCorporateStrongName()
        {
            Assert.False(AskForTheCorporateStrongName());
        }
    }
}

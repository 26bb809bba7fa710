using System;
using System.IO;
using quateza.Sdk;
using quateza.Sdk.Licensing.Components;

namespace Examples
{
    // quateza.Sdk: `Sdk [challenge response]` shows the licence state of both SDK components, tries
    // the given short-form licence on the device SDK (refused without the licensor's key), reads an
    // embedded resource and shows that an unsigned caller may not replace it.
    public static class Sdk
    {
        public static int Run(string[] args)
        {
            Console.WriteLine("device SDK challenge: " + SdkLicense.CreateChallenge(LicensedComponent.DeviceSdk));
            if (args.Length > 1)
            {
                try
                {
                    SdkLicense.SetLicense(LicensedComponent.DeviceSdk, args[0], args[1]);
                }
                catch (ApplicationException e)
                {
                    Console.WriteLine("licence refused: " + (e.InnerException ?? e).Message);
                }
            }
            Console.WriteLine("licensed: client SDK " + SdkLicense.IsLicensed(LicensedComponent.ClientSdk) + ", device SDK " + SdkLicense.IsLicensed(LicensedComponent.DeviceSdk));
            using (Stream watermark = SdkResources.Get("Watermark.png"))
                Console.WriteLine("resource Watermark.png: " + (watermark == null ? "missing" : watermark.Length + " bytes"));
            try
            {
                SdkResources.Replace("Watermark.png", new byte[] { 1 });
            }
            catch (ApplicationException e)
            {
                Console.WriteLine("replace refused: " + e.Message);
            }
            return 0;
        }
    }
}

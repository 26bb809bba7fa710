/*
 * Checks that a Signotec device's firmware version string allows encrypted USB communication,
 * throwing on any failure and returning normally otherwise. The one static method splits the
 * string into major and minor numbers and compares them with a minimum for each device type.
 */
using System;
using System.Globalization;

namespace quateza.Sdk.Biometric.Signature.Devices.SignotecDevice
{
	/// <summary>
	/// Provides functions that are useful when working with the Signotec-devices
	/// </summary>
	public static class SignotecUtils
	{
        /// <summary>
        /// checks whether the device's firmware version allows the usage of encrypted USB-Communication, and throws exceptions
        /// if the usage is not possible
        /// </summary>
        /// <param name="deviceType">The device type to check encryption support for</param>
        /// <param name="deviceVersion">The string with the Device-Version-Information (as returned by GetDeviceVersion-Wacom-Method)</param>
        public static void CheckIsValidFirmwareForEncryptedUsage(SignotecDeviceType deviceType, string deviceVersion)
        {
            if (deviceVersion == null)
            {
                throw new ArgumentNullException(nameof(deviceVersion));
            }

            // RemoveEmptyEntries drops empty parts, so "1..25" still gives two parts, while
            // "1.25.3" gives three and is rejected by the length check.
            string[] versionComponents = deviceVersion.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (versionComponents.Length != 2)
            {
                throw new ArgumentException(
                    $"Cant parse version-String from signature device ({deviceVersion}, please check if signature device is connected and working properly",
                    nameof(deviceVersion));
            }

            // int.Parse throws a FormatException for parts such as "1.x" and an OverflowException
            // for values outside the int range, before any device check runs.
            int majorVersionNumber = int.Parse(versionComponents[0], CultureInfo.InvariantCulture);
            int minorVersionNumber = int.Parse(versionComponents[1], CultureInfo.InvariantCulture);


            if (deviceType == SignotecDeviceType.Omega)
            {
                // Omega needs at least 1.25. Any major version of 2 or more passes whatever the
                // minor is, so "2.0" is accepted.
                if (majorVersionNumber < 1)
                {
                    throw new NotSupportedException($"Encryption not possible with device, firmware version too old: {deviceVersion}");
                }
                else if (majorVersionNumber == 1)
                {
                    // Tracing Omega: "1.24" gives major 1 and minor 24, which is below 25, so it
                    // throws. "1.25" passes.
                    if (minorVersionNumber < 25)
                    {
                        throw new NotSupportedException(
                            $"Encryption not possible with device, firmware version too old: {deviceVersion}");
                    }
                }
            }
            else if (deviceType == SignotecDeviceType.Sigma)
            {
                if (majorVersionNumber < 1)
                {
                    throw new NotSupportedException(
                        $"Encryption not possible with device, firmware version too old: {deviceVersion}");
                }
                else if (majorVersionNumber == 1)
                {
                    // The Sigma minimum is 1.21, so "1.20" throws and "1.21" passes.
                    if (minorVersionNumber < 21)
                    {
                        throw new NotSupportedException(
                            $"Encryption not possible with device, firmware version too old: {deviceVersion}");
                    }
                }
            }
            else
            {
                // Any other device type throws here instead of passing without a check.
                throw new NotImplementedException($"Check for DeviceType {deviceType} is not implemented");
            }
        }
    }
}

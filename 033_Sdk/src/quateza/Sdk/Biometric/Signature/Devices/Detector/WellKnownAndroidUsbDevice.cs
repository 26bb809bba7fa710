/*
 * Recognises Google accessory-mode USB paths: a lowercased path qualifies when it contains
 * vid_18d1 and a product ID from 2D00 to 2D05.
 */
using System;
using System.Text.RegularExpressions;
using quateza.Sdk.Biometric.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    public class WellKnownAndroidUsbDevice : WellKnownDevice
    {
        public const string GoogleVid = "18D1";

        /// <summary>
        /// Example: a path containing vid_18d1 and pid_2d03 gives true; pid_2d06, null or empty
        /// gives false. Neither check is anchored, so a match anywhere counts.
        /// </summary>
        public static bool AreHidConnectionSettingsForAccessoryMode(string hidPath)
        {
            if (!string.IsNullOrEmpty(hidPath))
            {
                var hidPathLower = hidPath.ToLowerInvariant();
                return (hidPathLower.Contains("vid_" + GoogleVid.ToLowerInvariant()) && Regex.IsMatch(hidPathLower, @"pid_2d0[0-5]"));
            }
            return false;
        }
    }
}

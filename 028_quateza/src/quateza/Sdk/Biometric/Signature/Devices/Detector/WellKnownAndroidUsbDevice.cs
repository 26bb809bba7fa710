namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    #region using statements

    using System;
    using System.Text.RegularExpressions;

    using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice;

    #endregion

    /// <summary>
    ///     The android usb device.
    /// </summary>
    public class WellKnownAndroidUsbDevice : WellKnownDevice
    {
        #region Constants

        /// <summary>
        ///     The VID that all Google device share.
        /// </summary>
        public const string GoogleVid = "18D1";

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     The are hid connection settings for accessory mode.
        /// </summary>
        /// <param name="hidPath">
        ///     The hid path.
        /// </param>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        public static bool AreHidConnectionSettingsForAccessoryMode(string hidPath)
        {
            // Null or empty paths are never treated as accessory mode.
            if (!string.IsNullOrEmpty(hidPath))
            {
                string hidPathLowerCase = hidPath.ToLowerInvariant();
                // Both sides are lowercased so the vendor match is case-insensitive; the regex
                // needs one character before "pid_2d01".
                return hidPathLowerCase.Contains(GoogleVid.ToLowerInvariant())
                       && Regex.IsMatch(hidPathLowerCase, @".pid_2d01");
            }
            return false;
        }

        #endregion
    }
}

using System;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
    /// <summary>
    /// Represents a RichInformation (RI) header attached to a <see cref="CentermSignature"/>.
    /// </summary>
    public class CentermSignatureHeader
    {
        /// <summary>
        /// Defaults of 1248 by 573 and a pressure limit of 1024 stay in place whenever the header
        /// is missing or a field fails to parse.
        /// </summary>
        private int _width = 1248;

        /// <summary>
        /// Gets the <see cref="Width"/> of the device's Screen.
        /// </summary>
        public int Width { get { return _width; } }

        private void SetWidth(int value)
        {
            _width = value;
        }

        private int _height = 573;

        /// <summary>
        /// Gets the <see cref="Height"/> of the device's Screen.
        /// </summary>
        public int Height { get { return _height; } }

        private void SetHeight(int value)
        {
            _height = value;
        }

        private int _pressureLimit = 1024;

        /// <summary>
        /// Gets the <see cref="PressureLimit"/> of the Pressure Sensitive Sensor.
        /// </summary>
        public int PressureLimit { get { return _pressureLimit; } }

        private void SetPressureLimit(int value)
        {
            _pressureLimit = value;
        }

        /// <summary>
        /// Parses a <see cref="CentermSignatureHeader"/> object from a RichInformation Header string.
        /// </summary>
        /// <param name="centermSignatureHeaderString">The Headers string to be parsed.</param>
        /// <returns>A new <see cref="CentermSignatureHeader"/> object.</returns>
        public static CentermSignatureHeader FromSignatureString(string centermSignatureHeaderString)
        {
            // A null or empty header string returns a header that keeps all the default values.
            var centermSignatureHeader = new CentermSignatureHeader();

            if (!string.IsNullOrEmpty(centermSignatureHeaderString))
            {
                // The string needs at least three comma-separated parts, otherwise indexing
                // throws; each field that fails to parse keeps its default.
                var splittedHeaderSignatureString = centermSignatureHeaderString.Split(',');

                int width;
                if (int.TryParse(splittedHeaderSignatureString[0], out width))
                    centermSignatureHeader.SetWidth(width);

                int height;
                if (int.TryParse(splittedHeaderSignatureString[1], out height))
                    centermSignatureHeader.SetHeight(height);

                int pressureLimit;
                // The first character of the third part is skipped, so "P1024" gives a pressure
                // limit of 1024.
                if (int.TryParse(splittedHeaderSignatureString[2].Substring(1), out pressureLimit))
                    centermSignatureHeader.SetPressureLimit(pressureLimit);
            }

            return centermSignatureHeader;
        }
    }
}

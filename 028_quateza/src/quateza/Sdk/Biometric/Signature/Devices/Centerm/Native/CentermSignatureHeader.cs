using System;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
    /// <summary>
    /// Default values of 1248 x 573 with a pressure limit of 1024 stay in place for any part that
    /// is missing or fails to parse.
    /// </summary>
    public class CentermSignatureHeader
    {
        private int width = 1248;
        private int height = 573;
        private int pressureLimit = 1024;

        public int Width { get => this.width; private set => this.width = value; }

        public int Height { get => this.height; private set => this.height = value; }

        public int PressureLimit { get => this.pressureLimit; private set => this.pressureLimit = value; }

        public static CentermSignatureHeader FromSignatureString(string centermSignatureHeaderString)
        {
            var header = new CentermSignatureHeader();

            if (!string.IsNullOrEmpty(centermSignatureHeaderString))
            {
                // Expects the form "(w,h,Pn)". The enclosing brackets are trimmed before splitting,
                // and Substring(1) strips the "P".
                var parts = centermSignatureHeaderString.Trim('(', ')').Split(new[] { ',' });

                if (int.TryParse(parts[0], out var width))
                {
                    header.Width = width;
                }

                if (int.TryParse(parts[1], out var height))
                {
                    header.Height = height;
                }

                // "Pn" becomes "n" after Substring(1); the default pressure limit stays if it
                // does not parse.
                if (int.TryParse(parts[2].Substring(1), out var pressureLimit))
                {
                    header.PressureLimit = pressureLimit;
                }
            }

            return header;
        }
    }
}

using System.Text;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    /// <summary>
    /// Ally class for detecting ISO/IEC 19794-7 file versions.
    /// </summary>
    public class IsoIec19794VersionSelector
    {
        /// <summary>
        /// In the ISO/IEC 19794-7 specification some common strings
        /// are used to describe the format and used version.
        /// </summary>
        public static readonly string FormatIdentifier = "FIR\0";
        /// <summary>
        /// The ASCII strings include their NUL terminators, so each identifier is 4 bytes and the
        /// base header is 8.
        /// </summary>
        public static readonly byte[] FormatIdentifierBytes = Encoding.ASCII.GetBytes(FormatIdentifier);
        public static readonly string Version1Identifier = " 70\0";
        public static readonly byte[] Version1IdentifierBytes = Encoding.ASCII.GetBytes(Version1Identifier);
        public static readonly string Version2Identifier = "\0 2\0";
        public static readonly byte[] Version2IdentifierBytes = Encoding.ASCII.GetBytes(Version2Identifier);

        /// <summary>
        /// Base header length in bytes used to determine what ISO/IEC file version
        /// given the file contents.
        /// </summary>
        public static readonly int BaseHeaderLength = FormatIdentifierBytes.Length + Version1IdentifierBytes.Length;

        /// <summary>
        /// Detects what ISO/IEC 19794-7 file version was passed.
        /// </summary>
        /// 
        /// <param name="isoBytes">ISO/IEC file to check the version for.</param>
        /// 
        /// <returns>Version that was detected.</returns>
        public static IsoIec19794Versions DetectVersion(byte[] isoBytes)
        {
            if (isoBytes == null)
            {
                throw new IsoIec19794Exception("The ISO/IEC file was not found!");
            }

            if (isoBytes.Length < BaseHeaderLength)
            {
                throw new IsoIec19794Exception("The ISO/IEC file is too small to be properly parsed!");
            }

            for (int i = 0; i < FormatIdentifierBytes.Length; i++)
            {
                if (FormatIdentifierBytes[i] != isoBytes[i])
                {
                    throw new IsoIec19794Exception("The file does not appear to be a valid ISO/IEC 19794-7 file (invalid format identifier)!");
                }
            }

            bool doesMatch1 = false;
            bool doesMatch2 = false;

            for (int i = 0; i < Version1IdentifierBytes.Length; i++)
            {
                // Despite their names, the doesMatch flags become true on any mismatching byte, so
                // a false value means an exact match.
                doesMatch1 |= Version1IdentifierBytes[i] != isoBytes[i + FormatIdentifierBytes.Length];
                doesMatch2 |= Version2IdentifierBytes[i] != isoBytes[i + FormatIdentifierBytes.Length];
            }

            // Version 1 is checked first; the two identifiers differ in their first byte, so no
            // input can match both.
            if (!doesMatch1)
            {
                return IsoIec19794Versions.IsoIec19794V2007;
            }

            if (!doesMatch2)
            {
                return IsoIec19794Versions.IsoIec19794V2014;
            }
    
            throw new IsoIec19794Exception("The file does not appear to be a valid ISO/IEC 19794-7 file!");
        }
    }
}

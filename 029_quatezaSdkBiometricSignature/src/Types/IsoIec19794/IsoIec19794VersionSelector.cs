/*
 * Finds which edition a record uses by comparing its first bytes with an ASCII format identifier,
 * then with two version identifiers placed right after it. A match on the format identifier
 * followed by the first version identifier gives IsoIec19794V2007, and a match followed by the
 * second gives IsoIec19794V2014. Anything else throws IsoIec19794Exception.
 */
namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    using System.Text;

    public class IsoIec19794VersionSelector
    {
        public static readonly string FormatIdentifier = EmbeddedStrings.GetString(1456680401);

        public static readonly byte[] FormatIdentifierBytes = Encoding.ASCII.GetBytes(FormatIdentifier);

        public static readonly string Version1Identifier = EmbeddedStrings.GetString(1456680398);

        public static readonly byte[] Version1IdentifierBytes = Encoding.ASCII.GetBytes(Version1Identifier);

        public static readonly string Version2Identifier = EmbeddedStrings.GetString(1456680379);

        public static readonly byte[] Version2IdentifierBytes = Encoding.ASCII.GetBytes(Version2Identifier);
        /// <summary>
        /// Static initializers run in textual order, so this line must stay below the byte arrays
        /// it reads; the comparison below reads Version2IdentifierBytes over
        /// Version1IdentifierBytes.Length, so the second identifier must be at least as long as the
        /// first.
        /// </summary>
        public static readonly int BaseHeaderLength = FormatIdentifierBytes.Length + Version1IdentifierBytes.Length;

        public static IsoIec19794Versions DetectVersion(byte[] isoBytes)
        {
            if (isoBytes == null)
            {
                throw new IsoIec19794Exception(EmbeddedStrings.GetString(1456680368));
            }

            if (isoBytes.Length < BaseHeaderLength)
            {
                throw new IsoIec19794Exception(EmbeddedStrings.GetString(1456680349));
            }

            for (var i = 0; i < FormatIdentifierBytes.Length; i++)
            {
                if (FormatIdentifierBytes[i] != isoBytes[i])
                {
                    throw new IsoIec19794Exception(
                        EmbeddedStrings.GetString(1456680307));
                }
            }

            var doesntMatch1 = false;
            var doesntMatch2 = false;

            // Both flags collect mismatches over every byte with no early exit, and version 1 is
            // tested first, so it wins if both identifiers matched.
            for (var i = 0; i < Version1IdentifierBytes.Length; i++)
            {
                doesntMatch1 |= !(Version1IdentifierBytes[i] == isoBytes[i + FormatIdentifierBytes.Length]);
                doesntMatch2 |= !(Version2IdentifierBytes[i] == isoBytes[i + FormatIdentifierBytes.Length]);
            }

            if (!doesntMatch1)
            {
                return IsoIec19794Versions.IsoIec19794V2007;
            }
            if (!doesntMatch2)
            {
                return IsoIec19794Versions.IsoIec19794V2014;
            }

            throw new IsoIec19794Exception(EmbeddedStrings.GetString(1456680265));
        }
    }
}

/*
 * Holds a configured resource URI together with its content bytes and a file name.
 */
using quatevio.Common.OAuth.Configuration;

namespace quatevio.Common.OAuth
{
    public class AdditionalResource
    {
        public static string DefaultFileName = "file";

        public quatevio.Common.OAuth.Configuration.GenericOAuthAuthenticationConfiguration.ResourceUri ResourceUri { get; set; }

        public byte[] Content { get; set; }

        /// <summary>
        /// Reads the mutable static when the object is built, so later changes to DefaultFileName
        /// affect only new instances.
        /// </summary>
        public string FileName { get; set; } = DefaultFileName;
    }
}

using System.Collections.Generic;

namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Class containing the result of the automatic preparation
    /// </summary>
    public abstract class BaseAutomaticPrepareResult
    {
        /// <summary>
        /// Any additional plugin specific information which should be sent back to the plugin
        /// during sign/validation so the plugin does not have to re-lookup up these information
        /// </summary>
        public Dictionary<string, string> AdditionalPluginInformation { get; set; }

        /// <summary>
        /// The PNG or JPEG which should be displayed for the signature
        /// </summary>
        public byte[] SignatureAppearance { get; set; }

        /// <summary>
        /// Rendering information ([resolutionWidth, resolutionHeight, cropRegionX1, cropRegionY1, cropRegionX2, cropRegionY2] as double if
        /// the signature is not stored as a signature template but an image.
        /// 
        /// Resolution means in what resolution the image was rendered.
        /// CropRegion means in what region the image should be cropped after rendering.
        /// 
        /// The coordinates can be used to draw a picture in the original resolution.
        /// </summary>
        public Dictionary<string, string> SignatureImageRenderingData { get; set; }

        /// <summary>
        /// So-called audit trail information (in document, e.g. protocols in HTML format)
        /// The physical documents/templates must be provided as linked resources
        /// </summary>
        public Dictionary<string, string> AuditTrailInformation { get; set; }
    }
}

using quatevio.Plugin.GenericSigning.Types.v2.Types.Cms;

namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Information required for preparing the signature process
    /// </summary>
    public class PrepareInformation : v1.Types.PrepareInformation
    {
        /// <summary>
        /// CMS options for this preparation; a plain property, so it stays null unless the caller
        /// sets it.
        /// </summary>
        public CmsInformation CmsInformation { get; set; }
    }
}

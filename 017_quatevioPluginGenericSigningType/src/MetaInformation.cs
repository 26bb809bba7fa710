namespace quatevio.Plugin.GenericSigning.Types.v2.Types
{
    /// <summary>
    /// Class containing meta information about plugin
    /// </summary>
    public class MetaInformation : v1.Types.MetaInformation
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MetaInformation() : base() { }

        /// <summary>
        /// Constructor
        /// </summary>
        public MetaInformation(System.Xml.Linq.XElement root) : base(root) { }
    }
}

/*
 * Adds a default value to the shared data field shape. The constructor lets the base read key,
 * type and items, then reads the defaultValue attribute. When writing, this attribute comes before
 * the base output.
 */
namespace quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// DefaultValue Abstract Data Field
    /// </summary>
    public abstract class DefaultValueDataField : AbstractDataField
    {
        /// <summary>
        /// Default Value
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        protected DefaultValueDataField()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">XML Element</param>
        protected DefaultValueDataField(XElement root) : base(root)
        {
            // The base constructor's early return on null does not skip this body, so the check is
            // repeated here.
            if (root == null)
            {
                return;
            }

            DefaultValue = XmlUtils.GetAttributeValue(root, "defaultValue", "");
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            // This must come before the base call, because the base writes Item child elements,
            // and an XmlWriter cannot add attributes once element content has started.
            writer.WriteAttributeString("defaultValue", DefaultValue);
            base.AppendToXmlWriter(writer);
        }
    }
}

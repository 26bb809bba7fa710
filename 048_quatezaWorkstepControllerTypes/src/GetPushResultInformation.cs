using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class GetPushResultInformation : GetStatusInformation
    {
        #region License Information

        public const string XmlRoot = "GetPushResultInformation";

        #endregion

        #region Constructors

        /// <summary>
        /// Reads Status through the base constructor and adds no fields of its own.
        /// </summary>
        public GetPushResultInformation(XElement root)
            : base(root)
        {
        }

        public GetPushResultInformation()
        {
        }

        #endregion

        #region Factory Methods

        /// <summary>
        ///     Creates the push result information. Returns null if root is null or not a push result element.
        /// </summary>
        /// <param name="root">The root - XML definition.</param>
        /// <returns>The parsed result - <code>null</code> on invalid input</returns>
        public static GetPushResultInformation FromXElement(XElement root)
        {
            // The element name is compared by local name only, so a namespaced
            // GetPushResultInformation element is still accepted.
            if (root == null || !root.Name.LocalName.Equals(XmlRoot))
                return null;

            return new GetPushResultInformation(root);
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Converts this object into an xml writer.
        /// </summary>
        /// <param name="writer">The xml writer this object is written to.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Wraps the base output in its own root element; GetStatusInformation writes no
            // wrapper of its own.
            writer.WriteStartElement(XmlRoot);
            base.AppendToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        #endregion
    }
}

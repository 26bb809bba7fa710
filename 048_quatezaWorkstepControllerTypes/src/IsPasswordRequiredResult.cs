using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class IsPasswordRequiredResult : ConfigElement
    {
        #region License Information

        /// <summary>
        /// The same name serves as the element name that AppendToDocument writes.
        /// </summary>
        public const string XmlRoot = "IsPasswordRequired";

        #endregion

        #region Constructors

        public IsPasswordRequiredResult()
        {
        }

        #endregion

        #region Properties

        public bool IsPasswordRequired { get; set; }

        #endregion

        #region Factory Method

        /// <summary>
        ///     Creates the password requirement result. Returns null if root is null.
        /// </summary>
        /// <param name="root">The root - XML definition.</param>
        /// <returns>The parsed result - <code>null</code> on invalid input</returns>
        public static IsPasswordRequiredResult FromXElement(XElement root)
        {
            // The whole element text is parsed as the boolean; no child elements are read.
            if (root != null)
            {
                IsPasswordRequiredResult result = new IsPasswordRequiredResult
                {
                    IsPasswordRequired = XmlUtils.GetBoolValue(root.Value)
                };
                return result;
            }
            return null;
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Converts this object into an xml writer.
        /// </summary>
        /// <param name="writer">The xml writer this object is written to.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments) writer.WriteComment("Field indicating if a certified password is required for signing.");
            // Written as a single element whose text is the flag, the shape that FromXElement
            // reads back.
            XmlUtils.WriteElement(writer, XmlRoot, IsPasswordRequired);
        }

        #endregion
    }
}

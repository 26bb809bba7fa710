/*
 * Carries a signature image string as the text of a SignatureImage element. FromXElement copies
 * the element's text into Image and returns null for a null root. AppendToDocument writes Image
 * back as a single element and ignores the output definition.
 */
using System.Xml;
using System.Xml.Linq;
using quateza.Sdk.Logging;
using Quatevio.Ssp.Common.Log;
using Quatevio.Ssp.Common.QuatevioException;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;
using Quatevio.Sdk.Log4Net;

namespace quateza.WorkstepController.Types
{
    public class RenderedSignatureImage : ConfigElement
    {

        #region xml config names

        /// <summary>
        /// xml node name
        /// </summary>
        public const string XmlRoot = "SignatureImage";
        #endregion

        #region constructors
        public RenderedSignatureImage()
        { }
        #endregion

        #region class properties

        /// <summary>
        /// Base64 encoded signature image
        /// </summary>
        public string Image { get; set; }
        #endregion

        #region static factories

        #region FromXElement
        public static RenderedSignatureImage FromXElement(XElement root)
        {
            if (root != null)
            {
                var result = new RenderedSignatureImage
                {
                    Image = root.Value,
                };

                return result;
            }

            return null;
        }
        #endregion

        #endregion

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // The literal matches XmlRoot. XmlWriter escapes the text, so the value read back
            // through XElement.Value is the original string.
            writer.WriteElementString("SignatureImage", Image);
        }
    }

}

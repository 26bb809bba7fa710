/*
 * Holds three optional switches that say whether a token's audience, issuer and lifetime should be
 * validated, and reads and writes them as a TokenValidationParameters element. Each switch is
 * nullable, and null means the element was absent. Only switches that are set are written out, so
 * parsing and then writing adds no elements that the input lacked.
 */
using quatevio.Plugin.GenericSigning.Types.Common;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods
{
    /// <summary>
    /// JwtValidation can be used to overwrite the values defined in _global.xml
    /// </summary>
    public class TokenValidationParameters : ConfigElement
    {
        public static string XmlRoot = "TokenValidationParameters";

        /// <summary>
        /// Specifies if the Audience should be validated.
        /// </summary>
        public bool? ValidateAudience { get; set; }

        /// <summary>
        /// Specifies if the Issuer should be validated.
        /// </summary>
        public bool? ValidateIssuer { get; set; }

        /// <summary>
        /// Specifies if the Lifetime should be validated.
        /// </summary>
        public bool? ValidateLifetime { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("JwtValidation from _global.xml can be overwritten in workstepConfiguration");
            }

            writer.WriteStartElement(XmlRoot);

            // A null switch is skipped entirely, including its comment, so an absent value stays
            // absent in the output.
            if (ValidateAudience != null)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Specifies if the Audience should be validated");
                }
                // Writes the bool under the same element name that FromXElement looks for, so the
                // value survives a round trip.
                XmlUtils.WriteElement(writer, "ValidateAudience", ValidateAudience.Value);
            }

            if (ValidateIssuer != null)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Specifies if the Issuer should be validated");
                }
                XmlUtils.WriteElement(writer, "ValidateIssuer", ValidateIssuer.Value);
            }

            if (ValidateLifetime != null)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Specifies if the Lifetime should be validated");
                }
                XmlUtils.WriteElement(writer, "ValidateLifetime", ValidateLifetime.Value);
            }

            writer.WriteEndElement();
        }

        public static TokenValidationParameters FromXElement(XElement root)
        {
            // A null root yields an instance with all three switches null, not null itself.
            if (root == null)
            {
                return new TokenValidationParameters();
            }

            // For each switch, HasNode decides whether the element is present. If it is,
            // GetBoolValue reads it with true passed as the default; if it is not, the switch
            // stays null. For example, an input holding only
            // <ValidateIssuer>false</ValidateIssuer> gives ValidateIssuer=false and leaves the
            // other two null.
            return new TokenValidationParameters
            {
                ValidateAudience = XmlUtils.HasNode(root, "ValidateAudience") ? (bool?)XmlUtils.GetBoolValue(root.Element("ValidateAudience"), true) : null,
                ValidateIssuer = XmlUtils.HasNode(root, "ValidateIssuer") ? (bool?)XmlUtils.GetBoolValue(root.Element("ValidateIssuer"), true) : null,
                ValidateLifetime = XmlUtils.HasNode(root, "ValidateLifetime") ? (bool?)XmlUtils.GetBoolValue(root.Element("ValidateLifetime"), true) : null,
            };
        }
    }
}

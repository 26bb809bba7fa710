using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Signing
{
    /// <summary>
    /// With InvisibleSig invisible signatures can be created, sig a merely a container for an imported signature
    /// </summary>
    public class InvisibleSig : Sig
    {
        /// <summary>
        /// The root node of xml representation, for use in the settings xml of a workstep.
        /// </summary>
        public const string XmlRoot = "InvisibleSig";

        /// <summary>
        /// Which documents should be signed, if not present sign all.
        /// </summary>
        public List<TargetDocument> TargetDocuments { get; set; }

        /// <summary>
        /// Returns null for a null root. Throws when no allowed signature types are configured.
        /// </summary>
        public static InvisibleSig FromXElement(XElement root)
        {
            if (root == null) return null;
            var retval = new InvisibleSig
            {
                Id = WorkstepConfigurationParser.GetValue(root, "id", false),
                SpcId = WorkstepConfigurationParser.GetValue(root, "spcId")
            };
            // TargetDocuments stays null when there are no TargetDocument children, and null means
            // every document is targeted.
            var tdElements = root.Elements("TargetDocument").ToList();
            if (tdElements.Any())
            {
                retval.TargetDocuments = new List<TargetDocument>();
                foreach (var td in tdElements)
                {
                    retval.TargetDocuments.Add(new TargetDocument(td));
                }
            }

            // This has to run before the check below, because it is what fills
            // AllowedSignatureTypes.
            ParseInnerElements(root, retval);
            if (!retval.AllowedSignatureTypes.Any())
                throw WorkstepConfigurationParser.Exceptions.AllowedSignatureTypesElementIsMissing.Invoke(retval.Id);
            return retval;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Specifies an invisible signature. At the moment only Pkcs7 signatures can be invisible.");
            }
            writer.WriteStartElement(XmlRoot);

            WriteElement(writer, outputDefinition.AddXmlComments, "id", Id, "The id of the task.");

            AppendInnerElements(writer, outputDefinition);
            // Null and empty lists both write nothing, which preserves the "all documents" meaning
            // when the output is read back.
            if (TargetDocuments?.Count > 0)
            {
                foreach (var td in TargetDocuments)
                {
                    td.AppendToDocument(writer, outputDefinition);
                }
            }
            writer.WriteEndElement();
        }
    }
}

/*
 * Holds the list of sigstrings to parse, under a ParseSigStringsConfiguration element. The XML
 * constructor turns each child element named by SigString.XmlRoot into a SigString through
 * SigString.FromXElement and keeps them in document order. AppendToDocument writes the root
 * element and lets each entry write itself inside it. A configuration created without XML has a
 * null list and writes an empty root element.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class SigStringParsingConfiguration : ConfigElementRoot
    {
        public static string XmlRoot = "ParseSigStringsConfiguration";

        public SigStringParsingConfiguration()
        {
        }

        public SigStringParsingConfiguration(XElement root)
            : base(root)
        {
            if (root != null)
            {
                // The list is created only when there is an element, so a null element leaves
                // SigStrings null, which AppendToDocument allows for.
                SigStrings = new List<SigString>();
                // Only children with the SigString element name are read; other children of the
                // root are ignored.
                foreach (var element in root.Elements(SigString.XmlRoot))
                {
                    var sigString = SigString.FromXElement(element);
                    if (sigString != null)
                    {
                        SigStrings.Add(sigString);
                    }
                }
            }
        }

        public List<SigString> SigStrings { get; set; }

        /// <summary>
        /// Gives null for a null element, so the caller can tell a missing configuration from an
        /// empty one.
        /// </summary>
        internal static SigStringParsingConfiguration FromXElement(XElement root)
        {
            if (root != null)
            {
                return new SigStringParsingConfiguration(root);
            }

            return null;
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Configuration of sigstring parsing and denoting");
            }

            writer.WriteStartElement(XmlRoot);

            // A null list still produces the root element, just with no entries.
            if (SigStrings != null)
            {
                foreach (var sigString in SigStrings)
                {
                    sigString.AppendToDocument(writer, outputDefinition);
                }
            }

            writer.WriteEndElement();
        }
    }
}

/*
 * Collects the result of a PDF string search: a response message, error details and two lists of
 * hits, one of signature strings and one of field markups. Reading an XElement puts every child
 * with the sig-string name and every child with the field-markup name into separate lists. Writing
 * emits the two message elements, then all sig strings, then all field markups. As a result, the
 * original interleaving of the two kinds in the input is not kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.ParsePdfStrings
{

    public partial class ParsePdfStringsResult : ConfigElementRoot
    {
        #region Constructors

        public ParsePdfStringsResult()
        {
            SigStrings = new List<ParsedSigString>();
            FieldMarkups = new List<ParsedFieldMarkupString>();
        }

        public ParsePdfStringsResult(XElement root) : base(root)
        {
            SigStrings = root.GetNodes(SigStringParsingResult.Xml.SigStringElementName)
                                    .Select(r => new ParsedSigString(r)).ToList();

            FieldMarkups = root.GetNodes(SigStringParsingResult.Xml.FieldMarkupElementName)
                                .Select(r => new ParsedFieldMarkupString(r)).ToList();
		}

        #endregion

        #region Properties
  
        public List<ParsedSigString> SigStrings { get; set; }
  
        public List<ParsedFieldMarkupString> FieldMarkups { get; set; }

        #endregion

        #region Methods
        #endregion

        #region Overrides

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Null lists are passed over below, so a result whose lists were set to null still
            // writes a well-formed root holding just the two message elements.
            writer.WriteStartElement(SigStringParsingResult.Xml.ElementRoot);
            WriteElement(writer, outputDefinition.AddXmlComments, SigStringParsingResult.Xml.ResponseMessage, ResponseMessage, string.Empty);
            WriteElement(writer, outputDefinition.AddXmlComments, SigStringParsingResult.Xml.ErrorDetails, ErrorDetails, string.Empty);

            if (SigStrings != null)
            {
                foreach (var s in SigStrings)
                {
                    s.AppendToDocument(writer, outputDefinition);
                }
            }

            if (FieldMarkups != null)
            {
                foreach (var fm in FieldMarkups)
                {
                    fm.AppendToDocument(writer, outputDefinition);
                }
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}

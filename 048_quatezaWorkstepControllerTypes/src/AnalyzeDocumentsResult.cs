/*
 * Holds a list of analyzed documents and converts it to and from XML under an
 * AnalyzeDocumentsResult root element. FromXElement returns null for a null element. Otherwise it
 * builds the list from each direct AnalyzedDocument child, dropping any child whose parse returns
 * null. AppendToDocument writes each document in list order inside the root element.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepConfigurationTypes;

namespace quateza.WorkstepController.Types
{
    public class AnalyzeDocumentsResult : ConfigElement
    {
        public const string XmlRoot = "AnalyzeDocumentsResult";

        /// <summary>
        /// The parameterless constructor leaves this null; FromXElement always sets it to a list,
        /// which may be empty.
        /// </summary>
        public List<AnalyzedDocument> Documents;

        public AnalyzeDocumentsResult()
        {
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);

            foreach (var document in Documents)
            {
                document.AppendToDocument(writer, outputDefinition);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns null when root is null, otherwise a result whose Documents list is never null.
        /// </summary>
        public static AnalyzeDocumentsResult FromXElement(XElement root)
        {
            if (root != null)
            {
                var analyzeDocumentsResult = new AnalyzeDocumentsResult()
                {
                    Documents = new List<AnalyzedDocument>()
                };
                // Only direct child elements are read, not nested descendants.
                foreach (var annotationGroupElement in root.Elements(AnalyzedDocument.XmlAnalyzedDocument))
                {
                    var analyzedDocument = AnalyzedDocument.FromXElement(annotationGroupElement);
                    if (analyzedDocument != null)
                    {
                        analyzeDocumentsResult.Documents.Add(analyzedDocument);
                    }
                }

                return analyzeDocumentsResult;
            }

            return null;
        }
    }
}

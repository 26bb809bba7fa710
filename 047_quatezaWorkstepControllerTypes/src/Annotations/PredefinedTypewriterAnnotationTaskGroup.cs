/*
 * Groups a set of predefined typewriter annotation ids under one group id. It maps them to a
 * typewriterAnnotationGroup element holding one predefinedTypewriterAnnotationRef child per id.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Annotations
{
    public class PredefinedTypewriterAnnotationTaskGroup : ConfigElement
    {
        public const string XmlRoot = "typewriterAnnotationGroup";
        public string Id { get; set; }

        /// <summary>
        /// Getter-only, so callers fill the list created by the parameterless constructor instead
        /// of replacing it.
        /// </summary>
        public List<string> ReferencedPredefinedTypewriterAnnotations { get; }

        #region converter

        public PredefinedTypewriterAnnotationTaskGroup()
        {
            ReferencedPredefinedTypewriterAnnotations = new List<string>();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the list exists before any refs are added.
        /// </summary>
        public PredefinedTypewriterAnnotationTaskGroup(XElement root) : this()
        {
            Id = WorkstepConfigurationParser.GetAttributeValue(root, "id");

            var annotationRefs = root.Elements("predefinedTypewriterAnnotationRef");
            foreach (var annotationRef in annotationRefs)
            {
                string id = WorkstepConfigurationParser.GetAttributeValue(annotationRef, "refId");
                // Refs whose refId is null, empty or whitespace are dropped, so the list holds
                // only non-blank ids.
                if (!string.IsNullOrWhiteSpace(id))
                    ReferencedPredefinedTypewriterAnnotations.Add(id);
            }
        }

        #endregion

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // A group with no referenced ids writes nothing at all, not even its id, so it is
            // absent when the output is read back.
            if (ReferencedPredefinedTypewriterAnnotations != null && ReferencedPredefinedTypewriterAnnotations.Count > 0)
            {
                writer.WriteStartElement(XmlRoot);
                writer.WriteAttributeString("id", Id);
                foreach (var id in ReferencedPredefinedTypewriterAnnotations)
                {
                    writer.WriteStartElement("predefinedTypewriterAnnotationRef");
                    writer.WriteAttributeString("refId", id);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        public static PredefinedTypewriterAnnotationTaskGroup FromXElement(XElement root)
        {
            if (root != null)
                return new PredefinedTypewriterAnnotationTaskGroup(root);

            return null;
        }
    }
}

/*
 * Holds the parsed typewriter annotation task data: font settings that can be referenced by id,
 * predefined annotation configurations, and annotation groups keyed by group id. The XML
 * constructor reads the fontSettings, typewriterAnnotation and typewriterAnnotationGroup children
 * of root, each kind in document order. AppendToDocument writes them back inside one
 * TypewriterAnnotationTaskInfo element in the order font settings, annotations, groups.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Annotations
{
    public class TypewriterAnnotationTaskInfoImplementation : LazyConfigElement
    {
        public const string XmlRoot = "TypewriterAnnotationTaskInfo";
        
        public List<ReferencedFontSettings> ReferencedFontSettings { get; set; }
        public List<PredefinedTypewriterAnnotationConfiguration> PredefinedTypewriterAnnotationConfigurations { get; set; }
        public Dictionary<string, PredefinedTypewriterAnnotationTaskGroup> PredefinedTypewriterAnnotationTaskGroups { get; }

        #region converter

        /// <summary>
        /// Both constructors create all three collections, so a fresh object enumerates as empty
        /// instead of failing.
        /// </summary>
        public TypewriterAnnotationTaskInfoImplementation()
        {
            ReferencedFontSettings = new List<ReferencedFontSettings>();
            PredefinedTypewriterAnnotationConfigurations = new List<PredefinedTypewriterAnnotationConfiguration>();
            PredefinedTypewriterAnnotationTaskGroups = new Dictionary<string, PredefinedTypewriterAnnotationTaskGroup>();
        }

        /// <summary>
        /// The base LazyConfigElement constructor receives root first; the collections are created
        /// afterwards and then filled.
        /// </summary>
        public TypewriterAnnotationTaskInfoImplementation(XElement root) : base(root)
        {
            ReferencedFontSettings = new List<ReferencedFontSettings>();
            PredefinedTypewriterAnnotationConfigurations = new List<PredefinedTypewriterAnnotationConfiguration>();
            PredefinedTypewriterAnnotationTaskGroups = new Dictionary<string, PredefinedTypewriterAnnotationTaskGroup>();
            // Only direct children are read, because Elements does not descend into nested
            // elements.
            var referenceFontSettings = root.Elements("fontSettings");
            foreach (var rfs in referenceFontSettings)
            {
                ReferencedFontSettings reference = Annotations.ReferencedFontSettings.FromXElement(rfs);
                if (reference != null)
                    ReferencedFontSettings.Add(reference);
            }

            var predefinedTypewriterAnnotationConfigurations = root.Elements("typewriterAnnotation");
            foreach (var ptc in predefinedTypewriterAnnotationConfigurations)
            {
                PredefinedTypewriterAnnotationConfiguration config = PredefinedTypewriterAnnotationConfiguration.FromXElement(ptc);
                if (config != null)
                    PredefinedTypewriterAnnotationConfigurations.Add(config);
            }

            var predefinedTypewriterAnnotationTaskGroups = root.Elements("typewriterAnnotationGroup");
            foreach (var taskGroup in predefinedTypewriterAnnotationTaskGroups)
            {
                // Groups are keyed by their id attribute; two groups with the same id make
                // Dictionary.Add throw ArgumentException, which aborts the whole parse.
                PredefinedTypewriterAnnotationTaskGroup group = PredefinedTypewriterAnnotationTaskGroup.FromXElement(taskGroup);
                if (group != null)
                    PredefinedTypewriterAnnotationTaskGroups.Add(group.Id, group);
            }
        }

        #endregion

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
                writer.WriteComment("Information about predefined typewriter annotations.");

            writer.WriteStartElement(XmlRoot);
            // ReferencedFontSettings and PredefinedTypewriterAnnotationConfigurations must be
            // non-null here, because both are enumerated directly.
            foreach (var referencedFontSettings in ReferencedFontSettings)
            {
                referencedFontSettings.AppendToDocument(writer, outputDefinition);
            }
            foreach (var typewriterAnnotationConfiguration in PredefinedTypewriterAnnotationConfigurations)
            {
                typewriterAnnotationConfiguration.AppendToDocument(writer, outputDefinition);
            }
            
            // An empty dictionary writes nothing, and groups without referenced ids also write
            // nothing themselves, so both are missing from the output.
            if (PredefinedTypewriterAnnotationTaskGroups != null && PredefinedTypewriterAnnotationTaskGroups.Count > 0)
            {
                foreach (var taskGroup in PredefinedTypewriterAnnotationTaskGroups)
                {
                    taskGroup.Value.AppendToDocument(writer, outputDefinition);
                }
            }

            writer.WriteEndElement();
        }
    }
}

/*
 * Exposes the typewriter annotation task data through a LazyElement wrapping
 * TypewriterAnnotationTaskInfoImplementation. Every property reads or replaces the matching
 * collection on _lazyElement.Value, and writing is handed to the LazyElement as well. LazyElement
 * decides when and how the implementation is built from the XML.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Annotations
{
    public class TypewriterAnnotationTaskInfo : ConfigElement
    {
        public const string XmlRoot = "TypewriterAnnotationTaskInfo";

        /// <summary>
        /// This is the only state in the class; both constructors assign it, so the properties
        /// dereference it without a check.
        /// </summary>
        private LazyElement<TypewriterAnnotationTaskInfoImplementation> _lazyElement;

        #region properties

        public List<ReferencedFontSettings> ReferencedFontSettings
        {
            get
            {
                return this._lazyElement.Value.ReferencedFontSettings;
            }
            set
            {
                this._lazyElement.Value.ReferencedFontSettings = value;
            }
        }

        public List<PredefinedTypewriterAnnotationConfiguration> PredefinedTypewriterAnnotationConfigurations
        {
            get
            {
                return this._lazyElement.Value.PredefinedTypewriterAnnotationConfigurations;
            }
            set
            {
                this._lazyElement.Value.PredefinedTypewriterAnnotationConfigurations = value;
            }
        }

        /// <summary>
        /// Getter-only: the group dictionary can be changed in place but not replaced.
        /// </summary>
        public Dictionary<string, PredefinedTypewriterAnnotationTaskGroup> PredefinedTypewriterAnnotationTaskGroups
        {
            get
            {
                return this._lazyElement.Value.PredefinedTypewriterAnnotationTaskGroups;
            }
        }

        #endregion

        #region converters

        public static TypewriterAnnotationTaskInfo FromXElement(XElement root, bool allowUpdatingFromDocumentField = false)
        {
            // A null root yields an empty instance rather than null, so callers always get an
            // object to read and write.
            if (root == null)
                return new TypewriterAnnotationTaskInfo();

            return new TypewriterAnnotationTaskInfo(root);
        }

        #endregion 

        #region AppendToDocument

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // This class writes nothing itself; the output comes entirely from the wrapped
            // implementation via the LazyElement.
            this._lazyElement.AppendToDocument(writer, outputDefinition);
        }

        #endregion

        #region constructor

        public TypewriterAnnotationTaskInfo()
        {
            this._lazyElement = new LazyElement<TypewriterAnnotationTaskInfoImplementation>();
        }

        /// <summary>
        /// Constructor using the specified XML element
        /// </summary>
        /// <param name="root">The root element containing the serialized TypewriterAnnotationTaskInfo</param>
        public TypewriterAnnotationTaskInfo(XElement root)
        {
            this._lazyElement = this._lazyElement = new LazyElement<TypewriterAnnotationTaskInfoImplementation>(root);
        }

        #endregion
    }
}

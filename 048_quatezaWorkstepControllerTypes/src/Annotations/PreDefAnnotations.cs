/*
 * Models typewriter text annotations and converts them to and from XML, with element and attribute
 * names taken from Literals. PredefinedTypewriterAnnotation is one text box with width, height,
 * optional position, text, font settings and an optional UTC time.
 * PredefinedTypewriterAnnotationInformation groups such boxes under a task id together with a map
 * of extra placeholder ids to values. When writing, it calls each box's AppendToDocument; when
 * reading, it calls PredefinedTypewriterAnnotation.FromXElement for each matching child.
 * TypewriterAnnotationInformation extends AnnotationInformation with a text value and writes the
 * base elements before its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Literals = global::Quatevio.Ssp.Common.Literals;

namespace quateza.WorkstepController.Types.Annotations
{
    public class PredefinedTypewriterAnnotation : ConfigElement
    {
        public const string XmlRoot = "predefinedTypewriterAnnotation";

        private string id;
        /// <summary>
        /// Null means no position was given; AppendToDocument writes the position element only when
        /// a value is present.
        /// </summary>
        private float? positionX;
        private float? positionY;
        private float width;
        private float height;
        private string text;
        private FontSettings fontSettings;
        /// <summary>
        /// Null when no time was read or set; it is then left out of the output.
        /// </summary>
        private DateTime? localTimeInUtc;

        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public float? PositionX
        {
            get
            {
                return this.positionX;
            }
            set
            {
                this.positionX = value;
            }
        }

        public float? PositionY
        {
            get
            {
                return this.positionY;
            }
            set
            {
                this.positionY = value;
            }
        }

        public float Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        public float Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public FontSettings FontSettings
        {
            get
            {
                return this.fontSettings;
            }
            set
            {
                this.fontSettings = value;
            }
        }

        public DateTime? LocalTimeInUtc
        {
            get
            {
                return this.localTimeInUtc;
            }
            set
            {
                this.localTimeInUtc = value;
            }
        }

        /// <summary>
        /// Returns null for a null root. Otherwise it reads every value from child elements, except
        /// Id, which comes from an attribute.
        /// </summary>
        public static PredefinedTypewriterAnnotation FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            var result = new PredefinedTypewriterAnnotation();

            result.Id = XmlUtils.GetAttributeValue(root, Literals.AttrId);
            result.Width = XmlUtils.GetFloatValue(root, Literals.ElementWidth);
            result.Height = XmlUtils.GetFloatValue(root, Literals.ElementHeight);
            result.Text = XmlUtils.GetValue(root, Literals.ElementText, false);

            // float.MaxValue is the fallback when the element is missing, and any result within 1
            // of it counts as missing, so PositionX stays null. For example, a missing element
            // yields MaxValue, the difference is 0, and nothing is set; a value of 25.4 is stored.
            float tmp = XmlUtils.GetFloatValue(root, Literals.ElementPositionX, float.MaxValue);
            if (Math.Abs(tmp - float.MaxValue) > 1)
            {
                result.PositionX = tmp;
            }

            tmp = XmlUtils.GetFloatValue(root, Literals.ElementPositionY, float.MaxValue);
            if (Math.Abs(tmp - float.MaxValue) > 1)
            {
                result.PositionY = tmp;
            }

            result.FontSettings = FontSettings.FromXElement(root.Element(Literals.ElementFontSettings));

            var localTimeInUtc = XmlUtils.GetValue(root, Literals.ElementLocalTimeInUtc);
            if (!string.IsNullOrEmpty(localTimeInUtc))
            {
                // The text is parsed with XmlConvert and treated as UTC. An empty or missing
                // element leaves the property null, and malformed text throws FormatException.
                result.LocalTimeInUtc = XmlConvert.ToDateTime(localTimeInUtc, XmlDateTimeSerializationMode.Utc);
            }

            return result;
        }

        /// <summary>
        /// Writes width, height, the optional X and Y positions, text, font settings and the
        /// optional time, in that order. FromXElement looks each one up by name, so it does not
        /// depend on this order.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("PredefinedTypewriterAnnotation - describes placing predefined text into a pdf (beginning with version 18.02)");
            }

            writer.WriteStartElement(Literals.TagPredefinedTypewriterAnnotation);
            writer.WriteAttributeString(Literals.AttrId, this.Id);

            this.WriteElement(writer, outputDefinition.AddXmlComments, Literals.ElementWidth, this.Width, "Width of the text box in mmeters.");
            this.WriteElement(writer, outputDefinition.AddXmlComments, Literals.ElementHeight, this.Height, "Height of the text box in mmeters.");

            if (this.PositionX != null)
            {
                this.WriteElement(writer, outputDefinition.AddXmlComments, Literals.ElementPositionX, this.PositionX.Value, "Optional x-position of the annotation in mmeters from the LEFT side of the ACTIVE PDF page.");
            }

            if (this.PositionY != null)
            {
                this.WriteElement(writer, outputDefinition.AddXmlComments, Literals.ElementPositionY, this.PositionY.Value, "Optional y-position of the annotation in mmeters from the TOP side of the ACTIVE PDF page. Hint: if not set, the annotation will be placed into the next place available downwards from the previous annotation (element combined with this element - the latter ignored) in a placing-intervall order.");
            }

            this.WriteElement(writer, outputDefinition.AddXmlComments, Literals.ElementText, this.Text, "actual text to write");

            if (this.FontSettings != null)
            {
                // This comment is written even when AddXmlComments is false.
                writer.WriteComment("The font settings used");
                this.FontSettings.AppendToDocument(writer, outputDefinition);
            }

            if (this.LocalTimeInUtc != null)
            {
                this.WriteElement(writer, outputDefinition.AddXmlComments, Literals.ElementLocalTimeInUtc, this.LocalTimeInUtc.Value, "Optional, local time of the client filling out the document in UTC");
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Bundles the predefined annotations for one task, identified by TaskId, with extra
    /// placeholder values keyed by id.
    /// </summary>
    public class PredefinedTypewriterAnnotationInformation : ConfigElement
    {
        public const string XmlRoot = "predefinedTypewriterAnnotationInformation";

        /// <summary>
        /// Both collections are readonly and exposed only through getters, so callers add to them
        /// in place and cannot replace them.
        /// </summary>
        private readonly Dictionary<string, string> additionalPlaceholders;
        private string taskId;
        private readonly List<PredefinedTypewriterAnnotation> predefinedTypewriterAnnotations;

        /// <summary>
        /// Starts with empty collections and a null TaskId.
        /// </summary>
        public PredefinedTypewriterAnnotationInformation()
        {
            this.additionalPlaceholders = new Dictionary<string, string>();
            this.predefinedTypewriterAnnotations = new List<PredefinedTypewriterAnnotation>();
        }

        /// <summary>
        /// Has no null check, so a null root fails at the latest when its children are enumerated.
        /// </summary>
        public PredefinedTypewriterAnnotationInformation(XElement root)
        {
            this.TaskId = XmlUtils.GetAttributeValue(root, Literals.AttrId);
            
            this.additionalPlaceholders = new Dictionary<string, string>();

            foreach (var placeholder in root.Elements(Literals.ElementPlaceholder))
            {
                // Dictionary.Add throws ArgumentException when two placeholder elements share the
                // same id attribute.
                this.AdditionalPlaceholders.Add(
                    XmlUtils.GetAttributeValue(placeholder, Literals.AttrId),
                    placeholder.Value);
            }

            this.predefinedTypewriterAnnotations = new List<PredefinedTypewriterAnnotation>();

            // predefined typer annoatations
            foreach (var predefTypewriterAnnotation in root.Elements(Literals.TagPredefinedTypewriterAnnotation))
            {
                var pta = PredefinedTypewriterAnnotation.FromXElement(predefTypewriterAnnotation);
                // Null results are skipped. FromXElement returns null only for a null element.
                if (pta != null)
                {
                    this.PredefinedTypewriterAnnotations.Add(pta);
                }

            }

        }

        public Dictionary<string, string> AdditionalPlaceholders
        {
            get
            {
                return this.additionalPlaceholders;
            }
        }

        public string TaskId
        {
            get
            {
                return this.taskId;
            }
            set
            {
                this.taskId = value;
            }
        }

        public List<PredefinedTypewriterAnnotation> PredefinedTypewriterAnnotations
        {
            get
            {
                return this.predefinedTypewriterAnnotations;
            }
        }

        /// <summary>
        /// Writes the task id attribute, then every annotation, then the placeholders. The
        /// placeholders are omitted when the map is empty.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("PredefinedTypewriterAnnotationInformation is only added from beforestep-version 18.02 onwards");
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("this description is speaking active pdf-pages. within the stepdocument all pages are enumerable - therefore centric rules are count even active pages towards the begin of the combined pdf!");
            }

            writer.WriteStartElement(Literals.TagPredefinedTypewriterAnnotationInformation);
            writer.WriteAttributeString(Literals.AttrId, this.TaskId);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("For each predef-type-annotation one element of this type is present");
            }

            foreach (PredefinedTypewriterAnnotation pta in this.PredefinedTypewriterAnnotations)
            {
                pta.AppendToDocument(writer, outputDefinition);
            }

            if (this.AdditionalPlaceholders != null && this.AdditionalPlaceholders.Count > 0)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("custom placeholders - they can also appear in texts of predef-type-annotations as well!");
                }

                foreach (var placeholder in this.AdditionalPlaceholders)
                {
                    writer.WriteStartElement(Literals.ElementPlaceholder);
                    writer.WriteAttributeString(Literals.AttrId, placeholder.Key);
                    // The value is written as the element's text content, which the XElement
                    // constructor reads back through placeholder.Value.
                    writer.WriteValue(placeholder.Value);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// An AnnotationInformation that also carries a text string to place on a page.
    /// </summary>
    public class TypewriterAnnotationInformation : AnnotationInformation
    {
        #region Constants

        public const string XmlRoot = "TypewriterAnnotationInformation";

        #endregion // Constants

        private string text;

        #region Constructors

        public TypewriterAnnotationInformation()
        {
        }

        /// <summary>
        /// The base constructor reads the shared annotation fields first. Text then comes from the
        /// text child element, with string.Empty passed as the default.
        /// </summary>
        protected TypewriterAnnotationInformation(XElement root) : base(root)
        {
            this.Text = XmlUtils.GetValue(root, Literals.ElementText, string.Empty);
        }

        #endregion // Constructors

        #region Implementation

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        #endregion // Implementation

        #region Methods

        /// <summary>
        /// Returns null for a null root; otherwise it delegates all parsing to the protected
        /// constructor.
        /// </summary>
        public static TypewriterAnnotationInformation FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            var annotationInformation = new TypewriterAnnotationInformation(root);
            return annotationInformation;
        }
               
        /// <summary>
        /// Writes the base class's inner elements first and then the text element. AppendToDocument
        /// below calls this method directly on this type.
        /// </summary>
        protected void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendInnerElements(writer, outputDefinition);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("the typewriter annotation text to be placed into document");
            }

            XmlUtils.WriteElement(writer, Literals.ElementText, this.Text);
        }

        /// <summary>
        /// Emits the XML comments through AppendComments before the start element. The element name
        /// is XmlRoot, which AnalyzedDocument.FromXElement looks for inside typewriterAnnotations.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("TypewriterAnnotation that is located on a specific page");
            }

            this.AppendComments(writer, outputDefinition.AddXmlComments);

            writer.WriteStartElement(TypewriterAnnotationInformation.XmlRoot);
            AppendInnerElements(writer, outputDefinition);
            writer.WriteEndElement();
        }

        #endregion // Methods
    }
}

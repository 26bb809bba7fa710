/*
 * Reads and writes the settings for stamping the workstep id onto documents: a reference corner, a
 * colour, and a rectangle holding the margins and size in points.
 * WorkstepIdStampConfigurationImplementation holds these values, fills them from XML with a
 * fallback for each field, and writes them as referenceCorner, color and a location element.
 * WorkstepIdStampConfiguration wraps an instance in LazyElement and passes every property access,
 * and its own AppendToDocument, through to that wrapper.
 */
namespace quateza.WorkstepController.Types.SignAnywhere
{
    using System.Drawing;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Defines the position of the workstepId stamp in a document
    /// </summary>
    public class WorkstepIdStampConfigurationImplementation : LazyConfigElement
    {
        /// <summary>
        /// The XML root
        /// </summary>
        public const string XmlRoot = "workstepIdStampConfiguration";

        private const string XmlReferenceCorner = "referenceCorner";
        private const string XmlColor = "color";
        private const string XmlAttrWidth = "width";
        private const string XmlAttrHeight = "height";
        private const string XmlAttrMarginTop = "marginTop";
        private const string XmlAttrMarginLeft = "marginLeft";
        private const string XmlLocation = "location";

        /// <summary>
        /// These defaults match the XML constructor's fallbacks when no location element is
        /// present: upper-left corner, black, a 3-point margin on each side and a 200 by 20 area.
        /// </summary>
        public WorkstepIdStampConfigurationImplementation()
        {
            WorkstepIdCorner = Enums.ReferenceCorners.Upper_Left;
            Color = Color.Black;
            Position = new RectangleF(3, 3, 200, 20);
        }

        /// <summary>
        /// Gets or sets where on the document (which corner) the workstepd should be stamped
        /// </summary>
        public Enums.ReferenceCorners WorkstepIdCorner { get; set; }

        /// <summary>
        /// Gets or sets the color of the stamp
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Gets or sets the position of the stamp.
        /// </summary>
        public RectangleF Position { get; set; }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines the configuration how and where on the documents the workstepId should be stamped");
            }

            writer.WriteStartElement(XmlRoot);

            WorkstepConfigurationParser.WriteElement(writer, XmlReferenceCorner, WorkstepIdCorner.ToString());

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment($"The HTML representation of a color.");
            }

            // ColorTranslator.ToHtml gives a name such as "Black" for named colours and a #RRGGBB
            // string otherwise, and ColorTranslator.FromHtml in the constructor accepts both
            // forms.
            WorkstepConfigurationParser.WriteElement(writer, XmlColor, ColorTranslator.ToHtml(Color));

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment($"The size (in Points) and location/distance to the page borders of the area where the workstepId is written");
            }

            writer.WriteStartElement(XmlLocation);
            // XmlConvert keeps the float format independent of the current culture. X is written
            // as marginLeft and Y as marginTop, the same mapping the constructor reads, so the
            // rectangle survives a round trip.
            writer.WriteAttributeString(XmlAttrWidth, XmlConvert.ToString(Position.Width));
            writer.WriteAttributeString(XmlAttrHeight, XmlConvert.ToString(Position.Height));
            writer.WriteAttributeString(XmlAttrMarginLeft, XmlConvert.ToString(Position.X));
            writer.WriteAttributeString(XmlAttrMarginTop, XmlConvert.ToString(Position.Y));
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <inheritdoc />
        public WorkstepIdStampConfigurationImplementation(XElement root)
            : base(root)
        {
            // Parsing ignores case, so "upper_left" matches. A missing or unrecognised value falls
            // back to Upper_Left instead of failing.
            if (!System.Enum.TryParse(WorkstepConfigurationParser.GetValue(root, XmlReferenceCorner, false), true, out Enums.ReferenceCorners referenceCorner))
            {
                referenceCorner = Enums.ReferenceCorners.Upper_Left;
            }

            WorkstepIdCorner = referenceCorner;
            // A missing color element defaults to black.
            Color = ColorTranslator.FromHtml(WorkstepConfigurationParser.GetValue(root, XmlColor, "#000000"));

            var locationNode = root.Element(XmlLocation);

            if (locationNode != null)
            {
                // When a location element is present, any missing attribute falls back to 3 for
                // the margins but to 130 by 10 for the size, not the 200 by 20 used when the
                // element is absent. Example: <location width="150"/> gives X 3, Y 3, width 150
                // and height 10.
                Position = new RectangleF(new PointF(
                        WorkstepConfigurationParser.GetAttributeFloatValue(locationNode, XmlAttrMarginLeft, 3),
                        WorkstepConfigurationParser.GetAttributeFloatValue(locationNode, XmlAttrMarginTop, 3)),
                        new SizeF(
                        WorkstepConfigurationParser.GetAttributeFloatValue(locationNode, XmlAttrWidth, 130),
                        WorkstepConfigurationParser.GetAttributeFloatValue(locationNode, XmlAttrHeight, 10)));
            }
            else
            {
                Position = new RectangleF(3, 3, 200, 20);
            }
        }
    }

    /// <inheritdoc />
    public class WorkstepIdStampConfiguration : ConfigElement
    {
        /// <summary>
        /// The XML root
        /// </summary>
        public const string XmlRoot = WorkstepIdStampConfigurationImplementation.XmlRoot;

        /// <summary>
        /// Every property and AppendToDocument goes through this field. The parameterless
        /// constructor sets it, and FromXElement replaces it.
        /// </summary>
        private LazyElement<WorkstepIdStampConfigurationImplementation> _lazyElement;

        /// <summary>
        /// Gets or sets where on the document (which corner) the workstepd should be stamped
        /// </summary>
        public Enums.ReferenceCorners WorkstepIdCorner
        {
            get
            {
                return _lazyElement.Value.WorkstepIdCorner;
            }
            set
            {
                _lazyElement.Value.WorkstepIdCorner = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the stamp
        /// </summary>
        public Color Color
        {
            get
            {
                return _lazyElement.Value.Color;
            }
            set
            {
                _lazyElement.Value.Color = value;
            }
        }

        /// <summary>
        /// Gets or sets the position of the stamp.
        /// </summary>
        public RectangleF Position
        {
            get
            {
                return _lazyElement.Value.Position;
            }
            set
            {
                _lazyElement.Value.Position = value;
            }
        }

        public static WorkstepIdStampConfiguration FromXElement(XElement root, bool allowUpdatingFromDocumentField = false)
        {
            if (root == null)
            {
                // A null root returns null here, unlike NotificationConfiguration.FromXElement, so
                // AuditingToolsConfiguration leaves this property null when the element is
                // missing.
                return null;
            }

            // The object initializer runs the parameterless constructor first, which creates an
            // empty LazyElement, and then replaces it with one built from root.
            return new WorkstepIdStampConfiguration
            {
                _lazyElement = new LazyElement<WorkstepIdStampConfigurationImplementation>(root)
            };
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            _lazyElement.AppendToDocument(writer, outputDefinition);
        }

        public WorkstepIdStampConfiguration()
        {
            _lazyElement = new LazyElement<WorkstepIdStampConfigurationImplementation>();
        }
    }
}

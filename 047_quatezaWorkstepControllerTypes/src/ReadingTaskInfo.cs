/*
 * Defers parsing of the reading task configuration until it is needed. ReadingTaskInfo is a thin
 * wrapper whose properties forward to a ReadingTaskInfoImplementation held in a LazyElement. The
 * first property access builds the implementation from the stored XElement, which parses the unit,
 * the reference corner and every ReadingTask child. Until then AppendToDocument writes the
 * original element unchanged, so configuration that was never touched passes through without being
 * reparsed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using static quateza.WorkstepController.Types.WorkstepConfigurationParser;

namespace quateza.WorkstepController.Types
{
    public class ReadingTaskInfoImplementation : LazyConfigElement
    {
        public const string XmlRoot = "ReadingTaskInfo";
        private const string XmlAttrPosUnit = "positionUnit";
        private const string XmlAttrPosRefCorner = "positionReferenceCorner";

        public List<ReadingTask> ReadingTasks { get; set; } = new List<ReadingTask>();
        public ReadingTaskInfoImplementation()
        {

        }

        public Enums.PositionUnits PositionUnit { get; set; }
        public Enums.ReferenceCorners ReferenceCorner { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Reading tasks configuration");
                writer.WriteComment("Attribute 'positionReferenceCorner': the reference corner for the position. Possible values: 'Lower_Left', 'Lower_Right', 'Upper_Left', Upper_Right'");
                writer.WriteComment("Attribute 'positionUnit': the unit in which the position is given. Possible values: 'PdfUnits', 'Inches', 'Millimeters'");
            }
            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString(XmlAttrPosUnit, Enum.GetName(typeof(Enums.PositionUnits), PositionUnit));
            writer.WriteAttributeString(XmlAttrPosRefCorner, Enum.GetName(typeof(Enums.ReferenceCorners), ReferenceCorner));
            foreach (var readingTask in ReadingTasks)
            {
                readingTask.AppendToDocument(writer, outputDefinition);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// LazyElement calls this constructor through reflection with the stored element. It
        /// replaces the default empty list with one ReadingTask per direct ReadingTask child. Parse
        /// errors in single tasks, such as a missing page number, therefore surface at the first
        /// property access rather than in FromXElement.
        /// </summary>
        public ReadingTaskInfoImplementation(XElement root) : base(root)
        {
            if (root != null)
            {
                PositionUnit = (Enums.PositionUnits)EnumParse(typeof(Enums.PositionUnits), WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrPosUnit), true);
                ReferenceCorner = (Enums.ReferenceCorners)EnumParse(typeof(Enums.ReferenceCorners), WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrPosRefCorner), true);
                ReadingTasks = new List<ReadingTask>();
                foreach (var readingTask in root.Elements(ReadingTask.XmlRoot))
                {
                    if (readingTask != null)
                    {
                        ReadingTasks.Add(ReadingTask.FromXElement(readingTask));
                    }
                }
            }
        }
    }
    public class ReadingTaskInfo : ConfigElement
    {
        public const string XmlRoot = "ReadingTaskInfo";
        private LazyElement<ReadingTaskInfoImplementation> _lazyElement;
        /// <summary>
        /// Reading the getter also forces parsing. After that, AppendToDocument writes the parsed
        /// object instead of the original XML, so changes made through the returned list are
        /// serialized.
        /// </summary>
        public List<ReadingTask> ReadingTasks
        {
            get { return _lazyElement.Value.ReadingTasks; }
            set { _lazyElement.Value.ReadingTasks = value; }
        }

        public Enums.PositionUnits PositionUnit
        {
            get { return _lazyElement.Value.PositionUnit; }
            set { _lazyElement.Value.PositionUnit = value;  }
        }
        public Enums.ReferenceCorners ReferenceCorner
        {
           get { return _lazyElement.Value.ReferenceCorner; }
            set { _lazyElement.Value.ReferenceCorner = value; }
        }

        public static ReadingTaskInfo FromXElement(XElement root, bool allowUpdatingFromDocumentField = false)
        {
            if (root == null) return null;
            // Stores the element only; nothing is parsed here.
            var result = new ReadingTaskInfo() {_lazyElement = new LazyElement<ReadingTaskInfoImplementation>(root)};
            return result;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            _lazyElement.AppendToDocument(writer, outputDefinition);
        }

        /// <summary>
        /// With no element, the first access creates an empty implementation through its
        /// parameterless constructor, and AppendToDocument always serializes that object.
        /// </summary>
        public ReadingTaskInfo()
        {
            _lazyElement = new LazyElement<ReadingTaskInfoImplementation>();
        }
    }
}

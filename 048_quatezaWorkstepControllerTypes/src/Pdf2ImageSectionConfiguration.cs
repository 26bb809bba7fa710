/*
 * Holds a rectangle (x, y, width, height, page, document reference number and reference corner)
 * and moves it between XML and object form. The XElement constructor lets the base class read its
 * shared values first, then reads the rectangle fields when a root is given. AppendToDocument
 * writes the same fields back inside the section root element, after the base class's inner
 * elements, adding explanatory XML comments only when the output definition asks for them.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;
using Quatevio.Ssp.Common.QuatevioException;
using Quatevio.Ssp.Common.Log;
using Quatevio.Sdk.Log4Net;
using quateza.Sdk.Logging;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Section replacement configuration
    /// </summary>
    public partial class Pdf2ImageSectionConfiguration : Pdf2ImageConfigurationBase
    {
        public Pdf2ImageSectionConfiguration()
        {
            // Parameterless defaults: the rectangle is measured from the lower-left corner and
            // refers to the first document.
            PositionReferenceCorner = Enums.ReferenceCorners.Lower_Left;
            DocRefNumber = 1;
        }

        public Pdf2ImageSectionConfiguration(XElement root) : base(root)
        {
            // With a null root every property keeps its type default, so DocRefNumber is 0 here,
            // not 1. This constructor does not chain to the parameterless one.
            if (root != null)
            {
                PositionX = XmlUtils.GetFloatValue(root, XmlSectionPositionX);
                PositionY = XmlUtils.GetFloatValue(root, XmlSectionPositionY);
                Width = XmlUtils.GetFloatValue(root, XmlSectionWidth);
                Height = XmlUtils.GetFloatValue(root, XmlSectionHeight);
                PositionPage = XmlUtils.GetPositiveIntValue(root, XmlSectionPositionPage);
                // Passes 1 as the extra argument, matching the parameterless constructor's default
                // document reference.
                DocRefNumber = XmlUtils.GetPositiveIntValue(root, XmlDocRefNumber, 1);
                // The element text is converted by XmlUtils.EnumParse and then cast.
                // AppendToDocument writes the enum name via Enum.GetName, which is the form read
                // back here.
                PositionReferenceCorner = (Enums.ReferenceCorners)XmlUtils.EnumParse(typeof(Enums.ReferenceCorners), XmlUtils.GetValue(root, XmlPositionReferenceCorner), true);
            }
        }

        public float PositionX { get; set; }
        public float PositionY { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public int PositionPage { get; set; }

        public int DocRefNumber { get; set; }

        public Enums.ReferenceCorners PositionReferenceCorner { get; set; }




        /// <summary>
        /// Writes, in order: the base inner elements, then x, y, width, height, page, document
        /// reference number and corner. The first comment is written before the start element, so
        /// it sits outside the section element.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
                writer.WriteComment("Pdf2Image configuration");

            writer.WriteStartElement(XmlRootSectionConfig);

            AppendInnerElementsToDocument(writer, outputDefinition);

            if (outputDefinition.AddXmlComments)
                writer.WriteComment("position x");

            XmlUtils.WriteElement(writer, XmlSectionPositionX, PositionX);

            if (outputDefinition.AddXmlComments)
                writer.WriteComment("position y");

            XmlUtils.WriteElement(writer, XmlSectionPositionY, PositionY);

            if (outputDefinition.AddXmlComments)
                writer.WriteComment("width");

            XmlUtils.WriteElement(writer, XmlSectionWidth, Width);

            if (outputDefinition.AddXmlComments)
                writer.WriteComment("height");

            XmlUtils.WriteElement(writer, XmlSectionHeight, Height);

            if (outputDefinition.AddXmlComments)
                writer.WriteComment("page on which the rectangle will be positioned");

            XmlUtils.WriteElement(writer, XmlSectionPositionPage, PositionPage);

            if (outputDefinition.AddXmlComments)
                writer.WriteComment("document reference number");

            XmlUtils.WriteElement(writer, XmlDocRefNumber, DocRefNumber);

            if (outputDefinition.AddXmlComments)
                writer.WriteComment("reference corner from which the rectangle will be positioned");

            // Enum.GetName returns null for a value that is not a defined member of
            // ReferenceCorners.
            XmlUtils.WriteElement(writer, XmlPositionReferenceCorner, Enum.GetName(typeof(Enums.ReferenceCorners), PositionReferenceCorner));

            writer.WriteEndElement();

        }
    }
}

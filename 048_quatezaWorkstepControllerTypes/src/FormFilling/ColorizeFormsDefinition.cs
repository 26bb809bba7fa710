/*
 * Describes one colorizing rule: background and frame RGB values, a frame width and the IDs of
 * form fields to highlight, read from and written to a colorizeFormsDefinition XML element. When
 * parsing, every color channel starts at -1 and the width at 0, and only the sections found in the
 * XML overwrite them, so -1 means the channel was not supplied. Writing emits both color blocks,
 * frameWidth and the formsElementIds wrapper every time, so parsed gaps come back out as -1
 * values.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    public class ColorizeFormsDefinition : ConfigElement
    {
        /// <summary>
        /// Shared tag name: ColorizeFormsConfiguration selects its children by it, and
        /// AppendToDocument opens the element with it.
        /// </summary>
        public const string XmlRoot = "colorizeFormsDefinition";

        /// <summary>
        /// No range is enforced on the channel values; anything, including the -1 from
        /// FromXElement, is kept and serialised unchanged.
        /// </summary>
        private int backColorR;

        private int backColorG;

        private int backColorB;

        private int borderColorR;

        private int borderColorG;

        private int borderColorB;

        private double borderWidth;

        /// <summary>
        /// Initialised to an empty list by the constructor, which lets FromXElement call Add
        /// without creating a list first.
        /// </summary>
        private List<string> formElementIds;

        public ColorizeFormsDefinition()
        {
            FormsElementIds = new List<string>();
        }

        public int BackColorR
        {
            get
            {
                return this.backColorR;
            }
            set
            {
                this.backColorR = value;
            }
        }

        public int BackColorG
        {
            get
            {
                return this.backColorG;
            }
            set
            {
                this.backColorG = value;
            }
        }

        public int BackColorB
        {
            get
            {
                return this.backColorB;
            }
            set
            {
                this.backColorB = value;
            }
        }

        public int BorderColorR
        {
            get
            {
                return this.borderColorR;
            }
            set
            {
                this.borderColorR = value;
            }
        }

        public int BorderColorG
        {
            get
            {
                return this.borderColorG;
            }
            set
            {
                this.borderColorG = value;
            }
        }

        public int BorderColorB
        {
            get
            {
                return this.borderColorB;
            }
            set
            {
                this.borderColorB = value;
            }
        }

        public double BorderWidth
        {
            get
            {
                return this.borderWidth;
            }
            set
            {
                this.borderWidth = value;
            }
        }

        /// <summary>
        /// A null assigned here makes AppendToDocument write formsElementIds with no children.
        /// </summary>
        public List<string> FormsElementIds
        {
            get
            {
                return this.formElementIds;
            }
            set
            {
                this.formElementIds = value;
            }
        }

        /// <summary>
        /// The child order is fixed (backgroundColor, frameColor, frameWidth, formsElementIds) and
        /// matches the names FromXElement reads back. Each optional comment is placed just before
        /// the section it explains.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Values for Colorizing the Form Fields");
            }

            writer.WriteStartElement(XmlRoot);
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Define Background-color by assigning Red, Green and Blue Color Values (Values between 0 and 255)");
            }
            writer.WriteStartElement("backgroundColor");
            XmlUtils.WriteElement(writer, "red", this.BackColorR);
            XmlUtils.WriteElement(writer, "green", this.BackColorG);
            XmlUtils.WriteElement(writer, "blue", this.BackColorB);
            writer.WriteEndElement();

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Define Frame-color by assigning Red, Green and Blue Color Values (Values between 0 and 255)");
            }
            writer.WriteStartElement("frameColor");
            XmlUtils.WriteElement(writer, "red", this.BorderColorR);
            XmlUtils.WriteElement(writer, "green", this.BorderColorG);
            XmlUtils.WriteElement(writer, "blue", this.BorderColorB);
            writer.WriteEndElement();

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Define width of form fields borders");
            }

            // frameWidth sits directly under colorizeFormsDefinition, beside frameColor rather
            // than inside it, which is where FromXElement looks for it.
            XmlUtils.WriteElement(writer, "frameWidth", this.BorderWidth);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Define Form Fields to be highlighted");
            }
            writer.WriteStartElement("formsElementIds");
            // The wrapper is written even for a null list, so the output shape does not change.
            if (this.FormsElementIds != null)
            {
                foreach (string formEId in this.FormsElementIds)
                {
                    XmlUtils.WriteElement(writer, "formsElementId", formEId);
                }
            }
            writer.WriteEndElement();  // formsElementIds

            writer.WriteEndElement();  // colorizeFormsDefinition
        }

        /// <summary>
        /// Returns null only for a null element; any non-null element yields an instance, however
        /// many sections are missing.
        /// </summary>
        public static ColorizeFormsDefinition FromXElement(XElement root)
        {
            if (root != null)
            {
                // Absent sections stay recognisable through these defaults. For example, XML with
                // only backgroundColor red 255, green 0 and blue 0 gives BackColorR/G/B = 255, 0,
                // 0, BorderColorR/G/B = -1, -1, -1 and BorderWidth 0.
                ColorizeFormsDefinition col = new ColorizeFormsDefinition
                {
                    BackColorR = -1,
                    BackColorG = -1,
                    BackColorB = -1,
                    BorderColorR = -1,
                    BorderColorG = -1,
                    BorderColorB = -1,
                    BorderWidth = 0d,
                };

                XElement backColor = root.Element("backgroundColor");
                if (backColor != null)
                {
                    col.BackColorR = XmlUtils.GetIntValue(backColor, "red");
                    col.BackColorG = XmlUtils.GetIntValue(backColor, "green");
                    col.BackColorB = XmlUtils.GetIntValue(backColor, "blue");
                }

                XElement borderColor = root.Element("frameColor");
                if (borderColor != null)
                {
                    col.BorderColorR = XmlUtils.GetIntValue(borderColor, "red");
                    col.BorderColorG = XmlUtils.GetIntValue(borderColor, "green");
                    col.BorderColorB = XmlUtils.GetIntValue(borderColor, "blue");
                    // frameWidth is read from root, and only when frameColor exists. If frameColor
                    // is missing, BorderWidth remains 0 whatever frameWidth holds.
                    col.BorderWidth = XmlUtils.GetDoubleValue(root, "frameWidth");
                }

                // Elements on the sequence returned by root.Elements yields nothing when
                // formsElementIds is absent, so the ID list simply stays empty. IDs found are
                // added in document order, including duplicates and empty values.
                foreach (XElement pdfFormsGroupDef in root.Elements("formsElementIds").Elements("formsElementId"))
                {
                    if (pdfFormsGroupDef != null)
                    {
                        col.FormsElementIds.Add(pdfFormsGroupDef.Value);
                    }
                }

                return col;
            }
            else
            {
                return null;
            }
        }
    }
}

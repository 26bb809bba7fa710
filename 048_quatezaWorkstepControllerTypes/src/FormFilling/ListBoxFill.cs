/*
 * Represents a list box fill instruction: the base PdfFormFill attributes plus a list of selected
 * item keys held under a selectedItemIds wrapper. FromXElement gets the attributes from the base
 * constructor and adds each non-empty selectedItemId in document order. AppendToDocument writes
 * the same wrapper and child names, so the two directions match. When filling,
 * SyncPdfFormProperties marks a list item selected when its key appears in SelectedItemIds.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    public class ListBoxFill : PdfFormFill
    {
        public const string XmlRoot = "listBox";
        /// <summary>
        /// Child tag name; appending "s" gives the wrapper name selectedItemIds, used for both
        /// reading and writing.
        /// </summary>
        public const string XmlSelectedItemId = "selectedItemId";

        private List<string> selectedItemIds;

        public ListBoxFill() : base()
        {
            SelectedItemIds = new List<string>();
        }
        /// <summary>
        /// The list is created here because FromXElement adds to it after this constructor returns.
        /// </summary>
        public ListBoxFill(XElement root) : base(root)
        {
            SelectedItemIds = new List<string>();
        }

        public List<string> SelectedItemIds
        {
            get
            {
                return this.selectedItemIds;
            }
            set
            {
                this.selectedItemIds = value;
            }
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("List-Box Field to be filled with the specified value");
            }

            AppendComment(writer, outputDefinition.AddXmlComments);
            writer.WriteStartElement(PdfFormFillTypes.input_type_listBox);
            base.AppendToDocument(writer, outputDefinition);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("List of keys to set");
            }

            writer.WriteStartElement(XmlSelectedItemId + "s");
            foreach (string val in SelectedItemIds)
            {
                // With comments enabled, one comment precedes each selectedItemId, so three keys
                // produce three comments.
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("selected Item at this index");
                }
                WorkstepConfigurationParser.WriteElement(writer, XmlSelectedItemId, val);
            }
            writer.WriteEndElement();  // selectedItemIds

            writer.WriteEndElement();  // listBox
        }

        public static ListBoxFill FromXElement(XElement root)
        {
            if (root != null)
            {
                ListBoxFill listBoxFill = new ListBoxFill(root);
                XElement itemsRoot = root.Element(XmlSelectedItemId + "s");
                // A missing wrapper leaves the list empty instead of failing.
                if (itemsRoot != null)
                {
                    foreach (XElement id in itemsRoot.Elements(XmlSelectedItemId))
                    {
                        // Empty elements are skipped, so <selectedItemId/> adds nothing; duplicate
                        // keys are kept.
                        if (!String.IsNullOrEmpty(id.Value))
                        {
                            listBoxFill.SelectedItemIds.Add(id.Value);
                        }
                    }
                }

                return listBoxFill;
            }
            else
            {
                return null;
            }
        }
    }
}

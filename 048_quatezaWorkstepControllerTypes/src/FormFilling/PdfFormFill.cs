/*
 * Base for the fill instructions shown here. It holds the id, generatedId and docRefNumber that
 * pick the target form elements, and reads and writes them as XML attributes. Subclasses call the
 * XElement constructor to parse the attributes, and call AppendToDocument inside their own start
 * element before writing children. IsEqualIdAndDocRefNumber is the predicate used while filling to
 * find the elements a fill applies to.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.FormFilling
{
    public abstract class PdfFormFill : ConfigElement
    {
        private string id;
        private string generatedId;
        private int docRefNumber;

        protected PdfFormFill()
        {
            // Parameterless construction targets document 1, the same default the XElement
            // constructor uses when docRefNumber is missing.
            DocRefNumber = 1;
        }

        protected PdfFormFill(XElement root)
        {
            this.Id = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttributes.Id);
            // generatedId falls back to an empty string when absent, while id is read without an
            // explicit default.
            this.GeneratedId = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttributes.GeneratedId, String.Empty);
            this.DocRefNumber = WorkstepConfigurationParser.GetAttributeIntValue(root, XmlAttributes.DocRefNumber, 1);
        }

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

        public string GeneratedId
        {
            get
            {
                return this.generatedId;
            }
            set
            {
                this.generatedId = value;
            }
        }

        public int DocRefNumber
        {
            get
            {
                return this.docRefNumber;
            }
            set
            {
                this.docRefNumber = value;
            }
        }

        /// <summary>
        /// generatedId decides only when both sides have a non-blank generatedId; otherwise the
        /// plain ids are compared using the invariant culture. For example, a fill and an element
        /// that both have generatedId "g1" match even if their ids differ, while a blank
        /// generatedId on either side falls back to comparing id.
        /// </summary>
        public bool IsEqualId(FormsElement element)
        {
            if (!string.IsNullOrWhiteSpace(element.GeneratedId) && // elements GeneratedId is set
                !string.IsNullOrWhiteSpace(GeneratedId) && // this GeneratedId is set
                element.GeneratedId.Equals(GeneratedId, StringComparison.InvariantCulture))
            {
                return true;
            }

            return element.Id.Equals(Id, StringComparison.InvariantCulture);
        }

        public bool IsEqualIdAndDocRefNumber(FormsElement element)
        {
            // Both the id match and the document number must agree, so an element with the same id
            // in document 2 is not touched by a fill for document 1.
            return IsEqualId(element) && DocRefNumber == element.DocRefNumber;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Writes attributes only, so callers must have just opened their start element and not
            // yet written any child.
            writer.WriteAttributeString(XmlAttributes.Id, Id);
            writer.WriteAttributeString(XmlAttributes.GeneratedId, GeneratedId);
            WorkstepConfigurationParser.WriteAttribute(writer, XmlAttributes.DocRefNumber, DocRefNumber);
        }

        protected void AppendComment(XmlWriter writer, bool addComments)
        {
            if (addComments)
            {
                writer.WriteComment("The 'id' is generated during parsing by ensuring a unique id with all ids in hybride document");
                writer.WriteComment("Therefore, 'id' should not be used by the user. Use the 'generatedId' instead.");
                writer.WriteComment("(only set one of 'id' or 'generatedId', but not both)");
            }
        }
    }
}

/*
 * Wraps an integer identifier parsed from an element's text and written back as an Id element
 * through the base class WriteElement helper.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class HolderId : ConfigElement
    {
        #region Properties
        public int Id { get; set; }


        #endregion

        #region Factory Method
        public static HolderId FromXElement(XElement root)
        {
            if (root == null) return null;

            // Convert.ToInt32 turns text such as "42" into 42, but throws FormatException on empty
            // or non-numeric text and OverflowException beyond int range.
            var result = new HolderId
            {
                Id = Convert.ToInt32(root.Value)
            };

            return result;
        }
        #endregion

        #region Public methods
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            WriteElement(writer, outputDefinition.AddXmlComments, "Id", Id, "Unique ID of data holder object.  ");
        }
        #endregion
    }
}

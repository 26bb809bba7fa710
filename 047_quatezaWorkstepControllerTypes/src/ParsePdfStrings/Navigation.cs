using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.ParsePdfStrings
{
    /// <summary>
    /// Base class of all elements that support linking. Could be an actual link or a target for an actual link.
    /// </summary>
    public abstract class AbstractLink : PositionedElement
    {
        protected AbstractLink() {}

        /// <summary>
        /// Initialize with values from another existing PositionedElement.
        /// </summary>
        /// <param name="otherPositionedElement">The source element to initialize from.</param>
        protected AbstractLink(PositionedElement otherPositionedElement) : base(otherPositionedElement) { }

        /// <summary>
        /// Initialize with the element of root with the given name.
        /// </summary>
        /// <param name="root">XElement to parse the object from.</param>
        protected AbstractLink(XElement root) : base(root, false)
        {
        }
    }

    /// <summary>
    /// An in-document link whose TargetId refers to a link target within the envelope. It is
    /// written as a Link element.
    /// </summary>
    public class DocumentLink : AbstractLink
    {
        /// <summary>
        /// Root node of this element.
        /// </summary>
        public const string XmlRoot = "Link";

        /// <summary>
        /// XmlName of the TargetId element.
        /// </summary>
        private const string XmlTargetId = "TargetId";

        /// <summary>
        /// Id to link to.
        /// </summary>
        public string TargetId { get; set; }

        public DocumentLink()
        {
        }

        public DocumentLink(PositionedElement otherPositionedElement) : base(otherPositionedElement)
        {
        }

        /// <summary>
        /// Initialize with the element of root with the given name.
        /// </summary>
        /// <param name="root">XElement to parse the object from.</param>
        public DocumentLink(XElement root) : base(root)
        {
            if (root != null)
            {
                // TargetId is read with the same required flag, false, that InvisibleSig uses for
                // id.
                this.TargetId = WorkstepConfigurationParser.GetValue(root, XmlTargetId, false);
            }
        }

        /// <summary>
        /// Overwritten method to dump whole configuration in xml.
        /// </summary>
        /// <param name="writer">The XmlWriter to write content to.</param>
        /// <param name="outputDefinition">Defines whether xml comments are added to the xml output.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Single link for navigation within the envelope.");
            }
            
            writer.WriteStartElement(XmlRoot);
            // Position data from the base class goes inside the Link element, ahead of TargetId.
            base.AppendToDocument(writer, outputDefinition);
            WorkstepConfigurationParser.WriteElement(writer, XmlTargetId, this.TargetId);

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// A link to an external Uri. It is written as a HyperLink element alongside Link elements.
    /// </summary>
    public class HyperLink : AbstractLink
    {
        /// <summary>
        /// Root node of this element.
        /// </summary>
        public const string XmlRoot = "HyperLink";

        /// <summary>
        /// XmlName of the Uri element.
        /// </summary>
        private const string XmlUri = "Uri";

        /// <summary>
        /// Uri to link to.
        /// </summary>
        public string Uri { get; set; }

        public HyperLink()
        {
        }

        public HyperLink(PositionedElement otherPositionedElement) : base(otherPositionedElement)
        {
        }

        /// <summary>
        /// Initialize with the element of root with the given name.
        /// </summary>
        /// <param name="root">XElement to parse the object from.</param>
        public HyperLink(XElement root) : base(root)
        {
            if (root != null)
            {
                this.Uri = WorkstepConfigurationParser.GetValue(root, XmlUri, false);
            }
        }

        /// <summary>
        /// Overwritten method to dump whole configuration in xml.
        /// </summary>
        /// <param name="writer">The XmlWriter to write content to.</param>
        /// <param name="outputDefinition">Defines whether xml comments are added to the xml output.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Single link for hyperlink-navigation.");
            }

            writer.WriteStartElement(XmlRoot);
            base.AppendToDocument(writer, outputDefinition);
            WorkstepConfigurationParser.WriteElement(writer, XmlUri, this.Uri);

            writer.WriteEndElement();
        }
    }

    public class Navigation : ConfigElement
    {
        /// <summary>
        /// Root node of this element.
        /// </summary>
        public const string XmlRoot = "Navigation";

        /// <summary>
        /// XmlName for LinkTargets.
        /// </summary>
        private const string XmlLinkTarget = "LinkTarget";

        /// <summary>
        /// XmlName for positionUnits element.
        /// </summary>
        private const string XmlPositionUnits = "positionUnits";

        /// <summary>
        /// XmlName for positionReferenceCorner element.
        /// </summary>
        private const string XmlPositionReferenceCorner = "positionReferenceCorner";

        #region Properties
        /// <summary>
        /// Holds both DocumentLink and HyperLink instances.
        /// </summary>
        public List<AbstractLink> Links { get; set; }

        public List<PositionedElement> LinkTargets { get; set; }

        /// <summary>
        /// Constructor, initializes collections.
        /// </summary>
        public Navigation()
        {
            this.Links = new List<AbstractLink>();
            this.LinkTargets = new List<PositionedElement>();
        }

        /// <summary>
        /// Appends the current object to a given XmlWriter-Object.
        /// </summary>
        /// <param name="writer">XmlWriter to write to.</param>
        /// <param name="outputDefinition">Defines whether xml comments are added to the xml output.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Links for navigation within the envelope.");
            }

            writer.WriteStartElement(XmlRoot);

            if (this.Links != null)
            {
                foreach (AbstractLink link in this.Links)
                {
                    // Links are written in list order, so Link and HyperLink elements may
                    // interleave. Reading back groups all Links ahead of all HyperLinks, so the
                    // order is not preserved.
                    link.AppendToDocument(writer, outputDefinition);
                }
            }

            if (this.LinkTargets != null)
            {
                foreach (var target in this.LinkTargets)
                {
                    // Each target is wrapped in a LinkTarget element; this is the element name the
                    // constructor reads.
                    writer.WriteStartElement(XmlLinkTarget);
                    target.AppendToDocument(writer, outputDefinition);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }
        #endregion
        /// <summary>
        /// Chains to this() so both lists exist even when root is null.
        /// </summary>
        public Navigation(XElement root) : this()
        {
            if (root != null)
            {
                // Only direct Link children become DocumentLinks; HyperLinks are appended after
                // them further down.
                foreach (XElement link in root.Elements("Link"))
                {
                    this.Links.Add(new DocumentLink(link));
                }

                foreach (XElement linkTarget in root.Elements(XmlLinkTarget))
                {
                    this.LinkTargets.Add(new PositionedElement(linkTarget, false));
                }

                foreach (XElement link in root.Elements("HyperLink"))
                {
                    this.Links.Add(new HyperLink(link));
                }
            }
        }

        public static Navigation FromXElement(XElement root)
        {
            // Unlike the constructor, this factory returns null for a null root.
            if (root == null) return null;
            return new Navigation(root);
        }
    }

}

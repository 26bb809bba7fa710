namespace quateza.WorkstepController.Types.FinalizeWorkstep
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Definition of a action the server should perform when finalizing the workstep - automatic signing a document with a trusted timestamp
    /// </summary>
    /// <seealso cref="quateza.WorkstepController.Types.FinalizeWorkstep.AbstractFinalizeAction" />
    public class TimestampAction : AbstractFinalizeAction
    {
        /// <summary>
        /// The XML root
        /// </summary>
        public const string XmlRoot = "Timestamp";

        /// <summary>
        /// Gets or sets the reference numbers of the documents of this workstep should be signed with a timestamp.
        /// </summary>
        /// <value>
        /// The document numbers which should be signed with a trusted timestamp.
        /// </value>
        public List<int> DocRefNumbers { get; set; } = new List<int>();

        /// <inheritdoc />
        public TimestampAction() : base(nameof(TimestampAction))
        {
            // The parameterless constructor starts with no document numbers. The XML constructor
            // sets the same event type.
            AuditTrailEventType = "FinalizeActionTimeStamp";
        }

        /// <inheritdoc />
        public TimestampAction(XElement root)
            : base(root, nameof(TimestampAction))
        {
            AuditTrailEventType = "FinalizeActionTimeStamp";
            var docRefAttribute = root.Attribute("DocRefNumbers");
            if (docRefAttribute == null)
            {
                // When the attribute is missing, only document 1 is stamped.
                DocRefNumbers.Add(1);
            }
            else if (docRefAttribute.Value.StartsWith("*", StringComparison.InvariantCultureIgnoreCase))
            {
                // A leading "*" selects all documents, for example "*;3". Anything after the star
                // is ignored and the list stays empty.
                UseAllDocumentsInWorkstep = true;
            }
            else
            {
                // Empty entries are dropped, so "1;;3" gives [1, 3]. A non-numeric entry makes
                // XmlConvert throw and aborts parsing.
                var docRefs = docRefAttribute.Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (var docRef in docRefs)
                {
                    DocRefNumbers.Add(XmlConvert.ToInt32(docRef));
                }
            }

            var spcIdAttribute = root.Attribute("spcId");

            if (spcIdAttribute != null)
            {
                SpcId = spcIdAttribute.Value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether all documents in this workstep should be signed with a timestamp.
        /// </summary>
        /// <value>
        /// A flag indicating if all timestamps should be signed with a trusted timestamp.
        /// </value>
        public bool UseAllDocumentsInWorkstep { get; set; }

        /// <summary>
        /// Gets or sets the timestamp server profile identifier.
        /// </summary>
        /// <value>
        /// From > 2019: Identifier of the time stamp server profile.
        /// </value>
        public string SpcId { get; set; }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (!outputDefinition.IsManagerOrCreator)
            {
                return;
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The <Timestamp> node allows you to add an invisible signature using a trusted timestamp service to the configured documents when finishing the workstep.");
                writer.WriteComment("Define DocRefNumber which should get a timestamp on finishing the workstep, if all documents in the workstep should get one use '*'");
            }

            writer.WriteStartElement(XmlRoot);
            AppendAttributesToRootNode(writer, outputDefinition);
            writer.WriteEndElement();
        }

        private void AppendAttributesToRootNode(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (!outputDefinition.IsManagerOrCreator)
            {
                return;
            }

            // The "*" written here reads back as all documents. An empty list writes "" and reads
            // back as an empty list, not as document 1.
            writer.WriteAttributeString("DocRefNumbers", UseAllDocumentsInWorkstep ? "*" : string.Join(";", DocRefNumbers.Select(XmlConvert.ToString)));
            if (!string.IsNullOrWhiteSpace(SpcId))
            {
                writer.WriteAttributeString("spcId", SpcId);
            }
        }
    }
}

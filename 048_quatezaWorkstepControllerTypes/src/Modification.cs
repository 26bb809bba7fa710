using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

using quateza.WorkstepController.Types.Extensions;

namespace quateza.WorkstepController.Types
{
	/// <summary>
	/// Represents the configuration for the modification task
	/// </summary>
	public partial class Modification : ConfigElement
	{
		/// <summary>
		/// This is the root element of the modification configuration.
		/// </summary>
		public const string XmlRoot = "Modification";

		/// <summary>
		/// The transaction information must not be null, because its ClientId, UserId and
		/// TransactionId are read without a check. A null docRefNumbers gives an empty list.
		/// </summary>
		public Modification(TransactionInformation transactionInformation, DateTime completedAt, ICollection<int> docRefNumbers)
		{
			this.DocRefNumbers = new List<int>();
			if(docRefNumbers != null)
			{
				// Copies into a list owned by this instance, so later changes to the caller's
				// collection do not show up here.
				this.DocRefNumbers.AddRange(docRefNumbers);
			}
			this.ClientId = transactionInformation.ClientId;
			this.UserId = transactionInformation.UserId;
			this.TransactionId = transactionInformation.TransactionId;
			this.CompletedAt = completedAt;
		}

		/// <summary>
		/// Gets or sets the doc ref numbers which were modified.
		/// </summary>
		public List<int> DocRefNumbers { get; set; }

		/// <summary>
		/// Gets or sets the type of the task.
		/// </summary>
		public Task.TaskTypes TaskType { get; set; }

		/// <summary>
		/// Gets or sets the client identifier.
		/// </summary>
		public string ClientId { get; set; }

		/// <summary>
		/// Gets or sets the user identifier.
		/// </summary>
		public string UserId { get; set; }

		/// <summary>
		/// Gets or sets the transaction id.
		/// </summary>
		public string TransactionId { get; set; }

		/// <summary>
		/// Gets or sets the reference ID from the host application.
		/// </summary>
		public string ReferenceId { get; set; }

		/// <summary>
		/// Gets or sets the appending start page.
		/// </summary>
		public int AppendingStartPage { get; set; }

		/// <summary>
		/// Gets or sets the completed at.
		/// </summary>
		public DateTime CompletedAt { get; set; }

		/// <summary>
		/// Gets or sets the batch identifier.
		/// </summary>
		public string BatchId { get; set; }

		/// <summary>
		/// Gets or sets the payload identifier.
		/// </summary>
		public string PayloadId { get; set; }

		/// <summary>
		/// Gets or sets the data reference identifier.
		/// </summary>
		public string DataReferenceId { get; set; }

		/// <inheritdoc/>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{

			if(outputDefinition.AddXmlComments)
			{
				writer.WriteComment("Lists the updated DocRefNumbers, modified TaskType and the relevant IDs of the transaction.");
				writer.WriteComment("The DocRefNumbers attribute can be empty for partial documents/page tasks.");
				writer.WriteComment("AppendingStartPage is only present for the append tasks.");
				writer.WriteComment("transactionId: see TransactionInformation or CompletionInformation");
				writer.WriteComment("userId: see TransactionInformation or CompletionInformation");
				writer.WriteComment("clientId: see TransactionInformation or CompletionInformation");
				writer.WriteComment("docRefNumbers: see PayloadConfiguration");
				writer.WriteComment("taskType: see TaskTypes");
				writer.WriteComment("completedAt: Date and time when this task was finished. The value is in UTC.");
				writer.WriteComment("batchId: The value set in the TransactionInformation/CompletionInformation.");
				writer.WriteComment("payloadId: The PayloadId string of the TransactionconfigurationDocument configuration.");
			}

			writer.WriteStartElement(Modification.XmlRoot);
			writer.WriteAttributeString("taskType", Enum.GetName(typeof(Task.TaskTypes), this.TaskType));
			writer.WriteAttributeString("clientid", this.ClientId);
			writer.WriteAttributeString("userId", this.UserId);
			writer.WriteAttributeString("transactionId", this.TransactionId);
			writer.WriteAttributeString("referenceId", this.ReferenceId);
			// Joins the numbers with DocRefNumbersSplitter. An empty list writes an empty
			// attribute, which is allowed for partial document and page tasks.
			var docRefNumbers = this.DocRefNumbers != null ? string.Join(Modification.DocRefNumbersSplitter, this.DocRefNumbers) : string.Empty;
			writer.WriteAttributeString("docRefNumber", docRefNumbers);
			// The append start page is written only for append tasks. FromXElement reads a missing
			// attribute as 0.
			if(this.TaskType == Task.TaskTypes.AppendFile || this.TaskType == Task.TaskTypes.AppendDatafield)
			{
				writer.WriteAttributeString("appendingStartPage", this.AppendingStartPage.ToString(CultureInfo.InvariantCulture));
			}
			// Written in UTC so the value reads back the same way in FromXElement.
			writer.WriteAttributeString("completedAt", XmlConvert.ToString(this.CompletedAt, XmlDateTimeSerializationMode.Utc));
			// Optional identifiers are left out when null or whitespace, and read back as null.
			if(!string.IsNullOrWhiteSpace(this.BatchId))
			{
				writer.WriteAttributeString("batchId", this.BatchId);
			}
			if(!string.IsNullOrWhiteSpace(this.PayloadId))
			{
				writer.WriteAttributeString("payloadId", this.PayloadId);
			}
			if(!string.IsNullOrWhiteSpace(this.DataReferenceId))
			{
				writer.WriteAttributeString("dataReferenceId", this.DataReferenceId);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reverses AppendToDocument. The attribute name "clientid" is lower case in both places,
		/// so a change to it must be made in both.
		/// </summary>
		internal static Modification FromXElement(XElement root)
		{
			if(root == null)
			{
				return null;
			}

			var stringDocRefNumbers = root.GetAttributeValue("docRefNumber", string.Empty);
			// Empty entries are dropped, so "" gives no numbers and "1,,2" gives 1 and 2. A part
			// that is not a number throws FormatException from int.Parse.
			var docRefNumbers = stringDocRefNumbers
				.Split(new[] { DocRefNumbersSplitter }, StringSplitOptions.RemoveEmptyEntries)
				.Select(int.Parse)
				.ToList();

			// A missing or empty completedAt gives DateTime.MinValue instead of throwing.
			var completedAtValue = default(DateTime);
			var completedAt = root.GetAttributeValue("completedAt", string.Empty);
			if(!string.IsNullOrEmpty(completedAt))
			{
				completedAtValue = XmlConvert.ToDateTime(completedAt, XmlDateTimeSerializationMode.Utc);
			}

			var transactionId = root.GetAttributeValue("transactionId");
			// Only TransactionId comes from the placeholder TransactionInformation. ClientId and
			// UserId are then set from the initializer below.
			var modification = new Modification(
				new TransactionInformation() { TransactionId = transactionId }, 
				completedAtValue, 
				docRefNumbers)
			{
				TaskType = (Task.TaskTypes)XmlUtils.EnumParse(typeof(Task.TaskTypes), root.GetAttributeValue("taskType"), true),
				ClientId = root.GetAttributeValue("clientid"),
				UserId = root.GetAttributeValue("userId"),
				ReferenceId = root.GetAttributeValue("referenceId"),
				AppendingStartPage = root.GetAttributeIntValue("appendingStartPage", 0),
				BatchId = root.GetAttributeValue("batchId", null),
				PayloadId = root.GetAttributeValue("payloadId", null),
				DataReferenceId = root.GetAttributeValue("dataReferenceId", null)
			};
			return modification;
		}
	}
}

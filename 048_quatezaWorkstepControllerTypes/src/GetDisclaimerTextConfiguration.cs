/*
 * Carries a disclaimer-text request: the base generic parameters plus optional RequestId and
 * TaskId values, serialized under "GetDisclaimerConfiguration". Instances come from the
 * parameterless constructor or from FromXElement, which is the only route into the private XML
 * constructor.
 */
namespace quateza.WorkstepController.Types
{
	using System;
    using System.Xml;
    using System.Xml.Linq;
	using Quatevio.Ssp.Common.QuatevioException;
	using Quatevio.Ssp.Common.Log;

	public class GetDisclaimerTextConfiguration : AbstractGenericParameterList
	{
		#region XML definition
		// Root element
		public new const String XmlRoot = "GetDisclaimerConfiguration";
		#endregion

		public GetDisclaimerTextConfiguration()
			: base()
		{
		}

		private GetDisclaimerTextConfiguration(XElement root)
			: base(root)
		{

			this.RequestId = XmlUtils.GetValue(root, "RequestId");
			this.TaskId = XmlUtils.GetValue(root, "TaskId");
		}

		#region Properties
		public String RequestId { get; set; }

		public String TaskId { get; set; }

		#endregion

		#region Document Manipulation

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			// Checked before anything is written, so a null writer leaves no partial element.
			if (writer == null)
			{
				throw new QuatevioArgumentNullException("writer", CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty("writer"));
			}

			writer.WriteStartElement(GetDisclaimerTextConfiguration.XmlRoot);

			base.AppendToDocument(writer, outputDefinition);

			// Null, empty and whitespace-only IDs are left out entirely. TaskId is written before
			// RequestId, and reading finds them by name, so the order does not matter on read.
			if (String.IsNullOrWhiteSpace(this.TaskId) == false)
			{
				XmlUtils.WriteElement(writer, "TaskId", this.TaskId);
			}

			if (String.IsNullOrWhiteSpace(this.RequestId) == false)
			{
				XmlUtils.WriteElement(writer, "RequestId", this.RequestId);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns null for a null element instead of an empty configuration.
		/// </summary>
		public static GetDisclaimerTextConfiguration FromXElement(XElement root)
		{
			if (root != null)
			{
				return new GetDisclaimerTextConfiguration(root);
			}
			return null;
		}

		/// <summary>
		/// AdditionalInformation is formatted with its own ToString, so a null value shows as
		/// empty.
		/// </summary>
		public override string ToString()
		{
			return $"RequestId: {this.RequestId}\nTaskId: {this.TaskId}\nAdditionalInformation: {this.AdditionalInformation}";
		}
		#endregion
	}
}

/*
 * Maps the top-level workstep controller result: an Ok or Failed outcome, an optional XML payload
 * for Ok, and error details for Failed. FromXElement checks the root name and turns the Result
 * text into a BaseResult through ParseBaseResult. It then reads either the OkInfo child or the
 * errorInfo block, along with that block's optional additionalErrorInfo list. AppendToDocument
 * writes the same structure with the assembly version as an attribute. GetOkResult and EmptyOkInfo
 * build a ready-made Ok document as plain text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

using Quatevio.Ssp.Common.QuatevioException;

using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types
{
	public partial class WorkstepControllerResult : ConfigElement
	{
		internal const string XmlErrorInfo = "errorInfo";
		internal const string XmlError = "error";
		internal const string XmlErrorMsg = "errorMsg";
		public WorkstepControllerResult()
		{

		}

		private static readonly string OkResult_1 = @"<oResult version=""" + Version + @""">
<Result Ok=""true"">
</Result>
<OkInfo>";

		private static readonly string OkResult_2 = @"</OkInfo>
</oResult>";

		/// <summary>
		/// Static fields initialize in textual order, so this field must stay below OkResult_1,
		/// whose value it concatenates.
		/// </summary>
		public static readonly string EmptyOkInfo = OkResult_1 + @"</OkInfo>
</oResult>";

		/// <summary>
		/// Reads the four-part assembly version each time it is accessed; the value goes into both
		/// the string templates and the version attribute.
		/// </summary>
		public static string Version => typeof(WorkstepControllerResult).Assembly.GetName().Version.ToString();

		public enum BaseResult
		{
			Ok,
			Failed
		}

		public BaseResult Result { get; set; }
		public XElement OkInfoChildNode { get; set; }
		public ErrorInfo ErrorInformation { get; set; }

		public static WorkstepControllerResult FromXElement(XElement root)
		{
			if (root == null)
			{
				return null;
			}

			if (root.Name != XmlRoot)
			{
				throw new QuatevioArgumentException(
						WscTypesExceptionLogMessage.ErrorOnParsingConfigRootNodeInvalid(XmlRoot),
						XmlRoot
					);
			}

			var result = new WorkstepControllerResult
			{
				Result = ParseBaseResult(XmlUtils.GetValue(root, "Result", false))
			};

			if (result.Result == BaseResult.Ok)
			{
				result.OkInfoChildNode = XmlUtils.GetChildNode(root.Element("OkInfo"));

			}
			else if (result.Result == BaseResult.Failed)
			{
				result.ErrorInformation = new ErrorInfo();
				XElement errorInfo = root.Element(XmlErrorInfo);
				result.ErrorInformation.ErrorID = XmlUtils.GetValue(errorInfo, ErrorInfo.XmlErrorId, string.Empty);
				result.ErrorInformation.SupportId =  XmlUtils.GetValue(errorInfo, ErrorInfo.XmlSupportId, string.Empty);
				result.ErrorInformation.ErrorMessage = XmlUtils.GetValue(errorInfo, ErrorInfo.XmlErrorMessage, string.Empty);

				// The dictionary is created even when no additional info exists, so a parsed
				// Failed result never has null AdditionalParameters.
				result.ErrorInformation.AdditionalParameters = new Dictionary<string, string>();
				if (WorkstepConfigurationParser.HasNode(errorInfo, "additionalErrorInfo"))
				{
					XElement legacyAdditionalErrorInfo = XmlUtils.GetNode(errorInfo, "additionalErrorInfo");
					var errors = legacyAdditionalErrorInfo?.Elements("Error")?.ToList();
					if (errors != null && errors.Any())
					{
						foreach (var additionalInfoElement in errors)
						{
							// Each Error child adds one entry, keyed by its error attribute and
							// valued by its errorMsg attribute. Dictionary.Add throws if two
							// entries share the same key.
							result.ErrorInformation.AdditionalParameters.Add(XmlUtils.GetAttributeValue(additionalInfoElement, XmlError), XmlUtils.GetAttributeValue(additionalInfoElement, XmlErrorMsg));
						}
					}
				}
			}

			return result;
		}

		public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("Result");
			}

			writer.WriteStartElement(XmlRoot);
			writer.WriteAttributeString("version", Version);
			if (this.Result == BaseResult.Ok)
			{
				// Result is written as the text true or false, which ParseBaseResult maps back to
				// Ok or Failed.
				WriteElement(writer, outputDefinition.AddXmlComments, "Result", "true", "Bool");
				if (OkInfoChildNode != null)
				{
					WriteElement(writer, outputDefinition.AddXmlComments, "OkInfo", OkInfoChildNode, "Child information (string, xml) optional, element can be null");
				}
			}
			else if (this.Result == BaseResult.Failed)
			{
				WriteElement(writer, outputDefinition.AddXmlComments, "Result", "false", "Bool");
				if (this.ErrorInformation != null)
				{
					if(outputDefinition.AddXmlComments)
					{
						writer.WriteComment("Error Information");
					}
					writer.WriteStartElement(XmlErrorInfo);
					WriteElement(writer, outputDefinition.AddXmlComments, ErrorInfo.XmlErrorId, this.ErrorInformation.ErrorID, "ErrorID (string)");
					WriteElement(writer, outputDefinition.AddXmlComments, ErrorInfo.XmlSupportId, this.ErrorInformation.SupportId, "SupportID (string)");
					WriteElement(writer, outputDefinition.AddXmlComments, ErrorInfo.XmlErrorMessage, this.ErrorInformation.ErrorMessage, "ErrorMessage (string)");
					// The additionalErrorInfo block is written only when at least one parameter
					// exists, so an empty dictionary leaves nothing in the output.
					if (this.ErrorInformation.AdditionalParameters != null && this.ErrorInformation.AdditionalParameters.Any())
					{
						if (outputDefinition.AddXmlComments)
						{
							writer.WriteComment("Additional error information");
						}
						writer.WriteStartElement("additionalErrorInfo");
						foreach (var pair in this.ErrorInformation.AdditionalParameters)
						{
							writer.WriteStartElement("Error");
							writer.WriteAttributeString(XmlError, pair.Key);
							writer.WriteAttributeString(XmlErrorMsg, pair.Value);
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// okInfo is inserted as raw text without escaping, so it must already be well-formed XML,
		/// or the resulting document will not parse.
		/// </summary>
		public static string GetOkResult(string okInfo)
		{
			return OkResult_1 + okInfo + OkResult_2;
		}

		/// <summary>
		/// bool.TryParse accepts true or false in any case, so "true" gives Ok and "False" gives
		/// Failed. Any other text, such as Ok, falls through to XmlUtils.EnumParse against the
		/// BaseResult names.
		/// </summary>
		private static BaseResult ParseBaseResult(string value)
		{
			if (bool.TryParse(value, out bool ok))
			{
				return ok ? BaseResult.Ok : BaseResult.Failed;
			}
			return (BaseResult)XmlUtils.EnumParse(typeof(BaseResult), value, true);
		}
	}
}

using System;
using System.Text;
using System.Xml;
using quateza.Sdk.PdfNetUtilities.PdfParser.Exceptions;
using quateza.Sdk.PdfNetUtilities.PdfParser.Internal;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.PdfNetUtilities.PdfParser.Fields
{
	/// <summary>
	/// A field information object containing reference value for another field information object.
	/// </summary>
	public class ReferenceInformation : SigFieldInformation
	{
		private string refId;

		/// <summary>
		/// Initializes an instance of <see cref="ReferenceInformation"/>.
		/// </summary>
		/// <param name="root">XML element containing reference informations.</param>
		/// <param name="positionUnit">Unit in which dimensions are expressed in.</param>
		public ReferenceInformation(XmlNode root, MetricUnits positionUnit)
		{
			// A null root leaves RefId null and Width and Height at 0.
			if (root != null)
			{
				try
				{
					// A non-empty refID attribute is required. Without one, the
					// FieldInformationException thrown here is wrapped again by the catch below.
					if (root.Attributes["refID"] != null && !string.IsNullOrEmpty(root.Attributes["refID"].Value))
						RefId = root.Attributes["refID"].Value;
					if (string.IsNullOrEmpty(RefId))
						throw new FieldInformationException("Reference ID is null or empty");

					// Each dimension is converted from positionUnit to PDF units. A missing
					// element leaves that dimension at 0.
					XmlNode size = root.SelectSingleNode("Size");
					if (size != null)
					{
						Width = XmlHelper.ToDouble(size);
						Width = MetricConversion.ToPdfUnits(Width, positionUnit);
					}

					var height = root.SelectSingleNode("Height");
					if (height != null)
					{
						Height = XmlHelper.ToDouble(height);
						Height = MetricConversion.ToPdfUnits(Height, positionUnit);
					}

					AddParameters(root);
				}
				catch (Exception e)
				{
					// Every failure, including XML or conversion errors, leaves as a
					// FieldInformationException with the original as inner exception.
					// SigFieldInformationCollection catches exactly this type to add the entry
					// number.
					throw new FieldInformationException("Reference Information deserialization failed", e);
				}
			}
		}

		/// <summary>
		/// Indicates the ID of the reference object.
		/// </summary>
		public string RefId
		{
			get { return refId; }
			set { refId = value; }
		}

		/// <summary>
		/// Returns a string representation of the object.
		/// </summary>
		/// <returns>String representation.</returns>
		public override string ToString()
		{
			var builder = new StringBuilder();
			builder.Append(RefId).Append(' ');
			builder.Append("Width: ").Append(Width).Append(" ;");
			builder.Append("Height: ").Append(Height).Append(" ;");
			builder.Append(ParametersToString());
			return builder.ToString();
		}
	}
}

using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using quateza.Sdk.PdfNetUtilities.PdfParser.Exceptions;
using quateza.Sdk.PdfNetUtilities.PdfParser.Internal;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.PdfNetUtilities.PdfParser.Fields
{
	/// <summary>
	/// Abstract class which encapsulates general parameters for a signature field.
	/// </summary>
	public abstract class SigFieldInformation
	{
		private double width;
		private double height;
		private Dictionary<string, List<string>> parameters = new Dictionary<string, List<string>>();

		/// <summary>
		/// Width of the signature field.
		/// </summary>
		public double Width
		{
			get { return width; }
			set { width = value; }
		}

		/// <summary>
		/// Height of the signature field.
		/// </summary>
		public double Height
		{
			get { return height; }
			set { height = value; }
		}

		/// <summary>
		/// Parameters of the signature field.
		/// </summary>
		public Dictionary<string, List<string>> Parameters
		{
			get { return parameters; }
			set { parameters = value; }
		}

		/// <summary>
		/// Adds a parameter to the signature field.
		/// </summary>
		/// <param name="key">Key of the parameter.</param>
		/// <param name="value">Value of the parameter.</param>
		/// <param name="flipRtlSequences">
		/// True to flip RTL character sequences.
		/// </param>
		public void AddParameter(string key, string value, bool flipRtlSequences)
		{
			// Parameters starts empty; this throws only when it has been set to null.
			if (flipRtlSequences)
			    value = StringUtils.FlipRtlCharacterSequences(value);
			// A repeated key appends to its existing list in call order, so one key can hold
			// several values. Validation reports such keys as duplicates.
			if (!Parameters.ContainsKey(key))
			{
				var values = new List<string> {value};
				Parameters.Add(key, values);
			}
			else
			{
				Parameters[key].Add(value);
			}
		}

		/// <summary>
		/// Adds parameters from an XML element.
		/// </summary>
		/// <param name="root">Root node containing parameters.</param>
		public void AddParameters(XmlNode root)
		{
			// The relative path selects only direct child Parameter elements, in document order.
			foreach (XmlNode node in root.SelectNodes("Parameter"))
			{
				KeyValuePair<string, string> param = XmlHelper.ParameterFromXmlNode(node);
				AddParameter(param.Key, param.Value, false);
			}
		}

		/// <summary>
		/// Gets a string containing all parameters of the object.
		/// </summary>
		/// <returns>String containing all parameters.</returns>
		protected string ParametersToString()
		{
			// A key k with values 1 and 2 gives "Parameters: k[1;2;] ;".
			var builder = new StringBuilder("Parameters: ");
			foreach (KeyValuePair<string, List<string>> param in Parameters)
			{
				builder.Append(param.Key).Append('[');
				foreach (string v in param.Value)
				{
					builder.Append(v).Append(';');
				}
				builder.Append(']');
			}
			builder.Append(" ;");
			return builder.ToString();
		}
	}
}

using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using quateza.Sdk.PdfNetUtilities.PdfParser.Exceptions;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Types;
using PointD = quateza.Sdk.Utilities.Types.PointD;

namespace quateza.Sdk.PdfNetUtilities.PdfParser.Fields
{
	public class FieldInformation : SigFieldInformation
	{
		#region private members
		private string _id;
		private int _pageNumber;
		private string _matchingSigFieldStr;
		private RectangleD _boundingBox;
		private bool _alreadyExists;
		#endregion


		#region public properties
		public string PatternFound
		{
			get { return _matchingSigFieldStr; }
		}

		private void _PatternFound(string foundPattern)
		{
			_matchingSigFieldStr = foundPattern;
		}


		public RectangleD BoundingBox
		{
			get { return _boundingBox; }
			set { this._boundingBox = value; }
		}


		public PointD LowerLeft
		{
			get { return new PointD(_boundingBox.X, _boundingBox.Y); }
		}


		public PointD UpperRight
		{
			// For example, X=100, Y=200, Width=150 and Height=40 give (250, 240).
			get { return new PointD(_boundingBox.X + _boundingBox.Width, _boundingBox.Y + _boundingBox.Height); }
		}


		public int PageNumber
		{
			get { return _pageNumber; }
		}

		private void _PageNumber(int pageNumber)
		{
			// Page numbers come from the PDFNet page iterator, which starts at 1.
			if (pageNumber < 1) throw new ArgumentException("Page-number is 1-based and must not be smaller than 1!");
			_pageNumber = pageNumber;
		}


		public bool SigFieldAlreadyExists
		{
			get { return _alreadyExists; }
		}

		private void _SigFieldAlreadyExists(bool alreadyExists)
		{
			_alreadyExists = alreadyExists;
		}
		#endregion


		#region public properties
		public string Id
		{
			get { return _id; }
			set
			{
				// Null or empty values are ignored and keep the previous id.
				if (!string.IsNullOrEmpty(value))
				{
					_id = value;
				}
			}
		}
		#endregion


		#region intern methods
		internal XmlNode ToXmlNode(MetricUnits unit)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// The node belongs to this fresh document, so it must be imported before it is
			// inserted into another XmlDocument.
			return this.ToXmlNode(unit, xmlDoc);
		}


		internal XmlNode ToXmlNode(MetricUnits unit, XmlDocument xmlDoc)
		{
			XmlNode rootSignatureFieldNode = xmlDoc.CreateElement("SignatureField");

			// A new GUID is written on every call, so serializing the same field twice gives
			// different ids.
			rootSignatureFieldNode.AppendAttribute("id", Guid.NewGuid().ToString());
			XmlNode signatureFieldNode = rootSignatureFieldNode.SetChildNode("FieldName", PatternFound);
			signatureFieldNode.SetAttribute("tmpLowerLeftX", BoundingBox.FormatLeft(unit));
			signatureFieldNode.SetAttribute("tmpLowerLeftY", BoundingBox.FormatBottom(unit));
			rootSignatureFieldNode.SetKeyCoordinates(BoundingBox, PageNumber, unit);

			// Values of -1 or lower are treated as unset and not written.
			if (Width > -1)
			{
				rootSignatureFieldNode.SetKeyValue("Width", Width);
			}
			if (Height > -1)
			{
				rootSignatureFieldNode.SetKeyValue("Height", Height);
			}

			if (Parameters != null)
			{
				foreach (KeyValuePair<string, List<string>> parameter in Parameters)
				{
					rootSignatureFieldNode.SetParameterNode(parameter);
				}
			}

			return rootSignatureFieldNode;
		}


		/// <summary>
		/// Returns all values of the paramater name <paramref name="paramName">paramName</paramref> (e.g. sigid1, sigid2, sigid3)
		/// </summary>
		/// <returns>All parameter values that match the given parameter 
		///          <paramref name="paramName">paramName</paramref>. If no parameter values could be found by the given
		///          parameter name null is returned</returns>
		public List<string> GetParameterValue(string paramName, bool ignoreCase)
		{
			if (!ignoreCase)
			{
				if (this.Parameters.ContainsKey(paramName))
				{
					return Parameters[paramName];
				}
			}
			else
			{
				// With ignoreCase the result is never null: it is empty when nothing matches, and
				// it merges the values of every key that compares equal.
				List<string> retList = new List<string>();
				foreach (KeyValuePair<string, List<string>> parameter in Parameters)
				{
					// Both keys are trimmed and lowercased, so " SigID" and "sigid" count as the
					// same name.
					if (FieldInformation.ConvertValueToComparable(parameter.Key) == FieldInformation.ConvertValueToComparable(paramName))
					{
						retList.AddRange(parameter.Value);
					}
				}

				return retList;
			}

			// Reached only in the case-sensitive branch when the key is missing.
			return null;
		}


		/// <summary>
		/// Checks if an actual parameter name exists (e.g. sigid1, sigid2, sigid3)
		/// </summary>
		/// <returns>'true' if the given parameter 
		///          <paramref name="paramName">paramName</paramref> could be found, 'false' 
		///          otherwise.
		///</returns>
		public bool HasParamater(string paramName, bool ignoreCase)
		{
			List<string> retValue = this.GetParameterValue(paramName, ignoreCase);
			return (retValue != null && retValue.Count > 0);
		}


		/// <summary>
		/// Gets all available parameters for this signature field, e.g. sigid, reason, page etc.
		/// The values returned by this method can directly be used to query for the parameters via
		/// 'HasParamater' and 'GetParameterValue'
		/// </summary>
		/// <returns>All available parameters that have been set for the parsed signature field,
		/// or an empty array if there were none parameters set</returns>
		public string[] AvailableParameters(bool ignoreCase)
		{
			List<string> retList = new List<string>();
			string tmpValue;
			foreach (KeyValuePair<string, List<string>> parameter in Parameters)
			{
				// The case-sensitive list keeps raw keys. The ignoreCase list holds normalized,
				// deduplicated keys, which fit ignoreCase queries.
				if (!ignoreCase)
				{
					retList.Add(parameter.Key);
					continue;
				}

				tmpValue = FieldInformation.ConvertValueToComparable(parameter.Key);
				if (!retList.Contains(tmpValue))
				{
					retList.Add(tmpValue);
				}
			}
			return retList.ToArray();
		}


		public override string ToString()
		{
			StringBuilder retString = new StringBuilder();
			retString.Append(PatternFound);
			retString.Append(' ');
			retString.Append(BoundingBox.CreateBoundsString());
			retString.Append("\n\tPage: ");
			retString.Append(PageNumber).Append("\n");

			retString.Append(ParametersToString());
			return retString.ToString();
		}
		#endregion


		#region static methods
		/// <summary>
		/// Uses the current culture's lowercasing. A null input throws.
		/// </summary>
		internal static string ConvertValueToComparable(string toConv)
		{
			string tmp = toConv;
			return tmp.Trim().ToLower();
		}
		#endregion
	}
}

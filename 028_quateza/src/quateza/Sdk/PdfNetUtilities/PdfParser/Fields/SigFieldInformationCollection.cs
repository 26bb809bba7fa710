using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using quateza.Sdk.PdfNetUtilities.PdfParser.Exceptions;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.PdfNetUtilities.PdfParser.Fields
{
	/// <summary>
	/// A collection of <see cref="FieldInformation"/> objects plus
	/// a collection of <see cref="ReferenceInformation"/> objects.
	/// </summary>
	public class SigFieldInformationCollection
	{
		private FieldInformationCollection fieldInformationCollection = new FieldInformationCollection();
		private Dictionary<string, ReferenceInformation> referenceInformation = new Dictionary<string, ReferenceInformation>();

		/// <summary>
		/// Initializes an instance of <see cref="SigFieldInformationCollection"/> from XML.
		/// </summary>
		/// <param name="xml">XML to deserialize from.</param>
		public SigFieldInformationCollection(XmlDocument xml)
		{
			// Header settings are read as child elements (Version, GrowthBehaviour, PositionUnit),
			// not as attributes. For Version only presence is checked, not content.
			if (xml.DocumentElement == null || xml.DocumentElement.Name != "FieldInformation")
				throw new ArgumentException("Document root element is null or its name is not equal to 'FieldInformation'");
			var root = xml.DocumentElement;
			var version = root.SelectSingleNode("Version");
			if (version == null)
				throw new FieldInformationException("No version tag found.");

			var growthBehaviourElem = root.SelectSingleNode("GrowthBehaviour");
			if (growthBehaviourElem == null)
				throw new FieldInformationException("No growth behaviour tag found.");
			if (growthBehaviourElem.InnerText.Trim() != "TempLeftBottom")
				throw new FieldInformationException("Only TempLeftBottom is currently supported as growth behaviour.");

			var positionUnitElem = root.SelectSingleNode("PositionUnit");
			if (positionUnitElem == null)
				throw new FieldInformationException("No positionUnit tag found.");
			// The unit name is trimmed and compared case-insensitively. Any other value throws.
			var micro = positionUnitElem.InnerText.Trim().ToLowerInvariant();
			MetricUnits unit;
			switch (micro)
			{
			    case "pixelperpdfunit":
				    unit = MetricUnits.PdfUnits;
				    break;
			    case "millimeters":
				    unit = MetricUnits.Millimeters;
				    break;
			    case "inches":
				    unit = MetricUnits.Inches;
				    break;
			    default:
				    throw new FieldInformationException("Unknown position unit. '" + positionUnitElem.InnerText + "' is unsupported!");
			}

			// Only the exact trimmed text "true" enables separated references. A missing element
			// or any other text means false, and reference entries are then skipped entirely.
			var areReferencesSeparatedElem = root.SelectSingleNode("ReferencesSeparated");
			bool areRefsSeparated = false;
			if (areReferencesSeparatedElem != null)
				areRefsSeparated = areReferencesSeparatedElem.InnerText.Length > 0 &&
				                   areReferencesSeparatedElem.InnerText.Trim() == "true";

			// 1-based position among all FieldInformationEntry elements, reference entries
			// included, used only in the error message.
			int i = 1;
			foreach (XmlNode node in xml.DocumentElement.SelectNodes("FieldInformationEntry"))
			{
				try
				{
					// if the node is a reference information
					if(node.Attributes != null && node.Attributes["refID"] != null)
					{
				        // if the references are separated, parse them separately
                        if (areRefsSeparated)
					    {
                            // refIDs must be unique. A duplicate throws and aborts the whole
                            // parse.
                            var ri = new ReferenceInformation(node, unit);

                            // check for duplicates
                            if (referenceInformation.ContainsKey(ri.RefId))
                                throw new FieldInformationException(string.Format("Duplicate entry with refId '{0}'", ri.RefId));
                            
                            referenceInformation.Add(ri.RefId, new ReferenceInformation(node, unit));
					    }
					    // if the references are merged, do nothing
				    }
                    // else the node is a field information
					else
                        fieldInformationCollection.Add(new FieldInformation(node, unit));
				}
				catch (FieldInformationException fie)
				{
					// Only FieldInformationException is wrapped with the entry number. Other
					// exceptions propagate as they are.
					throw new FieldInformationException("Exception while parsing field information entry " + i + ". Entry is:\n" + node.OuterXml, fie);
				}
				++i;
			}
		}

		/// <summary>
		/// A collection of <see cref="FieldInformation"/> objects.
		/// </summary>
		public FieldInformationCollection FieldInformationCollection
		{
			get { return fieldInformationCollection; }
			set { fieldInformationCollection = value; }
		}

		/// <summary>
		/// A collection of <see cref="ReferenceInformation"/> objects.
		/// </summary>
		public Dictionary<string, ReferenceInformation> ReferenceInformation
		{
			get { return referenceInformation; }
			set { referenceInformation = value; }
		}

		/// <summary>
		/// Merges references and field informations together. This basically creates
		/// one field information collection AND replaces all reference parameters
		/// (e.g. Size or Height attributes) in the field informations.
		/// </summary>
		/// <param name="fieldInformationCollection">field informations to add to.</param>
		public void Merge(FieldInformationCollection fieldInformationCollection)
		{
			// Each input field is added once to this collection, in input order. It is merged when
			// its single refID value names a known reference and added unchanged otherwise,
			// including when the refID list is empty or the ID is unknown.
			foreach(var fi in fieldInformationCollection)
			{
				if(fi.Parameters != null)
				{
					if(fi.Parameters.ContainsKey("refID"))
					{
						var refIdList = fi.Parameters["refID"];
						if (refIdList == null || refIdList.Count < 1)
						{
							this.fieldInformationCollection.Add(fi);
							continue;
						}

						// More than one refID value throws. Fields already added before the throw
						// stay in this collection.
						if (refIdList.Count > 1)
							throw new FieldInformationException("Missing reference IDs in field information entry");
                        
						if(!referenceInformation.ContainsKey(refIdList[0]))
						{
							this.fieldInformationCollection.Add(fi);
							continue;
						}

						var refInfo = referenceInformation[refIdList[0]];	
                        var mergedFi = this.Merge(fi, refInfo);
						this.fieldInformationCollection.Add(mergedFi);
						continue;
					}
				}

				this.fieldInformationCollection.Add(fi);
			}
		}

		/// <summary>
		/// The result keeps a's page, bounding box and pattern. A reference parameter replaces a's
		/// whole value list for the same key. Value lists are the same List instances as in a and
		/// b, not copies.
		/// </summary>
		private FieldInformation Merge(FieldInformation a, ReferenceInformation b)
		{
			// we make a new FieldInformation
			var res = new FieldInformation(a.PageNumber, a.BoundingBox, a.PatternFound);

			// we add the parameters of field info a except reference id parameters.
			foreach(KeyValuePair< string, List<string> > p in a.Parameters)
			{
				if(p.Key == "refID")
					continue;

				res.Parameters.Add(p.Key, p.Value);
			}

			// we add the parameters of b which overrides existing width, height tags in a.
			foreach (KeyValuePair<string, List<string>> p in b.Parameters)
			{
				if (res.Parameters.ContainsKey(p.Key))
					res.Parameters.Remove(p.Key);

				res.Parameters.Add(p.Key, p.Value);
			}

			// we take width and height from b.
			res.Width = b.Width;
			res.Height = b.Height;

			//return the merged object.
			return res;
		}

		/// <summary>
		/// Returns string representation of this object.
		/// </summary>
		/// <returns>String representation of this object.</returns>
		public override string ToString()
		{
			var builder = new StringBuilder("SigFieldInformationCollection:\n");
			builder.Append(fieldInformationCollection);
			builder.Append("References:\n");
			builder.Append("Contains ").Append(referenceInformation.Count).Append('\n');
			foreach (KeyValuePair<string, ReferenceInformation> entry in referenceInformation)
				builder.Append('\t').Append(entry.Value).Append('\n');
			return builder.ToString();
		}
	}
}

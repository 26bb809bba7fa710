/*
 * Turns a list of signature fields into a ConfigDocument built from an XML template whose text
 * comes from ControlState.GetMessageText. Build loads the template and detaches its single
 * field-template element. It then appends a filled copy of that element per distinct field, writes
 * the total, unsigned and item counts, and adds optional name/value elements. Build resets the
 * fields list and customValues on every call, so no state carries over between calls.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using quateza.Sdk.Utilities.Xml;

internal sealed class DocumentBuilder
{
	private List<KeyValuePair<string, string>> customValues;
	private int itemCount;
	private readonly List<SignatureFieldModel> fields = new List<SignatureFieldModel>();

	public DocumentBuilder()
	{
	}

	private void ClearFields()
	{
		fields.Clear();
	}

	private void AddField(SignatureFieldModel field)
	{
		// Duplicates, as judged by Contains and so by the model's equality, are skipped. The total
		// written by Build therefore counts distinct fields: three entries with one repeated give
		// 2.
		if (!fields.Contains(field))
		{
			fields.Add(field);
		}
	}

	private void AddFields(List<SignatureFieldModel> fieldList)
	{
		foreach (SignatureFieldModel field in fieldList)
		{
			AddField(field);
		}
	}

	private static void SetChildText(XmlNode parent, string childName, string text)
	{
		// The child is found by an XPath built from a fixed prefix plus childName. A missing child
		// throws, so the field template must contain every child Build fills.
		XmlNode child = parent.SelectSingleNode(StringResolver.GetString(-378120059) + childName);
		if (child == null)
		{
			throw new Exception(StringResolver.GetString(-378137446) + childName);
		}
		child.InnerText = text;
	}

	public ConfigDocument Build(List<SignatureFieldModel> fieldList, int count, List<KeyValuePair<string, string>> values)
	{
		ClearFields();
		AddFields(fieldList);
		customValues = new List<KeyValuePair<string, string>>();
		// AddRange throws on a null list, so callers pass an empty list when there are no values.
		customValues.AddRange(values);
		itemCount = count;
		XmlDocument template = SafeXmlDocument.FromString(ControlState.GetMessageText(), false);
		XmlNode fieldTemplate = template.SelectSingleNode(StringResolver.GetString(-378136732));
		if (fieldTemplate == null)
		{
			throw new Exception(StringResolver.GetString(-378136818));
		}
		// Detaching the template first keeps an empty field element out of the output. The
		// document is then re-parsed, so fieldTemplate belongs to another document and must be
		// imported below.
		fieldTemplate.ParentNode.RemoveChild(fieldTemplate);
		XmlDocument document = SafeXmlDocument.FromString(template.OuterXml, false);
		int unsignedCount = 0;
		foreach (SignatureFieldModel field in fields)
		{
			XmlNode fieldNode = document.ImportNode(fieldTemplate, true);
			document.DocumentElement.AppendChild(fieldNode);
			SetChildText(fieldNode, StringResolver.GetString(-378136635), field.GetLabel());
			SetChildText(fieldNode, StringResolver.GetString(-378136609), field.IsSigned() ? StringResolver.GetString(-378117509) : StringResolver.GetString(-378119213));
			if (field.IsSigned())
			{
				SetChildText(fieldNode, StringResolver.GetString(-378136596), StringResolver.GetString(-378136588));
			}
			else
			{
				unsignedCount++;
			}
			SetChildText(fieldNode, StringResolver.GetString(-378136704), field.GetName());
			SetChildText(fieldNode, StringResolver.GetString(-378136682), field.GetPage().ToString(CultureInfo.InvariantCulture));
		}
		XmlNode totalNode = document.SelectSingleNode(StringResolver.GetString(-378136663));
		if (totalNode == null)
		{
			throw new Exception(StringResolver.GetString(-378137018));
		}
		totalNode.InnerText = fields.Count.ToString();
		XmlNode unsignedNode = document.SelectSingleNode(StringResolver.GetString(-378137072));
		if (unsignedNode == null)
		{
			throw new Exception(StringResolver.GetString(-378136891));
		}
		unsignedNode.InnerText = unsignedCount.ToString();
		XmlNode countNode = document.SelectSingleNode(StringResolver.GetString(-378136913));
		if (countNode == null)
		{
			throw new Exception(StringResolver.GetString(-378138293));
		}
		countNode.InnerText = itemCount.ToString();
		// The values container is looked up only when there are values, so a template without it
		// still works for an empty list.
		if (customValues.Count > 0)
		{
			XmlNode valuesNode = document.SelectSingleNode(StringResolver.GetString(-378138348));
			if (valuesNode == null)
			{
				throw new Exception(StringResolver.GetString(-378138320));
			}
			foreach (KeyValuePair<string, string> pair in customValues)
			{
				XmlElement valueElement = document.CreateElement(StringResolver.GetString(-378138239));
				// A null or empty value leaves the element without text; only the name attribute
				// is set.
				if (!string.IsNullOrEmpty(pair.Value))
				{
					valueElement.InnerText = pair.Value;
				}
				XmlAttribute nameAttribute = document.CreateAttribute(StringResolver.GetString(-378111343));
				nameAttribute.Value = pair.Key;
				valueElement.Attributes.Append(nameAttribute);
				valuesNode.AppendChild(valueElement);
			}
		}
		return new ConfigDocument(document);
	}
}

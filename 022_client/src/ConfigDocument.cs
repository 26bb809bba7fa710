/*
 * Wraps a configuration XML document whose root element must have one fixed name. It turns each
 * matching entry node into a ConfigEntry, then checks the entry total and the count of non-hidden
 * entries against counts stored in the document itself. The constructor re-parses the caller's XML
 * from its text, so later reads use that parsed document, and ToXmlDocument hands back yet another
 * fresh parse. Each ConfigEntry reads its child elements through SelectValue, which demands
 * exactly one match, so a missing or repeated element throws instead of yielding a default.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using quateza.Sdk.Utilities.Xml;

internal sealed class ConfigDocument
{
	public ConfigDocument(XmlDocument xml)
	{
		this.SetEntries(null);
		if (xml == null)
		{
			throw new Exception(StringResolver.GetString(-378138404));
		}
		if (xml.DocumentElement.Name != StringResolver.GetString(-378138380))
		{
			throw new Exception(StringResolver.GetString(-378138495));
		}
		this.document = SafeXmlDocument.FromString(xml.OuterXml, false);
		List<ConfigDocument.ConfigEntry> list = new List<ConfigDocument.ConfigEntry>();
		int activeCount = 0;
		// IsHidden runs for every node here, so an entry whose hidden flag holds anything but the
		// two accepted values aborts the whole constructor.
		foreach (object item in this.document.SelectNodes(StringResolver.GetString(-378136732)))
		{
			XmlNode node = (XmlNode)item;
			ConfigDocument.ConfigEntry entry = new ConfigDocument.ConfigEntry(node);
			if (!entry.IsHidden())
			{
				activeCount++;
			}
			list.Add(entry);
		}
		this.SetEntries(list.ToArray());
		// A result of -1 from these getters means the stored count node is missing, is not an
		// integer, or is negative.
		if (this.GetEntryCount() == -1)
		{
			throw new Exception(StringResolver.GetString(-378138443));
		}
		if (this.GetActiveEntryCount() == -1)
		{
			throw new Exception(StringResolver.GetString(-378137766));
		}
		// Example: a stored count of 3 with only 2 entry nodes throws, with both numbers in the
		// message.
		if (this.GetEntryCount() != this.GetEntries().Length)
		{
			throw new Exception(StringResolver.GetString(-378137737) + this.GetEntryCount().ToString() + StringResolver.GetString(-378137826) + this.GetEntries().Length.ToString() + StringResolver.GetString(-378112842));
		}
		if (this.GetActiveEntryCount() != activeCount)
		{
			throw new Exception(StringResolver.GetString(-378137801) + this.GetActiveEntryCount().ToString() + StringResolver.GetString(-378137642) + activeCount.ToString() + StringResolver.GetString(-378112842));
		}
	}

	public ConfigDocument.ConfigEntry[] GetEntries()
	{
		return this.entries;
	}

	private void SetEntries(ConfigDocument.ConfigEntry[] value)
	{
		this.entries = value;
	}

	public int GetEntryCount()
	{
		try
		{
			// Any failure falls into the empty catch and yields -1. That includes a missing node
			// (SelectSingleNode gives null), non-numeric text, or the exception thrown here on
			// purpose for a negative value.
			int count = int.Parse(this.document.SelectSingleNode(StringResolver.GetString(-378136663)).InnerText.Trim());
			if (count < 0)
			{
				throw new Exception();
			}
			return count;
		}
		catch
		{
		}
		return -1;
	}

	public int GetActiveEntryCount()
	{
		try
		{
			int count = int.Parse(this.document.SelectSingleNode(StringResolver.GetString(-378137072)).InnerText.Trim());
			if (count < 0)
			{
				throw new Exception();
			}
			return count;
		}
		catch
		{
		}
		return -1;
	}

	public XmlDocument ToXmlDocument()
	{
		return SafeXmlDocument.FromString(this.document.OuterXml, false);
	}

	private readonly XmlDocument document;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ConfigDocument.ConfigEntry[] entries;

	internal sealed class ConfigEntry
	{
		public ConfigEntry(XmlNode node)
		{
			if (node.Name != StringResolver.GetString(-378115286))
			{
				throw new Exception(StringResolver.GetString(-378138220));
			}
			this.node = node;
		}

		public string GetName()
		{
			// Name and value are returned untrimmed, unlike the hidden flag and the order, which
			// are trimmed before comparing or parsing.
			return this.SelectValue(StringResolver.GetString(-378136635));
		}

		public bool IsHidden()
		{
			string value = this.SelectValue(StringResolver.GetString(-378136609)).Trim();
			if (value == StringResolver.GetString(-378119213))
			{
				return false;
			}
			if (value == StringResolver.GetString(-378117509))
			{
				return true;
			}
			throw new Exception(StringResolver.GetString(-378138184));
		}

		public string GetValue()
		{
			return this.SelectValue(StringResolver.GetString(-378136704));
		}

		public int GetOrder()
		{
			// Only a non-negative integer is accepted; "-1" and non-numeric text both end in the
			// same exception after the catch.
			string value = this.SelectValue(StringResolver.GetString(-378136682)).Trim();
			try
			{
				int order = int.Parse(value);
				if (order < 0)
				{
					throw new Exception();
				}
				return order;
			}
			catch
			{
			}
			throw new Exception(StringResolver.GetString(-378138526));
		}

		public XmlDocument ToXmlDocument()
		{
			return SafeXmlDocument.FromString(this.node.OuterXml, false);
		}

		public string SelectValue(string elementName)
		{
			XmlNodeList xmlNodeList = this.node.SelectNodes(StringResolver.GetString(-378120059) + elementName);
			// Exactly one matching child is required; zero or two matches throw with the element
			// name in the message.
			if (xmlNodeList.Count != 1)
			{
				throw new Exception(StringResolver.GetString(-378138606) + elementName + StringResolver.GetString(-378138587));
			}
			return xmlNodeList[0].InnerText;
		}

		private readonly XmlNode node;
	}
}

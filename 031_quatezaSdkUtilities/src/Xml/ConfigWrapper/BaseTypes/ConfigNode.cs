/*
 * Reads and writes the text and attributes of a single configuration element, and converts that
 * text to typed values with the converters registered at the root ConfigBase. Reading a missing
 * element yields an empty string. Writing a value or reading attributes needs the element to
 * exist, and _GetNode can create it on demand for paths that contain "/.".
 */
using System;
using System.Xml;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes
{
	public class ConfigNode : ConfigBase
	{
		public ConfigNode(ConfigBase parent, string xpath, XmlDocument xml) : base(parent, xpath, xml)
		{
		}

		private XmlNode _GetNode()
		{
			XmlNode node = Xml.SelectSingleNode(XPath);

			if (node == null)
			{
				try
				{
					// Only a path containing "/." can be completed. The part up to and including
					// "/." must already exist, and each segment after it is looked up and created
					// as an empty element when absent. For "/cfg/./a/b", "/cfg/." must match, then
					// <a> is added under it if missing, then <b> under <a>.
					const string suffix = "/.";
					int idx = XPath.IndexOf(suffix);

					if (idx != -1)
					{
						string parentXPath = XPath.Substring(0, idx + suffix.Length);
						string parentNodeNames = XPath.Substring(idx + suffix.Length + 1);

						XmlNode curNode = Xml.SelectSingleNode(parentXPath);

						if (curNode == null)
						{
							throw new Exception("Invalid xml path");
						}

						// Each segment goes to CreateElement, so segments must be plain element
						// names. Anything else throws and is reported as an invalid XPath.
						string[] parts = parentNodeNames.Split(new[] {"/"}, StringSplitOptions.None);
						foreach (string part in parts)
						{
							string xPath = parentXPath + "/" + part;
							XmlNode tmpNode = Xml.SelectSingleNode(xPath);
							if (tmpNode == null)
							{
								tmpNode = Xml.CreateElement(part);
								curNode.AppendChild(tmpNode);
							}

							parentXPath = xPath;
							curNode = tmpNode;
						}
						node = curNode;
					}
				}
				catch (Exception ex)
				{
					throw new ConfigWrapperConfigException("Invalid XPath", ex);
				}
			}

			return node;
		}

		public string Value
		{
			// read the current value from the config file
			get
			{
				XmlNode n = _GetNode();
				if (n != null)
				{
					return n.InnerText;
				}

				return string.Empty;
			}

			// write a new value to the config file
			set
			{
				XmlNode n = _GetNode();
				if (n == null)
				{
					throw new ConfigWrapperConfigException("Could not set new value. XMLNode not found.");
				}

				n.InnerText = value;
			}
		}

		public bool Value_AsBool => ConvertValue<bool>();

		public int Value_AsInt => ConvertValue<int>();

		public double Value_AsDouble => ConvertValue<double>();

		public XmlAttributeCollection Attributes
		{
			get
			{
				XmlNode n = _GetNode();
				if (n == null)
				{
					throw new ConfigWrapperConfigException("Could not set new value. XMLNode not found.");
				}

				return n.Attributes;
			}
		}

		public string Attribute_Values => GetAttributeValue("Values");

		/// <summary>
		/// A missing attribute passes null, which BoolConverter reads as false.
		/// </summary>
		public bool Attribute_DisableUserConfig => ConvertValue<bool>(GetAttributeValue("DisableUserConfig"));

		public string GetAttributeValue(string attributeName)
		{
			if (attributeName == null)
			{
				return null;
			}

			XmlAttributeCollection ac = Attributes;
			if (ac == null)
			{
				return null;
			}

			XmlAttribute attr = ac[attributeName];
			return attr?.Value;
		}

		public T ConvertValue<T>(string value)
		{
			if (HasConverter((typeof(T))))
			{
				return GetConverter<T>().Convert(value);
			}

			throw new ConfigWrapperConversionUnsupportedException(typeof(T));
		}

		public T ConvertValue<T>()
		{
			return ConvertValue<T>(Value);
		}

		public override string ToString()
		{
			return Value;
		}
	}
}

/*
 * Wraps one location in an XML configuration document and holds a registry of converters from text
 * to typed values. The XPath is rebuilt on each access by joining the path segments of every
 * ancestor. Only the root object, the one with no parent, owns the registry. Every descendant
 * reaches the root's registry through its Parent chain, so a converter added anywhere applies to
 * the whole tree.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Converters;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes
{
	public class ConfigBase
	{
		private readonly Dictionary<Type, object> m_Converters;
		private readonly ConfigBase m_Parent;
		private readonly string m_XPath = string.Empty;
		private readonly XmlDocument m_xml;

		public ConfigBase(ConfigBase parent, string xpath, XmlDocument xml)
		{
			// The root starts with converters for bool, int and double. Adding one of those types
			// again throws, because the dictionary rejects duplicate keys.
			if (parent == null)
			{
				m_Parent = null;
				m_Converters = new Dictionary<Type, object>();

				AddConverter(new BoolConverter());
				AddConverter(new IntConverter());
				AddConverter(new DoubleConverter());
			}
			else
			{
				m_Parent = parent;
				m_Converters = null;
			}

			m_XPath = xpath;
			m_xml = xml ?? SafeXmlDocument.NewInstance(false);
		}

		protected Dictionary<Type, object> Converters => m_Converters ?? Parent.Converters;

		public XmlDocument Xml => m_xml;

		public ConfigBase Parent => m_Parent;

		public XmlNode XmlNode => Xml.SelectSingleNode(XPath);

		public string XPath
		{
			get
			{
				string path;
				if (Parent == null)
				{
					path = m_XPath ?? string.Empty;
				}
				else
				{
					string parentPath = Parent.XPath;
					string childPath;
					childPath = (m_XPath ?? string.Empty);
					// A separator is added only when the child lacks one: parent "/cfg" with "a"
					// or "/a" gives "/cfg/a". An empty child gives "/cfg/", which is trimmed to
					// "/cfg" below.
					path = (!childPath.StartsWith("/")) ? $"{parentPath}/{childPath}" : $"{parentPath}{childPath}";
				}

				if (path.EndsWith("/"))
				{
					path = path.Remove(path.Length - 1);
				}

				return path;
			}
		}

		public void AddConverter<T>(AbstractConverter<T> converter)
		{
			Converters.Add(typeof(T), converter);
		}

		public AbstractConverter<T> GetConverter<T>()
		{
			return (AbstractConverter<T>)Converters[typeof(T)];
		}

		public bool HasConverter(Type t)
		{
			return Converters.ContainsKey(t);
		}

		public void RemoveConverter(Type t)
		{
			Converters.Remove(t);
		}
	}
}

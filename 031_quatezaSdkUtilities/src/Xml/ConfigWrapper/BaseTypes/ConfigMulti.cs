/*
 * Exposes every node matched by an XPath as an array of typed config objects, one per match. Each
 * object is created through T's (ConfigBase, string, XmlDocument) constructor.
 */
using System;
using System.Reflection;
using System.Xml;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes
{
	public class ConfigMulti<T> : ConfigBase where T : ConfigBase
	{
		private readonly string m_xPath;

		public ConfigMulti(ConfigBase parent, string xPath, XmlDocument xml) : base(parent, xPath, xml)
		{
			m_xPath = xPath;
		}

		public T[] Entries
		{
			get
			{
				XmlNodeList list = Xml.SelectNodes(XPath);
				var ret = new T[list.Count];
				ConstructorInfo ci;
				Type t = typeof(T);

				try
				{
					ci = t.GetConstructor(new[] {typeof(ConfigBase), typeof(string), typeof(XmlDocument)});
					if (ci == null)
					{
						throw new ConfigWrapperConfigException("Could not determine object constructor");
					}
				}
				catch (Exception ex)
				{
					throw new ConfigWrapperConfigException("Constructor not found or some other error has occured", ex);
				}

				for (int i = 0; i < list.Count; i++)
				{
					// XPath positions start at 1, so three matches of "item" give "item[1]" to
					// "item[3]". Each entry is built under this object's Parent with the raw path,
					// not the joined one.
					ret[i] = (T)ci.Invoke(new object[] {Parent, m_xPath + "[" + (i + 1).ToString() + "]", Xml});
				}

				return ret;
			}
		}
	}
}

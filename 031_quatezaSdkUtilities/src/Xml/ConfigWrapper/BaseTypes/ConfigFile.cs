/*
 * Base for a typed configuration file bound to an XML document and a root XPath. Subclasses supply
 * the root ConfigBase, and the converter methods here forward to its registry. Subclasses also
 * supply ReloadActions, which reads the document, and Reload wraps any failure from it in
 * ConfigWrapperConfigException.
 */
using System;
using System.Text;
using System.Xml;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Converters;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes
{
	public abstract class ConfigFile
	{
		private string baseXPath;
		private XmlDocument xmlDocument;

		protected ConfigFile(XmlDocument xmlDoc, string rootNode)
		{
			Xml = xmlDoc;
			BaseXPath = rootNode;

			// ReloadActions runs here, before the derived constructor's body, so it sees only the
			// fields a subclass sets in initializers.
			Reload();
		}

		protected abstract ConfigBase ___ConfigBase { get; }

		public string BaseXPath { get => baseXPath; private set => baseXPath = value; }

		public XmlDocument Xml { get => xmlDocument; private set => xmlDocument = value; }

		protected string GetXPath(string xPathWithoutRoot)
		{
			var sb = new StringBuilder();
			sb.Append(BaseXPath);
			// With root "/cfg", both "a" and "/a" give "/cfg/a".
			if (!xPathWithoutRoot.StartsWith("/"))
			{
				sb.Append('/');
			}

			sb.Append(xPathWithoutRoot);
			return sb.ToString();
		}

		protected abstract void ReloadActions();

		public void AddConverter<T>(AbstractConverter<T> converter)
		{
			___ConfigBase.AddConverter(converter);
		}

		public AbstractConverter<T> GetConverter<T>()
		{
			return ___ConfigBase.GetConverter<T>();
		}

		public bool HasConverter(Type t)
		{
			return ___ConfigBase.HasConverter(t);
		}

		public void RemoveConverter(Type t)
		{
			___ConfigBase.RemoveConverter(t);
		}

		public void Reload()
		{
			try
			{
				ReloadActions();
			}
			catch (Exception ex)
			{
				throw new ConfigWrapperConfigException("Could not read config file", ex);
			}
		}
	}
}

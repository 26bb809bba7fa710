/*
 * Converts an XML element named LoggingMetaInformation into an ordered list of name/value pairs,
 * and writes that list back out as XML. LoggingMetaInformationImplementation does the parsing and
 * writing. LoggingMetaInformation wraps it in a LazyElement, reading Entries through that
 * element's Value and handing AppendToDocument on to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Infrastructure
{
    public class LoggingMetaInformationImplementation : LazyConfigElement
    {
        public List<KeyValuePair<string, string>> Entries = new List<KeyValuePair<string, string>>();

        public LoggingMetaInformationImplementation() { }

        public LoggingMetaInformationImplementation(XElement root)
        {
            // A missing root, or a root with a different local name, leaves Entries empty instead
            // of failing. The name check ignores any namespace.
            if (root == null || !root.Name.LocalName.Equals("LoggingMetaInformation")) return;

            foreach (var entry in root.Elements())
            {
                // Each child becomes one pair made of its local name and its text. Duplicate names
                // are kept in document order, so <a>1</a><a>2</a> gives (a,1) then (a,2).
                this.Entries.Add(new KeyValuePair<string, string>(entry.Name.LocalName, entry.Value));
            }

        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Information from external systems that should be used as logging properties.");
                writer.WriteComment("Name of the childnode is used as propertyname and the value as value.");
            }
            writer.WriteStartElement("LoggingMetaInformation");
            this.Entries.ForEach(tuple =>
            {
                writer.WriteElementString(tuple.Key, tuple.Value);
            });
            writer.WriteEndElement();
        }
    }

    public class LoggingMetaInformation : ConfigElement
    {
        public const string XmlRoot = "LoggingMetaInformation";

        private LazyElement<LoggingMetaInformationImplementation> _lazyElement = new LazyElement<LoggingMetaInformationImplementation>();

        public List<KeyValuePair<string, string>> Entries => this._lazyElement.Value.Entries;

        public static LoggingMetaInformation FromXElement(XElement root)
        {
            // A null root yields null rather than an empty instance.
            if (root == null) return null;
            return new LoggingMetaInformation()
            {
                _lazyElement = new LazyElement<LoggingMetaInformationImplementation>(root)
            };
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            this._lazyElement.AppendToDocument(writer, outputDefinition);
        }
    }
}

/*
 * Base types for configuration nodes that write themselves as XML. ConfigElement turns the scope,
 * comment and logging flags of each ToXml overload into an OutputDefinition. All overloads then
 * funnel into one method that runs the subclass's AppendToDocument against an unformatted writer
 * over a string. The protected WriteElement helpers each write an optional comment and then one
 * child element. ConfigElementRoot adds a constructor that refuses a null root.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public abstract partial class ConfigElement : IConfigElement
    {
        #region IConfigElement members

        public string ToXml(bool isServer, bool addComments = false, bool usedForLogging = false)
        {
            // isServer true selects the Server scope and false the Client scope; no other scope
            // can be reached through this overload.
            return ToXml(new OutputDefinition
            {
                Scope = isServer ? WorkstepConfigurationScope.Server : WorkstepConfigurationScope.Client,
                AddXmlComments = addComments,
                UsedForLogging = usedForLogging
            });
        }
        public string ToXml(WorkstepConfigurationScope scope, bool addComments = false, bool usedForLogging = false)
        {
            return ToXml(new OutputDefinition
            {
                Scope = scope,
                AddXmlComments = addComments,
                UsedForLogging = usedForLogging
            });
        }
        public string ToXml(OutputDefinition outputDefinition)
        {
            // Output is unindented and has no XML declaration, because WriteStartDocument is never
            // called. The string holds only what AppendToDocument wrote.
            using (var sw = new StringWriter())
            {
                var writer = new XmlTextWriter(sw) { Formatting = Formatting.None };
                AppendToDocument(writer, outputDefinition);
                // Flush pushes the writer's buffered output into the StringWriter; reading sw
                // before it could return incomplete XML.
                writer.Flush();
                return sw.ToString();
            }
        }

        #endregion

        #region public methods
        public abstract void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition);
        #endregion

        #region protected methods

        /// <summary>
        /// The comment is written only when addComments is true, and always directly before the
        /// element it describes.
        /// </summary>
        protected virtual void WriteElement(XmlWriter writer, Boolean addComments, String nodeName, String nodeValue, String comment = null)
        {
            if (addComments)
            {
                writer.WriteComment(comment);
            }
            WorkstepConfigurationParser.WriteElement(writer, nodeName, nodeValue);
        }
        /// <summary>
        /// A null value skips both the element and its comment, so the node is absent rather than
        /// empty.
        /// </summary>
        protected virtual void WriteElementIfNotNull(XmlWriter writer, Boolean addComments, String nodeName, String nodeValue, String comment)
        {
            if (nodeValue != null)
            {
                WriteElement(writer, addComments, nodeName, nodeValue, comment);
            }
        }
        protected virtual void WriteElementIfNotNull(XmlWriter writer, Boolean addComments, String nodeName, Boolean? nodeValue, String comment)
        {
            // Same rule for nullable booleans: without a value, nothing is written.
            if (nodeValue.HasValue)
            {
                WriteElement(writer, addComments, nodeName, nodeValue.Value, comment);
            }
        }
        protected virtual void WriteElement(XmlWriter writer, Boolean addComments, String nodeName, Boolean nodeValue, String comment)
        {
            if (addComments)
            {
                writer.WriteComment(comment);
            }
            WorkstepConfigurationParser.WriteElement(writer, nodeName, nodeValue);
        }

        protected virtual void WriteElement(XmlWriter writer, Boolean addComments, String nodeName, int nodeValue, String comment = null)
        {
            if (addComments)
            {
                writer.WriteComment(comment);
            }
            WorkstepConfigurationParser.WriteElement(writer, nodeName, nodeValue);
        }

        protected virtual void WriteElement(XmlWriter writer, Boolean addComments, String nodeName, float nodeValue, String comment)
        {
            if (addComments)
            {
                writer.WriteComment(comment);
            }
            WorkstepConfigurationParser.WriteElement(writer, nodeName, nodeValue);
        }
        protected virtual void WriteElement(XmlWriter writer, Boolean addComments, String nodeName, double nodeValue, String comment)
        {
            if (addComments)
            {
                writer.WriteComment(comment);
            }
            WorkstepConfigurationParser.WriteElement(writer, nodeName, nodeValue);
        }
        protected virtual void WriteElement(XmlWriter writer, Boolean addComments, String nodeName, DateTime nodeValue, String comment)
        {
            if (addComments)
            {
                writer.WriteComment(comment);
            }
            WorkstepConfigurationParser.WriteElement(writer, nodeName, nodeValue);
        }
        protected virtual void WriteElement(XmlWriter writer, Boolean addComments, String nodeName, byte[] nodeValue, String comment)
        {
            if (addComments)
            {
                writer.WriteComment(comment);
            }
            WorkstepConfigurationParser.WriteElement(writer, nodeName, nodeValue);
        }
        /// <summary>
        /// The given node becomes the child of a new element named nodeName, so nodeName "A" with
        /// node &lt;B/&gt; yields &lt;A&gt;&lt;B/&gt;&lt;/A&gt;. node must not be null.
        /// </summary>
        protected virtual void WriteElement(XmlWriter writer, Boolean addComments, String nodeName, XElement node, String comment)
        {
            if (addComments)
            {
                writer.WriteComment(comment);
            }
            writer.WriteStartElement(nodeName);
            node.WriteTo(writer);
            writer.WriteEndElement();
        }

        #endregion
    }

    public abstract partial class ConfigElementRoot : ConfigElement
    {
        /// <summary>
        /// No null check here, since this path builds an element in code rather than from XML.
        /// </summary>
        protected ConfigElementRoot()
        {
            
        }

        /// <summary>
        /// A null root throws the exception built by the parser, so subclasses built from XML can
        /// rely on a non-null root after this constructor.
        /// </summary>
        protected ConfigElementRoot(XElement root)
        {
            if (root == null)
            {
                throw WorkstepConfigurationParser.Exceptions.InvalidConfigurationProvidedMustNotBeNull();
            }
        }
    }
}

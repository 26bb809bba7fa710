/*
 * Groups several bindings and serializes them as one XML document. ToXmlDocument embeds each
 * child's own XML under a MultiBinding element, except that a single child is returned without the
 * wrapper; FromXml rebuilds only the HashBinding children from such an element.
 */
namespace quateza.Sdk.Biometric.Signature.Types.Binding
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;
    using quateza.Sdk.Utilities.Xml;

    public class MultiBinding : IBinding
    {
        public const string XmlRootNode = "MultiBinding";

        /// <summary>
        /// Starts as an empty list from the constructor, but the setter accepts null, which
        /// ToXmlDocument then rejects.
        /// </summary>
        private List<IBinding> bindings;

        public MultiBinding()
        {
            this.Bindings = new List<IBinding>();
        }

        public List<IBinding> Bindings
        {
            get
            {
                return bindings;
            }
            set
            {
                bindings = value;
            }
        }

        public virtual XmlDocument ToXmlDocument()
        {
            // Fails for a null or empty list instead of writing an empty wrapper.
            if (Bindings == null || Bindings.Count <= 0)
            {
                throw new ApplicationException("there are no bindings present");
            }

            // A lone binding is returned unwrapped, so its root is that binding's own element and
            // MultiBinding.FromXml would reject it; a reader has to pick the parser by root name.
            if (Bindings.Count == 1)
            {
                return Bindings[0].ToXmlDocument();
            }

            using (var stream = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(stream, Encoding.UTF8))
                {
                    writer.WriteStartElement("MultiBinding");
                    writer.WriteAttributeString("version", "1");

                    foreach (var binding in Bindings)
                    {
                        // WriteRaw inserts each child's markup without escaping, nesting the child
                        // elements directly inside MultiBinding.
                        writer.WriteRaw(binding.ToXmlDocument().OuterXml);
                    }

                    writer.WriteEndElement(); // MultiBinding

                    writer.Flush();

                    stream.Position = 0;
                    return SafeXmlDocument.FromStream(stream, false);
                }
            }
        }

        public static MultiBinding FromXml(XmlElement root)
        {
            if (root == null)
            {
                throw new ArgumentException("xml element must not be null");
            }
            if (!root.Name.Equals(XmlRootNode))
            {
                throw new ArgumentException("unknown xml root element: " + root.Name);
            }

            var childBindings = new List<IBinding>();
            // The ".//" axis searches only the descendants of this element. TransactionBinding
            // children are ignored.
            var nodeList = root.SelectNodes(".//HashBinding");

            // Each match goes to HashBinding.FromXml, which throws if one of its required child
            // elements is missing.
            if (nodeList != null)
                foreach (XmlNode binding in nodeList)
                {
                    childBindings.Add(HashBinding.FromXml(binding as XmlElement));
                }

            return new MultiBinding()
            {
                Bindings = childBindings
            };
        }
    }
}

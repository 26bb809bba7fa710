/*
 * Agreements keeps its XML in a LazyElement built around an AgreementsImplementation, and the
 * Texts and Headings properties read and write through that element's Value. FromXElement wraps a
 * given root element, the parameterless constructor wraps nothing, and AppendToDocument passes
 * writing straight to the same lazy element.
 */
using System.Collections.Concurrent;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere
{
    public class Agreements : ConfigElement
    {
        public const string XmlRoot = "Agreements";

        private LazyElement<AgreementsImplementation> _lazyElement;
        /// <summary>
        /// Both accessors go through _lazyElement.Value, so replacing Texts replaces the dictionary
        /// held by the wrapped implementation, not a field of this class.
        /// </summary>
        public ConcurrentDictionary<string, string> Texts { get => _lazyElement.Value.Texts; set => _lazyElement.Value.Texts = value; }
        public ConcurrentDictionary<string, string> Headings { get => _lazyElement.Value.Headings; set => _lazyElement.Value.Headings = value; }

        public Agreements()
        {
            _lazyElement = new LazyElement<AgreementsImplementation>();
        }

        /// <summary>
        /// A null root gives null, so callers can pass the result of an optional Element lookup
        /// directly.
        /// </summary>
        public static Agreements FromXElement(XElement root, bool allowUpdatingFromDocumentField = false)
        {
            if (root is null)
            {
                return null;
            }
            var agreements = new Agreements
            {
                _lazyElement = new LazyElement<AgreementsImplementation>(root)
            };
            return agreements;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            _lazyElement.AppendToDocument(writer, outputDefinition);
        }
    }
}

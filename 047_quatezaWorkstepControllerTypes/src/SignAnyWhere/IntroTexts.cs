/*
 * IntroTexts keeps its XML in a LazyElement built around an IntroTextsImplementation and reads and
 * writes Texts through that element's Value. FromXElement wraps a given root (null gives null),
 * and AppendToDocument passes writing to the same lazy element.
 */
using System.Collections.Concurrent;
using System.Xml.Linq;
using System.Xml;

namespace quateza.WorkstepController.Types.SignAnywhere
{
    public class IntroTexts : ConfigElement
    {
        public const string XmlRoot = "IntroTexts";

        private LazyElement<IntroTextsImplementation> _lazyElement;
           
        /// <summary>
        /// The setter replaces the dictionary inside the wrapped implementation, not a field of
        /// this class.
        /// </summary>
        public ConcurrentDictionary<string, string> Texts { get => _lazyElement.Value.Texts; set => _lazyElement.Value.Texts = value; }

        public IntroTexts()
        {
            _lazyElement = new LazyElement<IntroTextsImplementation>();
        }

        public static IntroTexts FromXElement(XElement root, bool allowUpdatingFromDocumentField = false)
        {
            if (root is null)
            {
                return null;
            }

            return new IntroTexts { _lazyElement = new LazyElement<IntroTextsImplementation>(root) };
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            _lazyElement.AppendToDocument(writer, outputDefinition);
        }
    }
}

using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types {
    /// <summary>
    /// Loads element lazy. Will not process XML if not accessed. During process handover no need to process element if not needed.
    /// Also real element is stored which is involved into work. During plugin use must not be aware of used object.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class LazyElement<T> : ConfigElement where T : ConfigElement, new() {
        /// <summary>
        /// The source XML stays unparsed until Value is first read; it is null when built with the
        /// parameterless constructor.
        /// </summary>
        private XElement _element;
        /// <summary>
        /// The value is created on first access and cached; null means it has not been built yet.
        /// </summary>
        private T _value;

        /// <summary>
        /// Ctor if element should be null
        /// </summary>
        public LazyElement() {
            _element = null;
            _value = null;
        }

        /// <summary>
        /// Ctor which will contain an element
        /// </summary>
        /// <param name="element"></param>
        public LazyElement(XElement element) {
            _element = element;
            _value = null;
        }

        /// <summary>
        /// The value is built on first read and never rebuilt, so later changes to the XElement are
        /// not picked up.
        /// </summary>
        public T Value {
            get {
                // Not thread-safe: two threads reading at the same time can each create an
                // instance.
                if (_value == null) {
                    // create value, from the source element through T's constructor that takes an XElement
                    _value = _element != null ? (T)System.Activator.CreateInstance(typeof(T), _element) : new T();
                    // With no source element the value keeps the defaults from T's parameterless
                    // constructor.
                    if (_element != null) {
                        // The reader only advances to the first node and is then disposed.
                        using (var reader = _element.CreateReader()) {
                            if (reader.NodeType == XmlNodeType.None) {
                                // A fresh XmlReader starts in state None, so a single Read moves
                                // it onto the root element.
                                reader.Read();
                            }
                        }
                    }
                    // inform implementation that this is the real one
                    if (_value is IImplementsElement<LazyElement<T>>) {
                        ((IImplementsElement<LazyElement<T>>)_value).StoreRealImplementation(this);
                    }
                }
                // The same cached instance is returned on every later call, so changes made
                // through it persist.
                return _value;
            }
        }

        /// <summary>
        /// Delegates the append call to the underlying real object.
        /// </summary>
        /// <param name="writer">XML document</param>
        /// <param name="outputDefinition">Specifies definitions for the output</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
            // Writing output reads Value, so an untouched element is built here before it is
            // written.
            Value.AppendToDocument(writer, outputDefinition);
        }

        /// <summary>
        /// Reading Value can trigger creation, so asking for placeholders is never free of side
        /// effects.
        /// </summary>
        public override List<string> GetDocumentPlaceholders() {
            return Value.GetDocumentPlaceholders();
        }
    }
}

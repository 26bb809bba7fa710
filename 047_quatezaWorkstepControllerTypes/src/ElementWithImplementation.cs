namespace quateza.WorkstepController.Types {
    /// <summary>
    /// Wraps an implementation that a LazyElement created, so calls reach the same lazily loaded
    /// instance that owns the parsed XML.
    /// </summary>
    public class ElementWithImplementation<RealElement, ImplementationElement>
        : ConfigElement, IImplementsElement<RealElement>
        where RealElement : LazyElement<ImplementationElement>, new()
        where ImplementationElement : ConfigElement, new()
    {
        /// <summary>
        /// Stays null until the LazyElement hands itself over through StoreRealImplementation;
        /// AppendToDocument, GetDocumentPlaceholders and InitializeLazyElement throw before that.
        /// </summary>
        private LazyElement<ImplementationElement> _lazyElement;

        /// <summary>
        /// Stores the element as real element (real element is needed for implementation selection  by attribute)
        /// </summary>
        /// <param name="element">The lazy element to store</param>
        void IImplementsElement<RealElement>.StoreRealImplementation(RealElement element) {
            // LazyElement calls this when it builds its value, which links this wrapper back to
            // the lazy holder that owns the XML.
            _lazyElement = element;
        }

        /// <summary>
        /// Ensures that lazy initialization takes place
        /// </summary>
        public void InitializeLazyElement() {
            // Reading Value forces the deferred parse now, so later access does no XML work and
            // parse errors surface here.
            _ = _lazyElement.Value;
        }

        /// <summary>
        /// Delegates the append call to the underlying real object.
        /// </summary>
        /// <param name="writer">XML document</param>
        /// <param name="outputDefinition">Specifies definitions for the output</param>
        public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition) {
            // The call goes through the lazy holder, so writing output may trigger the deferred
            // parse first.
            _lazyElement.AppendToDocument(writer, outputDefinition);
        }

        /// <summary>
        /// The placeholder list comes from the lazily created value and may be null.
        /// </summary>
        public override System.Collections.Generic.List<string> GetDocumentPlaceholders() {
            return _lazyElement.GetDocumentPlaceholders();
        }
    }
}

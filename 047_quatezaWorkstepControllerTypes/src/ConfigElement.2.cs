using System.Xml;

namespace quateza.WorkstepController.Types {
    /// <summary>
    /// Base for every configuration node; each subclass writes itself as XML and may report the
    /// document placeholders it needs.
    /// </summary>
    public abstract class ConfigElement {
        /// <summary>
        /// Appends the xml representation of this object to the given document.
        /// </summary>
        /// <param name="writer">XML document</param>
        /// <param name="outputDefinition">Specifies definitions for the output</param>
        public abstract void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition);

        /// <summary>
        /// Gets a list of all document placeholders which are needed for the plugin execution
        /// </summary>
        /// <returns>List of document placeholders</returns>
        public virtual System.Collections.Generic.List<string> GetDocumentPlaceholders() {
            // The base returns null rather than an empty list, so callers must handle null when no
            // placeholders exist.
            return null;
        }
    }
}

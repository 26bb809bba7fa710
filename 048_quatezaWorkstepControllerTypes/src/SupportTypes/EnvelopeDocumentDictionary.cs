using System.Collections.Generic;
using System.Linq;

namespace quateza.WorkstepController.Types.SupportTypes
{
    /// <summary>
    /// The documents of an envelope, keyed by their DocRefNumber.
    /// </summary>
    public class EnvelopeDocumentDictionary : Dictionary<int, EnvelopeDocumentInformation>
    {
        /// <summary>
        /// The document with the lowest DocRefNumber, or null when there is none.
        /// </summary>
        public EnvelopeDocumentInformation FirstDocument => Count == 0 ? null : this[Keys.Min()];
    }
}

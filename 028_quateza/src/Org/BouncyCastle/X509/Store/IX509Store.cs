using System;
using System.Collections;

namespace Org.BouncyCastle.X509.Store
{
    /// <summary>
    /// Base interface for a X509 Store.
    /// </summary>
    public interface IX509Store
    {
        /// <summary>
        /// Returns a <c>ICollection</c> of all object matching the <c>IX509Selector</c>
        /// from the current <c>IX509Store</c>.
        /// </summary>
        /// <remarks>
        /// <c>IX509Selector</c> contains a <c>ICollection</c> of matchers, that all have to match
        /// to select a Object from the <c>IX509Store</c>.
        /// </remarks>
        /// <param name="selector">Matching rules.</param>
        /// <returns>All matched objects from the <c>IX509Store</c>.</returns>
        ICollection GetMatches(IX509Selector selector);
    }
}

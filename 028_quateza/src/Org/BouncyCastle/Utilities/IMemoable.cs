using System;

namespace Org.BouncyCastle.Utilities
{
    /// <summary>
    /// Interface for memoable objects.
    /// </summary>
    public interface IMemoable
    {
        /// <summary>
        /// Generate a copy of the object.
        /// </summary>
        /// <returns>A copy of the implementing object.</returns>
        IMemoable Copy();

        /// <summary>
        /// Reset an object to the same state as <code>other</code>.
        /// </summary>
        /// <param name="other">a memoable object created from a copy() of this object earlier.</param>
        /// <exception cref="System.InvalidCastException">if <c>other</c> is not memoable, or from the same class as this object.</exception>
        void Reset(IMemoable other);
    }
}

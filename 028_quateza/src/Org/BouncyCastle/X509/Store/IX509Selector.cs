using System;

namespace Org.BouncyCastle.X509.Store
{
    /// <summary>
    /// This interface defines a criteria for matching objects.
    /// It could be used by <see cref="IX509Store"/> objects, which match objects to
    /// iterate the matched ones, or by stand-alone classes which match a single
    /// object.
    /// </summary>
    public interface IX509Selector
        : ICloneable
    {
		/// <summary>
		/// match a single object
		/// </summary>
		/// <param name="obj">The object to match.</param>
		/// <returns>matches()==true if the object is matched otherwise false.</returns>
        bool Match(object obj);
    }
}

/*
 * Finite field built as an extension of a subfield, with its degree over that subfield.
 */
using System;

namespace Org.BouncyCastle.Math.Field
{
    public interface IExtensionField : IFiniteField
    {
        IFiniteField Subfield
        {
            get;
        }

        int Degree
        {
            get;
        }
    }
}

/*
 * Extension field defined by the minimal polynomial it is built from.
 */
using System;

namespace Org.BouncyCastle.Math.Field
{
    public interface IPolynomialExtensionField : IExtensionField, IFiniteField
    {
        IPolynomial MinimalPolynomial
        {
            get;
        }
    }
}

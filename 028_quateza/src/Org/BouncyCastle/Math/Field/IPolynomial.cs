/*
 * Polynomial described by its degree and the exponents of the terms that are present.
 */
using System;

namespace Org.BouncyCastle.Math.Field
{
    public interface IPolynomial
    {
        int Degree
        {
            get;
        }

        int[] GetExponentsPresent();
    }
}

/*
 * Table of EC points, Size entries long, read by index through two lookup variants.
 */
using System;

namespace Org.BouncyCastle.Math.EC
{
    public interface ECLookupTable
    {
        int Size { get; }

        ECPoint Lookup(int index);

        ECPoint LookupVar(int index);
    }
}

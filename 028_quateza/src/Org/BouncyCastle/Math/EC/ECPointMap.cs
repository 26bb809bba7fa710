/*
 * Maps one elliptic-curve point to another, as exposed by an endomorphism's PointMap.
 */
using System;

namespace Org.BouncyCastle.Math.EC
{
    public interface ECPointMap
    {
        ECPoint Map(ECPoint p);
    }
}

/*
 * Curve endomorphism exposing its point map and whether that map is cheap to apply.
 */
using System;

namespace Org.BouncyCastle.Math.EC.Endo
{
	public interface ECEndomorphism
    {
        ECPointMap PointMap { get; }
        bool HasEfficientPointMap { get; }
    }
}

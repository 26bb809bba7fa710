using System;

namespace Org.BouncyCastle.Math.EC.Multiplier
{
    /// <summary>
    /// Implementations differ only in algorithm; every one must return the same point for a given p
    /// and k.
    /// </summary>
    public interface ECMultiplier
    {
        /*
            * Multiplies the <code>ECPoint p</code> by <code>k</code>, i.e.,
            * <code>p</code> is added <code>k</code> times to itself.
            * @param p The <code>ECPoint</code> to be multiplied.
            * @param k The factor by which <code>p</code> is multiplied.
            * @return <code>p</code> multiplied by <code>k</code>.
            */
        ECPoint Multiply(ECPoint p, BigInteger k);
    }
}

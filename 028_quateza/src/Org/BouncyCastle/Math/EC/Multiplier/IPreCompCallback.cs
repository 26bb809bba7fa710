/*
 * Callback that builds or updates precomputation data, given whatever PreCompInfo already exists.
 */
using System;

namespace Org.BouncyCastle.Math.EC.Multiplier
{
    public interface IPreCompCallback
    {
        PreCompInfo Precompute(PreCompInfo existing);
    }
}

/*
 * Treats two device pairs as equal when their keys match. The second element of each pair is
 * ignored.
 */
using System.Collections.Generic;

using quateza.DeviceService.DataTypes.Types;
using quateza.Sdk.Biometric.Signature.Devices.Detector;

public sealed class DetectedDeviceComparer : IEqualityComparer<KeyValuePair<DetectedDevice_v1, DetectedDevice>>
{
    public bool Equals(
        KeyValuePair<DetectedDevice_v1, DetectedDevice> x,
        KeyValuePair<DetectedDevice_v1, DetectedDevice> y)
    {
        // Two null keys count as equal, a single null key does not, and otherwise the key's own
        // Equals decides.
        if (x.Key == null && y.Key == null)
        {
            return true;
        }

        if (ReferenceEquals(x.Key, y.Key))
        {
            return true;
        }

        if (x.Key == null || y.Key == null)
        {
            return false;
        }

        return x.Key.Equals(y.Key);
    }

    public int GetHashCode(KeyValuePair<DetectedDevice_v1, DetectedDevice> obj)
    {
        return base.GetHashCode();
    }
}

/*
 * Result codes from Centerm device calls; 0 means success and every other value names a distinct
 * failure.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Exceptions
{
    [CLSCompliant(false)]
    public enum CentermError
    {
        ERR_SUCCESS = 0,
        ERR_PARAMS = -1,
        ERR_TIMEOUT = -2,
        ERR_OPEN = -3,
        ERR_WRITE = -4,
        ERR_READ = -5,
        ERR_NOFILE = 6,
        ERR_FAILED = -7,
        ERR_READFILE = -8,
        ERR_CANCEL = -9,
        ERR_MEMORY = -10
    }
}

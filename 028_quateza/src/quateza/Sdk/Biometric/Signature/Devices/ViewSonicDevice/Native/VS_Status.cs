/*
 * Status values for ViewSonic transfer operations: -1 signals failure, and the progress states are
 * numbered 1 to 8.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native
{
    #region Enums

    [CLSCompliant(false)]
    public enum VS_Status
    {
        STATUS_FAIL = -1,
        STATUS_UPLOADING = 1,
        STATUS_FLASHING,
        STATUS_FLASH_OK,
        STATUS_GETTING_CHECKSUM,
        STATUS_GET_CHECKSUM_OK,
        STATUS_COMPARE_OK,
        STATUS_WRITING,
        STATUS_WRITE_OK,
    }

    #endregion
}

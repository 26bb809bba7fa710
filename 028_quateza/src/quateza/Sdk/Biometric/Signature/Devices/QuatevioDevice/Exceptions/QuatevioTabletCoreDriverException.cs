/*
 * Turns a tablet driver status code into an exception: any result other than VS_ERROR_NONE is
 * thrown along with the caller's name.
 */
using System;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.QuatevioDevice.Exceptions
{
  public partial class QuatevioTabletCoreDriverException : ApplicationException
  {
    public static void CheckResult(string caller, VS_Error resultCode)
    {
      if (VS_Error.VS_ERROR_NONE == resultCode)
        return;
      throw new QuatevioTabletCoreDriverException(caller, resultCode);
    }
  }
}

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data;
using quateza.Sdk.Biometric.Signature.Types.Device;

internal sealed partial class AccessoryConnection
{
  /// <summary>
  /// Async waits up to 5s until the accessory sends its <see cref="DeviceInformationAccessoryData" />.
  /// </summary>
  private async Task<DeviceInformation> ReadDeviceInformationAsync()
  {
    var taskCompletionSource = new TaskCompletionSource<DeviceInformation>();
    var timeOutCancellationToken = new CancellationTokenSource(5000);
    timeOutCancellationToken.Token.Register(() => taskCompletionSource.TrySetCanceled(), false);

    System.EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandler = (sender, valuePair) =>
    {
      if (valuePair.Value is DeviceInformationAccessoryData deviceInformationAccessoryData)
        taskCompletionSource.TrySetResult(deviceInformationAccessoryData.DeviceInformation);
    };
    AddDataReceived(eventHandler);

    return await taskCompletionSource.Task.ContinueWith(t =>
    {
      RemoveDataReceived(eventHandler);

      if (t.IsCanceled)
        throw new AccessoryException(Strings.Exception_UsbDeviceRequestCanceled);

      return t.Result;
    }).ConfigureAwait(false);
  }
}

/*
 * Handler type that receives the pressed button and a page number.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
	public delegate void StepOverPageButtonClickedEventHandler(object sender, StepOverButtons button, int pageNumber);
}

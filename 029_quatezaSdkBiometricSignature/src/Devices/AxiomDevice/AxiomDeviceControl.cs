using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.AxiomDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.AxiomDevice
{
    /// <summary>
    /// DeviceControl for Axiom devices.
    /// </summary>
    public class AxiomDeviceControl : DeviceControl, IDeviceImplementationAxiomExtension
    {
        /// <summary>
        /// Creates a new control to be used with Axiom devices.
        /// </summary>
        /// <param name="capturesBiometricData">Specifies whether the signature device control should capture biometric data. To activate liveness detection, use the value true (recommended).</param>
        public AxiomDeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            // The implementation keeps this control as its host. It queues native start and end
            // calls on the control's thread and maps pen positions relative to the control's
            // screen location. The tablet connection it opens is held in static state, so it is
            // shared by every control in the process.
            SetImplementation(new AxiomDeviceImplementation(this));
        }

        /// <summary>
        /// Opens the process-wide connection to the tablet hardware. This method needs to be called before signature data
        /// can be collected. Use <see cref="AxiomPadCloseConnection"/> to close the connection.
        /// </summary>
        /// <remarks>
        /// Must be called with administrative privileges.
        /// </remarks>
        public void AxiomPadOpenConnection()
        {
            ((AxiomDeviceImplementation)DeviceImplementation).AxiomPadOpenConnection();
        }

        /// <summary>
        /// Closes the process-wide connection to the tablet hardware. This method should be called when the agreement was completed.
        /// </summary>
        /// <remarks>
        /// Must be called with administrative privileges.
        /// </remarks>
        public void AxiomPadCloseConnection()
        {
            ((AxiomDeviceImplementation)DeviceImplementation).AxiomPadCloseConnection();
        }
    }
}

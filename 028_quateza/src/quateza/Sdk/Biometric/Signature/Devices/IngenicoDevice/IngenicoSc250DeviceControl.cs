/*
 * Designer support for this DeviceControl subclass: it creates a component container with
 * font-based scaling and disposes that container with the control.
 */
using System.Windows.Forms;

namespace quateza.Sdk.Biometric.Signature.Devices.IngenicoDevice
{
    public class IngenicoSc250DeviceControl : DeviceControl
    {
        #region Windows Forms designer

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // The container is released only on explicit disposal, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}

namespace quateza.Sdk.WinFormControls.Panels
{
    public partial class TabPanel
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}

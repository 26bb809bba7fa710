using System.Windows.Forms;
using Xunit;

namespace quateza.DeviceService.Tests
{
    [Collection("service")]
    public class WindowTests
    {
        [Fact]
        public void AboutWindowShowsProductVersionAndProfiles()
        {
            using (var about = new SettingsForm())
            {
                about.Show();
                Application.DoEvents();
                Assert.Contains("-135337587", about.Text);
                Assert.True(about.Visible);
            }
        }
    }
}

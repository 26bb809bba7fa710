/*
 * Holds the name, description string and ID of one display, as filled in by KioskUtil.AllDisplays.
 */
namespace TeldaBex
{
    public class DisplayInfo
    {
        public string DeviceName { get; set; }
        public string DeviceString { get; set; }
        public string DeviceId { get; set; }
    }
}

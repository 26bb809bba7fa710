using System.Runtime.CompilerServices;

// The settings, the lock, the device manager and the windows are internal; the tests and the
// example reach them directly, behind the access token that the hubs check.
[assembly: InternalsVisibleTo("quateza.DeviceService.Tests")]
[assembly: InternalsVisibleTo("Examples")]

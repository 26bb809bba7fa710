using System.Runtime.CompilerServices;

// SslConfigurator is internal; its tests and the example call it directly.
[assembly: InternalsVisibleTo("InstallerCA.Tests")]
[assembly: InternalsVisibleTo("Examples")]

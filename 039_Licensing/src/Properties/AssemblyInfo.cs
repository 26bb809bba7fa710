using System.Runtime.CompilerServices;

// SdkLicense (in quateza.Sdk) keeps one licence guard per component.
[assembly: InternalsVisibleTo("quateza.Sdk")]

using System.Runtime.CompilerServices;

// SdkLicense (in quateza.Sdk) keeps one licence guard per component.
[assembly: InternalsVisibleTo("quateza.Sdk")]

// 028's remote calls, built into quateza.Sdk.RemoteChannel, name their methods through StringResourceCache.
[assembly: InternalsVisibleTo("quateza.Sdk.RemoteChannel")]

// The tests call the signer and the DES codec directly, as an unsigned caller.
[assembly: InternalsVisibleTo("quateza.Sdk.Licensing.Tests")]

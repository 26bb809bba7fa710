using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("quateza.client.Tests")]

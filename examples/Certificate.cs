using System;
using System.Runtime.Caching;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Certificate;

namespace Examples
{
    // quateza.Sdk.Certificate: `Certificate [file.cer|file.pfx [password]]` describes the certificate
    // of the file, and lists the certificates of the current user's personal store (Mono's store).
    public static class Certificate
    {
        public static int Run(string[] args)
        {
            if (args.Length > 0)
            {
                var x509 = CertificateHelper.ParseCertificate(System.IO.File.ReadAllBytes(args[0]), args.Length > 1 ? args[1] : null);
                var description = quateza.Sdk.Certificate.Certificate.FromX509Certificate(x509, CertificateHelper.WindowsCertificateStoreLocationName, false);
                Console.WriteLine(description.Subject + " issued by " + description.Issuer + ", thumbprint " + description.Thumbprint + ", key usages " + description.KeyUsages);
                Console.Write(description.PemRepresentation);
            }
            var store = new WindowsCertificateStore(StoreName.My, StoreLocation.CurrentUser, MemoryCache.Default, 60);
            foreach (var x509 in store.FindCertificates(false))
                Console.WriteLine("My: " + x509.Subject + " " + x509.Thumbprint);
            return 0;
        }
    }
}

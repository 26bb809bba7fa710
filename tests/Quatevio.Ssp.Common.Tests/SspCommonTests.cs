using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using log4net;
using log4net.Appender;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using quatevio.Sdk.Log4Net;
using Quatevio.Ssp.Common;
using Quatevio.Ssp.Common.Log;
using Quatevio.Ssp.Common.QuatevioException;
using Xunit;

namespace Quatevio.Ssp.Common.Tests
{
    public class SspCommonTests : IDisposable
    {
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
            return condition();
        }

        [Fact] // 021-01
        public void RunsTheInitDelegateAgainWhenTheConfigFileChanges()
        {
            string config = Path.Combine(_dir, "a.config");
            File.WriteAllText(config, "<a/>");
            int loads = 0;

            using (new CachedConfiguration(c => loads++, config))
            {
                File.WriteAllText(config, "<a b=\"1\"/>");
                Assert.True(WaitFor(() => loads >= 2));
            }
            Assert.Throws<QuatevioFileNotFoundException>(() => new CachedConfiguration(c => { }, Path.Combine(_dir, "missing.config")));
        }

        [Fact] // 021-02
        public void ReportsAddedAndRemovedSubDirectories()
        {
            var events = new List<string>();
            new CachedDirectory((c, d) => events.Add("added " + Path.GetFileName(d)), (c, d) => events.Add("removed " + Path.GetFileName(d)), _dir);

            Directory.CreateDirectory(Path.Combine(_dir, "x"));
            Assert.True(WaitFor(() => events.Count == 1));
            Directory.Delete(Path.Combine(_dir, "x"));
            Assert.True(WaitFor(() => events.Count == 2));

            Assert.Equal(new[] { "added x", "removed x" }, events);
        }

        [Fact] // 021-03
        public void DropsEntriesUnusedPastTheirDuration()
        {
            var cache = new ObjectCache<string, int> { CacheDurationInSeconds = 0, PollingIntervallInMs = 50 };
            Assert.Equal(2, cache.AddOrGet("a", k => 2).Value);
            Assert.Throws<QuatevioKeyNotFoundException>(() => cache.Update("b", 1));

            Assert.True(WaitFor(() => cache.Count == 0));
            Assert.Equal(0, cache.Get("a"));
        }

        [Fact] // 021-04
        public void RetriesAFailingFunctionAndLogsEachAttempt()
        {
            var log = new MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(log);
            int calls = 0;
            var retry = new Retry(QuatevioLogCollector.Create("RetryTest"));

            int result = retry.FunctionWithRetry(() => ++calls < 3 ? throw new IOException("busy") : calls, MutableCommonLogMessage.MethodFailed("Read"), 5, 1);

            Assert.Equal(3, result);
            string[] attempts = log.PopAllEvents().Where(e => e.LoggerName == "RetryTest").Select(e => e.RenderedMessage).ToArray();
            Assert.Equal(2, attempts.Length);
            Assert.Contains(CommonLogKeys.TriesLeft.Name + "=3", attempts[1]);
            Assert.Throws<IOException>(() => retry.ActionWithRetry(() => throw new IOException("down"), null, 2, 1));
        }

        [Fact] // 021-05
        public void AddsAndRemovesCertificatesInTheUserStore()
        {
            var keys = GeneratorUtilities.GetKeyPairGenerator("RSA");
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            var pair = keys.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            var name = new X509Name("CN=" + Guid.NewGuid());
            generator.SetSerialNumber(BigInteger.One);
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(1));
            generator.SetPublicKey(pair.Public);
            var certificate = new X509Certificate2(generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", pair.Private)).GetEncoded());
            var certificates = new List<X509Certificate2> { certificate };
            Func<int> count = () =>
            {
                using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    return store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false).Count;
                }
            };
            CertificateUtils.AddCertificates(certificates, StoreLocation.CurrentUser);
            Assert.Equal(1, count());
            CertificateUtils.RemoveCertificates(certificates, StoreLocation.CurrentUser);
            Assert.Equal(0, count());
            Assert.Equal(StoreLocation.LocalMachine, CertificateUtils.GetStoreLocation());
        }

        [Fact] // 021-06
        public void TurnsAnXliffFileIntoJson()
        {
            string xlf = Path.Combine(_dir, "wsc.de.xlf");
            File.WriteAllText(xlf, "<xliff><file target-language=\"de\"><group id=\"Websigner\"><trans-unit id=\"ok\"><source>OK</source><target>Gut</target></trans-unit>"
                + "<trans-unit id=\"no\"><source>No</source></trans-unit></group><group id=\"Other\"><trans-unit id=\"x\"><source>X</source></trans-unit></group></file></xliff>");

            JObject json = JObject.Parse(Encoding.UTF8.GetString(LocalizationHelper.TransformXlfFileToJson(xlf, LocalizationHelper.CustomizableWscTranslationGroups)));
            JObject custom = JObject.Parse(Encoding.UTF8.GetString(LocalizationHelper.GetCustomizedLocalization(_dir, "de", Encoding.UTF8.GetBytes("{\"Websigner\":{\"no\":\"Nein\"}}"))));

            Assert.Equal(("de", "Gut", "No", null), ((string)json["id"], (string)json["Websigner"]["ok"], (string)json["Websigner"]["no"], json["Other"]));
            Assert.Equal("Nein", (string)custom["Websigner"]["no"]);
            Assert.StartsWith("Deutsch", LocalizationHelper.GetNativeLanguageName("de").NativeLanguageName);
            Assert.Null(LocalizationHelper.GetCustomizedLocalization(_dir, "fr", null));
        }

        [Fact] // 021-07
        public void PutsSupportErrorAndTraceIdsIntoTheLogContext()
        {
            LogHelper.InitializeLogging();
            LogHelper.SetErrorProperties("S1", "E1");
            LogHelper.SetLogProperties("tenant=t1;user=u1");
            LogHelper.SetNewTraceId(new NameValueCollection { ["traceId"] = "T1" });

            Assert.Equal(new object[] { "S1", "E1", "t1", "u1" }, new[] { "supportId", "errorId", "tenant", "user" }.Select(k => LogicalThreadContext.Properties[k]));
            Assert.Equal("T1", LogHelper.GetCurrentTraceId());
            LogHelper.SetNewTraceId(null);
            Assert.True(Guid.TryParse(LogHelper.GetCurrentTraceId(), out _));
        }

        [Fact] // 021-08, 021-09
        public void ExceptionsCarryTheirLogMessage()
        {
            QuatevioLogMessage message = CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty("name", "E42");

            var exception = new QuatevioArgumentNullException("name", message);

            Assert.Equal("name", exception.ParamName);
            Assert.StartsWith("ArgumentMustNotBeNullOrEmpty [ErrorId=E42, " + CommonLogKeys.ArgumentName.Name + "=name]", exception.Message);
            Assert.Same(message, exception.Data["QuatevioLogMessage"]);
        }

        private class Settings
        {
            [Obsolete] public int Port { get; set; }
            [Obsolete] public string Host { get; set; }
            public string Skipped { get; set; }
        }

        [Fact] // 021-11
        public void XmlAndCollectionHelpers()
        {
            XElement root = XElement.Parse("<a><b><c>7</c></b><e>x</e></a>");
            Assert.Equal("7", root.GetNode("c", false).Value);
            Assert.Equal((7, 3), (XmlUtils.GetIntValue(root.GetNode("b", false), "c"), XmlUtils.GetIntValue(root, "e", 3)));
            Assert.Throws<QuatevioApplicationException>(() => XmlUtils.GetIntValue(root, "e"));
            Assert.Equal(("7", null), (XmlUtils.TryGetValueByPath(root, "b.c"), XmlUtils.TryParseXml("<broken")));
            Assert.Equal(DayOfWeek.Monday, XmlUtils.EnumParse<DayOfWeek>("noday", true, DayOfWeek.Monday));

            var settings = new Settings();
            settings.MergeConfiguration<ObsoleteAttribute>(new Dictionary<string, string> { ["Port"] = "8080", ["Host"] = "h", ["Skipped"] = "s" });
            Assert.Equal((8080, "h", null), (settings.Port, settings.Host, settings.Skipped));

            Directory.CreateDirectory(Path.Combine(_dir, "src", "sub"));
            File.WriteAllText(Path.Combine(_dir, "src", "sub", "f.txt"), "f");
            new DirectoryInfo(Path.Combine(_dir, "src")).CopyTo(Path.Combine(_dir, "dst"), true);
            Assert.True(File.Exists(Path.Combine(_dir, "dst", "sub", "f.txt")));

            var values = new Dictionary<string, int> { ["a"] = 1 };
            values.AddOrUpdate("a", 2);
            Assert.Equal(2, values["a"]);
            Assert.Equal("2024.01.05_10:00:00:0000000 +00:00Utc", new DateTime(2024, 1, 5, 10, 0, 0, DateTimeKind.Utc).ToNormalizedLogString());
        }
    }
}

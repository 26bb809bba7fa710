using System;
using System.Diagnostics;
using System.IO;
using quateza.Sdk.Utilities.Native;
using Xunit;

namespace quateza.Sdk.Tests
{
    public class NativeDllManagerTests
    {
        [Fact]
        public void NativeDllsLoadOnlyOnWindows()
        {
            // the message's own texts are hidden; their placeholders frame the OS version
            var refusal = "dje_z4H35GVQZ72FIWAO_dje" + Environment.OSVersion.VersionString + "dje_zVULNLYCVTZ59SCIO_dje";
            Assert.Equal(refusal, Assert.Throws<Exception>(() => NativeDllManager.LoadEmbeddedResourceDll("pad.dll")).Message);
            FileVersionInfo version = null;
            Assert.Equal(refusal, Assert.Throws<Exception>(() => NativeDllManager.LoadExternalDll("pad.dll", out version, Path.GetTempPath())).Message);
        }
    }
}

using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The client's paths are fixed when ClientConstants is first used (Mono does that when it compiles
// a test method): the test object is made first, so the user's folder lies in a temp folder.
public abstract class ClientTest
{
    protected static readonly string Home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    protected ClientTest()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
    }
}

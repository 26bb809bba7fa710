using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using quatevio.Plugin.GenericSigning;
using quatevio.Plugin.GenericSigning.Types.v1.Types;

namespace Examples
{
    // quatevio.Plugin.GenericSigning: a v1 signing plugin, loaded from its settings, describes itself, prepares and
    // signs a hash and signs in a session; the v3 wrapper loads its plugin too, but calls it by the placeholder
    // names of MethodNameLookup, so its first call stops there.
    public static class GenericSigning
    {
        public static int Run(string[] args)
        {
            IGenericSigningPluginInternalV1 v1 = PluginInternal.Load<IGenericSigningPluginInternalV1, GenericSigningPluginWrapperV1>(
                PluginInternal.Settings("TestPlugins.GenericSigningV1.dll", "TestPlugins.GenericSigningPluginV1"));
            Console.WriteLine("v1 init: " + v1.InitAsync(new Dictionary<string, string> { ["ApiKey"] = "k" }).Result.Status + ", version " + v1.GetMetaInformationAsync().Result.Version);
            byte[] hash = SHA256.Create().ComputeHash(new byte[] { 1, 2, 3 });
            Console.WriteLine("next action: " + v1.PrepareAsync(new PrepareInformation()).Result.NextAction);
            Console.WriteLine("signature: " + Convert.ToBase64String(v1.SignAsync(new SignInformation { DocumentHash = hash }).Result.Signature));
            string session = v1.OpenSigningSessionAsync(new Dictionary<string, string>()).Result;
            Console.WriteLine("in session " + session + ": " + v1.SignInSessionAsync(new SignInformation { DocumentHash = hash }, session).Result.SignStatus);
            v1.CloseSigningSessionAsync(session, new Dictionary<string, string>()).Wait();

            IGenericSigningPluginInternalV3 v3 = PluginInternal.Load<IGenericSigningPluginInternalV3, GenericSigningPluginWrapperV3>(
                PluginInternal.Settings("TestPlugins.GenericSigningV3.dll", "TestPlugins.GenericSigningPluginV3"));
            try
            {
                v3.GetMetaInformationAsync().Wait();
            }
            catch (AggregateException e)
            {
                Console.WriteLine("v3 loaded, GetMetaInformationAsync stops: " + e.InnerException.GetType().Name + " " + e.InnerException.Message);
            }
            return 0;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using quatevio.Plugin.GenericSigning;
using quatevio.Plugin.GenericSigning.Types.v1.Types;
using quatevio.Plugin.Internal;
using Xunit;

namespace quatevio.Plugin.GenericSigning.Tests
{
    public class GenericSigningPluginWrapperTests
    {
        private static readonly GenericSigningPluginWrapperV1 V1 = Init(new GenericSigningPluginWrapperV1("TestPlugins.GenericSigningV1.dll", "TestPlugins.GenericSigningPluginV1"));
        private static readonly byte[] Hash = SHA256.Create().ComputeHash(new byte[] { 1, 2, 3 });

        private static T Init<T>(T wrapper) where T : IPluginInternal
        {
            wrapper.Init();
            return wrapper;
        }

        private static Dictionary<string, string> Values(string key) => new Dictionary<string, string> { [key] = "x" };

        private static bool Verifies(byte[] publicKey, byte[] signature)
        {
            var rsa = new RSACryptoServiceProvider();
            rsa.ImportCspBlob(publicKey);
            return rsa.VerifyHash(Hash, CryptoConfig.MapNameToOID("SHA256"), signature);
        }

        [Fact] // 015-01; V2 and V3 map their plugin but call it by the placeholder names of MethodNameLookup
        public async Task LoadsEachWrapperVersion()
        {
            Assert.False(V1.IsCorporateStrongNamed());
            Assert.Equal("1.0", (await Init(new GenericSigningPluginWrapper("TestPlugins.GenericSigningV1.dll", "TestPlugins.GenericSigningPluginV1")).GetMetaInformationAsync()).Version);
            var v2 = Init(new GenericSigningPluginWrapperV2("TestPlugins.GenericSigningV2.dll", "TestPlugins.GenericSigningPluginV2"));
            var v3 = Init(new GenericSigningPluginWrapperV3("TestPlugins.GenericSigningV3.dll", "TestPlugins.GenericSigningPluginV3"));

            Assert.Contains("371928886", (await Assert.ThrowsAsync<KeyNotFoundException>(() => v2.GetMetaInformationAsync())).Message);
            Assert.Contains("371928802", (await Assert.ThrowsAsync<KeyNotFoundException>(() => v3.PrepareAsync(new Types.v3.Types.PrepareInformation()))).Message);
            Assert.Throws<ApplicationException>(() => Init(new GenericSigningPluginWrapperV3("TestPlugins.GenericSigningV1.dll", "TestPlugins.GenericSigningPluginV1")));
        }

        [Fact] // 015-02, 015-03
        public async Task InitialisesDescribesAndValidatesFields()
        {
            Assert.Equal(ValidationResult.ValidationStatus.Ok, (await V1.InitAsync(Values("ApiKey"))).Status);
            MetaInformation meta = await V1.GetMetaInformationAsync();
            Assert.Equal(HashAlgorithms.Sha256, Assert.Single(meta.SupportedHashAlgorithms));
            Assert.Equal("ApiKey", (await V1.GetDataFieldsForPluginConfigurationAsync()).ConfigurationDataFields.Single().Key);
            Assert.True((await V1.GetDataFieldsForSenderAsync()).SenderDataFields.Single().Required);

            ValidationResult invalid = await V1.ValidateSenderDataFieldValuesAsync(Values("Email"));

            Assert.Equal(ValidationResult.ValidationStatus.Failed, invalid.Status);
            Assert.Equal("Phone", invalid.ValidationErrorInfo.DataFieldKey);
        }

        [Fact] // 015-04
        public async Task SignsAHashForAUser()
        {
            PrepareResult prepared = await V1.PrepareAsync(new PrepareInformation { HashType = "SHA256" });
            Assert.Equal(NextAction.CallPluginSign, prepared.NextAction);
            Assert.Equal(AuthenticationStatus.Success, (await V1.GetAuthenticationStatus(new PrepareInformation())).AuthenticationStatus);

            SignResult signed = await V1.SignAsync(new SignInformation { DocumentHash = Hash });

            Assert.Equal(SignStatus.Finished, signed.SignStatus);
            Assert.True(Verifies(prepared.Certificate, signed.Signature));
        }

        [Fact] // 015-05
        public async Task SignsInASessionUntilItIsClosed()
        {
            var plugin = Init(new GenericSigningPluginWrapper("TestPlugins.GenericSigningV1.dll", "TestPlugins.GenericSigningPluginV1"));
            string session = await plugin.OpenSigningSessionAsync(new Dictionary<string, string>());
            var sign = new SignInformation { DocumentHash = Hash };

            Assert.NotEmpty((await plugin.SignInSessionAsync(sign, session)).Signature);
            await plugin.CloseSigningSessionAsync(session, new Dictionary<string, string>());

            Assert.Equal("InvalidSession", (await Assert.ThrowsAsync<GenericSigningPluginException>(() => plugin.SignInSessionAsync(sign, session))).ErrorCode);
        }

        [Fact] // 015-06
        public async Task SealsAutomatically()
        {
            Assert.Equal("SealName", (await V1.GetDataFieldsForAutomaticESealingConfigurationAsync()).ConfigurationDataFields.Single().Key);
            Assert.Equal(ValidationResult.ValidationStatus.Ok, (await V1.ValidateAutomaticESealingConfigurationDataFieldValuesAsync(Values("SealName"))).Status);

            AutomaticPrepareResult prepared = await V1.PrepareAutomaticAsync(new PrepareInformation());
            AutomaticSignResult sealed_ = await V1.SignAutomaticAsync(new SignInformation { DocumentHash = Hash });

            Assert.True(Verifies(prepared.Certificate, sealed_.Signature));
        }

        [Fact] // 015-07
        public async Task TranslatesAPluginError()
        {
            TranslatedErrorMessage message = await V1.GetErrorMessageAsync("E1", new TimeoutException("late"), null, "en");

            Assert.Equal(("en", "E1: late"), (message.LanguageCode, message.Message));
        }
    }
}

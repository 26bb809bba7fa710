using quateza.Sdk.Encryption.Vault;
using Xunit;

namespace quateza.Sdk.Encryption.Vault.Tests
{
    public class VaultLogMessagesTests
    {
        [Fact] // 035-03
        public void DescribesABadConnectionString()
        {
            Assert.Equal("The format of the connection string is invalid [VaultConnectionString=vault://x]", VaultLogMessages.InvalidFormatOfConnectionString("vault://x").ToString());
        }
    }
}

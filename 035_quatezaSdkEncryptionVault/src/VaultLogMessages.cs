/*
 * Defines the Vault log message for a connection string with a bad format, and logs the string
 * under its own property key.
 */
using quatevio.Sdk.Log4Net;

namespace quateza.Sdk.Encryption.Vault
{
  public class VaultLogMessages : ImmutableQuatevioLogMessage
  {
    public class VaultLogPropertyKeys : QuatevioLogPropertyKey
    {
      public static QuatevioLogPropertyKey VaultConnectionString = Create(nameof(VaultConnectionString));
    }

    /// <summary>
    /// Pairs the fixed message text with the given connection string as a key/value property.
    /// </summary>
    public static QuatevioLogMessage InvalidFormatOfConnectionString(string connectionString)
    {
      return Create("The format of the connection string is invalid",
                                  (VaultLogPropertyKeys.VaultConnectionString, connectionString));
    }
  }
}

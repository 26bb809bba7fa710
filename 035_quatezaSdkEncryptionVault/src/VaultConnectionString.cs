using System;
using System.Data.Common;
using quatevio.Sdk.Log4Net;

namespace quateza.Sdk.Encryption.Vault
{
  /// <summary>
  /// The Vault address and token of a connection string. The format is not in the repository; this
  /// build reads "BaseUrl=...;TokenAuthentication=..." (keys named after the properties).
  /// </summary>
  public class VaultConnectionString
  {
    public VaultConnectionString(string connectionString)
    {
      var builder = new DbConnectionStringBuilder();
      try
      {
        builder.ConnectionString = connectionString;
      }
      catch (ArgumentException)
      {
      }

      builder.TryGetValue(nameof(BaseUrl), out var baseUrl);
      builder.TryGetValue(nameof(TokenAuthentication), out var token);
      BaseUrl = baseUrl as string;
      TokenAuthentication = token as string;
      if (string.IsNullOrWhiteSpace(BaseUrl) || string.IsNullOrWhiteSpace(TokenAuthentication))
      {
        var message = VaultLogMessages.InvalidFormatOfConnectionString(connectionString);
        var exception = new ArgumentException(message.ToString(), nameof(connectionString));
        exception.AddQuatevioLogMessage(message);
        throw exception;
      }
    }

    public string BaseUrl { get; }

    public string TokenAuthentication { get; }
  }
}

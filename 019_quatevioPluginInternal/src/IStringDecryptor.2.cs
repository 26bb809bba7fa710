/*
 * Contract that turns one encrypted string into its plain form.
 */
namespace quatevio.Plugin.Internal
{
    public interface IStringDecryptor
	{
		string Decrypt(string encryptedString);
	}
}

/*
 * A contract that turns an encrypted configuration string into plain text.
 */
namespace quatevio.Plugin.Internal
{
    public interface IStringDecryptor
    {
        string Decrypt(string encryptedString);
    }
}

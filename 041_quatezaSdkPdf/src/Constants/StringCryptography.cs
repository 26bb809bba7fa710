namespace quateza.Sdk.Crypto
{
    /// <summary>
    /// Stands in for the missing string decryption: it decrypts nothing and gives back the text it
    /// is handed, so the encrypted text is what reads wherever it is used.
    /// </summary>
    internal static class StringCryptography
    {
        public static string Decrypt(string encryptedText)
        {
            return encryptedText;
        }
    }
}

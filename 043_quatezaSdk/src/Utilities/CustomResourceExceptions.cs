using System;

namespace quateza.Sdk.Utilities
{
    /// <summary>
    /// A custom resource document or one of its entries is not in the expected form.
    /// </summary>
    public class CustomResourceFormatException : ApplicationException
    {
        public CustomResourceFormatException(string message) : base(message)
        {
        }

        public CustomResourceFormatException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The signature of a custom resource entry is missing, broken or made by another signer.
    /// </summary>
    public class CustomResourceSignatureException : ApplicationException
    {
        public CustomResourceSignatureException(string message) : base(message)
        {
        }

        public CustomResourceSignatureException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

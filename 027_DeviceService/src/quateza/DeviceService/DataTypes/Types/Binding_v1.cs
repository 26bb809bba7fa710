using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using quateza.Sdk.Biometric.Signature.Types.Binding;

namespace quateza.DeviceService.DataTypes.Types
{
    /// <summary>
    /// Binding of a signature to a document or a <see cref="ITransaction"/>
    /// </summary>
    [DataContract]
    public sealed class Binding_v1
    {

        /// <summary>
        /// Identifier of the <see cref="ITransaction"/> 
        /// </summary>
        [DataMember]
        public string TransactionIdentifier;

        /// <summary>
        /// Name of the hash algorithm used to create the <see cref="HashValueBase64"/>
        /// This value is ignored if <see cref="MultiBinding"/> is used.
        /// </summary>
        [DataMember]
        public string HashAlgorithm;

        /// <summary>
        /// The first byte in the document covered by the hash
        /// This value is ignored if <see cref="MultiBinding"/> is used.
        /// </summary>
        [DataMember]
        public int HashOffset;

        /// <summary>
        /// The length in bytes in the document covered by the hash
        /// Or the total length if the <see cref="ITransaction"/> if binding to the transaction
        /// This value is ignored if <see cref="MultiBinding"/> is used.
        /// </summary>
        [DataMember]
        public int HashLength;

        /// <summary>
        /// The base64 encoded hash of document or transaction
        /// </summary>
        [DataMember]
        public string HashValueBase64;

        /// <summary>
        /// A list of multiple <see cref="Binding_v1"/> objects that are bound together.
        /// The algorithm used to verify a multi-binding is depended on the FCX version.
        /// </summary>
        [DataMember]
        public List<Binding_v1> MultiBinding;

        /// <summary>
        /// Converts to the SDK binding. A non-empty MultiBinding takes precedence, then a hash,
        /// then a bare transaction identifier. When none is set, the result is null.
        /// </summary>
        public IBinding ToBinding()
        {
            // A null or empty MultiBinding counts as absent.
            if ((MultiBinding?.Count ?? 0) > 0)
            {
                // A multi-binding must not also carry a hash, an algorithm or a transaction
                // identifier. Offset and length are not checked here.
                if (!String.IsNullOrWhiteSpace(HashValueBase64) || !String.IsNullOrWhiteSpace(HashAlgorithm) || !String.IsNullOrWhiteSpace(TransactionIdentifier))
                {
                    throw new CodedException($"Either bind to a single hash or multiple documents!","MultiBinding");
                }
                // Each child is converted recursively, so a child with nothing set becomes a null
                // entry in the list.
                return new MultiBinding
                {
                    Bindings = MultiBinding.Select(x => x.ToBinding()).ToList()
                };
            }
            else if (!String.IsNullOrWhiteSpace(HashValueBase64))
            {
                // Invalid base64 makes Convert.FromBase64String throw a FormatException.
                return new HashBinding
                {
                    Hash = Convert.FromBase64String(HashValueBase64),
                    Offset = HashOffset,
                    Length = HashLength,
                    DigestAlgorithm = DigestHelper.GetDigestAlgorithm(HashAlgorithm),
                    TransactionIdentifier = TransactionIdentifier
                };
            }
            else if (!String.IsNullOrWhiteSpace(TransactionIdentifier))
            {
                return new TransactionBinding
                {
                    TransactionIdentifier = TransactionIdentifier
                };
            }
            else
            {
                return null;
            }
        }
    }
}

/*
 * Pairs an untouched original signature with a working copy that processors change, along with a
 * list of processing operation names. The working copy is built through SignatureDataContainer's
 * copy constructor, with Tag copied explicitly, so a null original throws when Tag is read.
 */
using System.Collections.Generic;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    public class NormalizedSignatureDataContainer
    {
        public readonly SignatureDataContainer OriginalSignatureDataContainer;
        public SignatureDataContainer ProcessedSignatureDataContainer;
        public List<string> ProcessingOperations;

        public NormalizedSignatureDataContainer(SignatureDataContainer originalSignatureDataContainer)
        {
            ProcessingOperations = new List<string>();
            OriginalSignatureDataContainer = originalSignatureDataContainer;
            ProcessedSignatureDataContainer = new SignatureDataContainer(originalSignatureDataContainer) { Tag = originalSignatureDataContainer.Tag };
        }

        /// <summary>
        /// Discards all processor changes by copying the original again; ProcessingOperations is
        /// left as it is.
        /// </summary>
        public void RefreshProcessedSignatureDataContainer()
        {
            ProcessedSignatureDataContainer = new SignatureDataContainer(OriginalSignatureDataContainer) { Tag = OriginalSignatureDataContainer.Tag };
        }
    }
}

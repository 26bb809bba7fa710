/*
 * Declares the internal contract for a service that works on worksteps. GetTransactionInfo yields
 * the TransactionInformation that every other method takes along with a workstep id, and most
 * calls return ClientWorkstepInformation.
 */
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.ServiceModel.Channels;

using quateza.WorkstepController.Types;

namespace TeldaBex.SSP
{
    internal interface IQuatezaService
    {
        #region Methods

        /// <summary>
        /// Callers may pass only clientId, since C# copies these default values into each call
        /// site; changing a default therefore needs callers recompiled.
        /// </summary>
        TransactionInformation GetTransactionInfo(string clientId, bool returnWsInfo = false, string transactionId = null, string userId = "");
        /// <summary>
        /// The byte array returned here has the same type as the signature parameter of
        /// FinalizeSignature.
        /// </summary>
        byte[] PrepareSignature(string workstepId, SignaturePreparation preparation, TransactionInformation transactionInfo);
        ClientWorkstepInformation AuthenticateWorkstep(string workstepId, string provider, string code, TransactionInformation transactionInfo);
        ClientWorkstepInformation FinalizeSignature(string workstepId, byte[] signature, TransactionInformation transactionInfo);
        ClientWorkstepInformation FinishWorkstep(string workstepId, TransactionInformation transactionInfo);
        ClientWorkstepInformation GetWorkstepInfo(string workstepId, TransactionInformation transactionInfo);
        ClientWorkstepInformation SignWorkstepDocument(string workstepId, Signature signatureConfig, TransactionInformation transactionInfo);
        string DocumentHashForBinding(string workstepId, string hashAlgo, TransactionInformation transactionInfo);

        #endregion
    }
}

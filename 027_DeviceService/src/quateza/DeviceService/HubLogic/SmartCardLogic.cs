/*
 * Answers the smart-card hub calls on a platform without smart-card support. Each method runs its
 * body through RunInvoked, calls EnsureIsLocked first, and then returns a fixed result without
 * touching any reader or card. The reader list and the certificate and hash-algorithm lookups
 * report success with empty or default data. PIN verification, shutdown, card information and hash
 * signing report failure with ErrorCodes.NoSmartCardManager.
 */
namespace quateza.DeviceService.HubLogic
{
    using DataTypes.EventParameters.Smartcards;
    using DataTypes.Parameters;
    using DataTypes.Parameters.Smartcards;
    using DataTypes.Results;
    using DataTypes.Results.Smartcard;
    using DataTypes.Types;
    using Helpers;

    public class SmartCardLogic : BaseLogic<SmartCardEventParameter_v1>
    {
        public SmartCardLogic(string connectionId)
            : base(SignatureLog.SmartCardLogicName, connectionId)
        {
        }

        /// <summary>
        /// Reports success with an empty, non-null reader array, so a caller can enumerate it
        /// directly and will find no readers.
        /// </summary>
        public SmartCardReadersResult_v1 GetAvailableReaders_v1(
            string methodName, AccessTokenParameter_v1 parameter)
        {
            // Like every method here except VerifyPin_v1, this passes only the method name and
            // body to RunInvoked, not the parameter.
            return RunInvoked(methodName, () =>
            {
                EnsureIsLocked();
                return new SmartCardReadersResult_v1
                {
                    Success = true,
                    SmartCardReaders = new string[0]
                };
            });
        }

        /// <summary>
        /// The only method in this class that hands its parameter to RunInvoked. Whatever PIN it
        /// carries is never checked, and the result is always a NoSmartCardManager failure.
        /// </summary>
        public BaseResult_v1 VerifyPin_v1(string methodName, SmartCardAccessTokenParameter_v1 parameter)
        {
            return RunInvoked(methodName, parameter, () =>
            {
                EnsureIsLocked();
                return new BaseResult_v1
                {
                    Success = false,
                    Error = new ErrorDescriptor_v1
                    {
                        Code = ErrorCodes.NoSmartCardManager,
                        AdditionalInformation = "This platform doesn't support smart card manager",
                    }
                };
            });
        }

        /// <summary>
        /// There is no manager to shut down, so this reports the same NoSmartCardManager failure
        /// instead of succeeding silently.
        /// </summary>
        public BaseResult_v1 ShutdownSmartCardManager_v1(string methodName, AccessTokenParameter_v1 parameter)
        {
            return RunInvoked(methodName, () =>
            {
                EnsureIsLocked();
                return new BaseResult_v1
                {
                    Success = false,
                    Error = new ErrorDescriptor_v1
                    {
                        Code = ErrorCodes.NoSmartCardManager,
                        AdditionalInformation = "This platform doesn't support smart card manager",
                    }
                };
            });
        }

        /// <summary>
        /// The failure result carries no card data; only Success and Error are set.
        /// </summary>
        public CardInformationResult_v1 GetCardInformation_v1(string methodName,
            SmartCardAccessTokenParameter_v1 parameter)
        {
            return RunInvoked(methodName, () =>
            {
                EnsureIsLocked();
                return new CardInformationResult_v1
                {
                    Success = false,
                    Error = new ErrorDescriptor_v1
                    {
                        Code = ErrorCodes.NoSmartCardManager,
                        AdditionalInformation = "This platform doesn't support smart card manager",
                    }
                };
            });
        }

        /// <summary>
        /// No signature is produced. The StringResult_v1 comes back with its string value unset,
        /// alongside the NoSmartCardManager error.
        /// </summary>
        public StringResult_v1 SignHash_v1(string methodName, SignHashSmartCardAccessTokenParameter_v1 parameter)
        {
            return RunInvoked(methodName, () =>
            {
                EnsureIsLocked();
                return new StringResult_v1
                {
                    Success = false,
                    Error = new ErrorDescriptor_v1
                    {
                        Code = ErrorCodes.NoSmartCardManager,
                        AdditionalInformation = "This platform doesn't support smart card manager",
                    }
                };
            });
        }

        /// <summary>
        /// Reports success but sets nothing else, so the certificate list keeps whatever default
        /// FindSigningCertificatesResult_v1 gives it. The two lookups below behave the same way for
        /// their own result types.
        /// </summary>
        public FindSigningCertificatesResult_v1 GetCertificate_v1(
            string methodName, CertificateSmartCardAccessTokenParameter_v1 parameter)
        {
            return RunInvoked(methodName, () =>
            {
                EnsureIsLocked();
                return new FindSigningCertificatesResult_v1
                {
                    Success = true,
                };
            });
        }

        public FindHashAlgorithmsResult_v1 GetHashAlgorithmsForCertificate_v1(
            string methodName, CertificateSmartCardAccessTokenParameter_v1 parameter)
        {
            return RunInvoked(methodName, () =>
            {
                EnsureIsLocked();
                return new FindHashAlgorithmsResult_v1
                {
                    Success = true,
                };
            });
        }

        public FindSmartCardCertificatesResult_v1 GetAvailableCertificates_v1(
            string methodName, AccessTokenParameter_v1 parameter)
        {
            return RunInvoked(methodName, () =>
            {
                EnsureIsLocked();
                return new FindSmartCardCertificatesResult_v1
                {
                    Success = true,
                };
            });
        }
    }
}

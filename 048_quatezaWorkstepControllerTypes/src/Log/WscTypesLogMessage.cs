/*
 * Supplies ready-made log messages for the workstep controller types. Each message has a fixed
 * text starting with "[WscTypes]". The methods also attach key/value pairs built from their
 * arguments, using key names from the statically imported WscLogKeys.Keys and from CommonLogKeys.
 * The one static field is created once, when the type is initialized, and every use shares it.
 * Each method call creates a new message.
 */
using quatevio.Sdk.Log4Net;
using Quatevio.Ssp.Common.Log;

using static quateza.WorkstepController.Types.Log.WscLogKeys;

namespace quateza.WorkstepController.Types.Log
{
	public abstract class WscTypesLogMessage : ImmutableQuatevioLogMessage
	{
		/// <summary>
		/// Protected, so only derived types can call it; callers use the class through its static
		/// members.
		/// </summary>
		protected WscTypesLogMessage() { }

		/// <summary>
		/// It carries no key/value pairs, so one shared instance serves every caller.
		/// </summary>
		public static QuatevioLogMessage StoredDisposableCertificateExpiredDeletingDataForReceiver =
			Create("[WscTypes] Stored disposable certificate expired. Deleting receiver data.");

		public static QuatevioLogMessage ErrorWhileRemovingPhoneNumberKey(string phoneNumberKey)
		{
			// The key goes under Keys.PhoneNumberKey as a separate value, not inside the message
			// text.
			return Create("[WscTypes] Error while trying to remove the phone number key.",
				(Keys.PhoneNumberKey, phoneNumberKey));
		}

		/// <summary>
		/// All four transaction code configuration messages attach the config id and language code
		/// under the same two keys, so the log entries of one lookup can be matched up.
		/// </summary>
		public static QuatevioLogMessage TryingToGetTransactionCodeConfiguration(string trConfigId, string languageCode) =>
			Create("[WscTypes] Trying to get transaction code configuration.",
				(Keys.TransactionConfigId, trConfigId),
				(CommonLogKeys.LanguageCode, languageCode));

		public static QuatevioLogMessage FoundSpecificTransactionCodeConfiguration(string trConfigId, string languageCode) =>
			Create("[WscTypes] Found specific transaction code configuration.",
				(Keys.TransactionConfigId, trConfigId),
				(CommonLogKeys.LanguageCode, languageCode));

		/// <summary>
		/// This differs from NoSpecificTransactionCodeConfigurationFoundUsingDefault only in its
		/// text, which mentions the split-up language code.
		/// </summary>
		public static QuatevioLogMessage NoSpecificTransactionCodeConfigurationFoundSplitUpLanguageCode(string trConfigId, string languageCode) =>
			Create("[WscTypes] No specific transaction code configuration found for language (split up language code), using default.",
				(Keys.TransactionConfigId, trConfigId),
				(CommonLogKeys.LanguageCode, languageCode));

		public static QuatevioLogMessage NoSpecificTransactionCodeConfigurationFoundUsingDefault(string trConfigId, string languageCode) =>
			Create("[WscTypes] No specific transaction code configuration found for language, using default.",
				(Keys.TransactionConfigId, trConfigId),
				(CommonLogKeys.LanguageCode, languageCode));
	}
}

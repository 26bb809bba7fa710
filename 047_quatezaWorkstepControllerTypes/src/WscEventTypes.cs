/*
 * Declares the event type names as string constants, most tagged with a Description attribute, and
 * collects them into AvailableEventTypes the first time the class is initialized. The static
 * constructor reflects over the public fields, keeps those whose type is string and adds each
 * field's name to the set. Every constant here has a value equal to its field name, so a
 * membership test on the set works for stored event values as well as for member names. A new
 * public string constant added to this class enters the set with no further registration, provided
 * its value is kept equal to its name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace quateza.WorkstepController.Types
{
    public static class WscEventTypes
    {
        /// <summary>
        /// The Description texts are metadata only; nothing in this class reads them, and they play
        /// no part in filling AvailableEventTypes.
        /// </summary>
        [Description("A transaction code was sent.")]
        public const string ConfirmTransactionCode = "ConfirmTransactionCode";

        [Description("Not specially defined event type.")]
        public const string DefaultEventType = "DefaultEventType";

        [Description("The user accepted the agreement.")]
        public const string AgreementAccepted = "AgreementAccepted";

        [Description("The user rejected the agreement.")]
        public const string AgreementRejected = "AgreementRejected";

        [Description("The request for additional authentication infos was requested.")]
        public const string RequestPrepareAuthenticationInformationSuccess =
            "RequestPrepareAuthenticationInformationSuccess";

        [Description("The prepare authentication process succeeded.")]
        public const string PrepareAuthenticationSuccess = "PrepareAuthenticationSuccess";

        [Description("The user failed to authenticate.")]
        public const string AuthenticationFailed = "AuthenticationFailed";

        [Description("The user rejected the authentication process.")]
        public const string AuthenticationRejected = "AuthenticationRejected";

        [Description("The user succeeded to authenticate.")]
        public const string AuthenticationSuccess = "AuthenticationSuccess";

        [Description("The reauthentication process failed.")]
        public const string ReAuthenticationFailed = "ReAuthenticationFailed";

        [Description("The audittrail was requested.")]
        public const string AuditTrailRequested = "AuditTrailRequested";

        [Description("The audittrail XML was requested.")]
        public const string AuditTrailXmlRequested = "AuditTrailXmlRequested";

        [Description("The viewer site was requested.")]
        public const string CalledPage = "CalledPage";

        /// <summary>
        /// Has no Description attribute, but the static constructor never looks at attributes, so
        /// this name is still added to AvailableEventTypes.
        /// </summary>
        public const string WhoIsInformation = "WhoIsInformation";

        [Description("The document download was requested.")]
        public const string DocumentDownloaded = "DocumentDownloaded";

        [Description("The flattened document download was requested.")]
        public const string FlattenedDocumentDownloaded = "FlattenedDocumentDownloaded";

        [Description("An annotation was added.")]
        public const string AddedAnnotation = "AddedAnnotation";

        [Description("An attachment was added.")]
        public const string AddedAttachment = "AddedAttachment";

        [Description("A document was appended.")]
        public const string AppendedDocument = "AppendedDocument";

        [Description("A form field was filled")]
        public const string FormsFilled = "FormsFilled";

        [Description("A reading task was completed.")]
        public const string ConfirmReading = "ConfirmReading";

        [Description("The user scrolled.")]
        public const string PageViewChanged = "PageViewChanged";

        [Description(
            "This event is raised, when a TransactionCode for a signature with type TransactionCode*  has been sent using the TransactionCodeSenderPlugin")]
        public const string SendTransactionCode = "SendTransactionCode";

        [Description(
            "This event is raised, when a TransactionCode for a signature with type TransactionCode*  has been sent using the TransactionCodePushPlugin")]
        public const string PushTransactionCode = "PushTransactionCode";

        [Description(
            "This event is raised, when the result of the push plugin method GetPushResult returns a successful authentication")]
        public const string GetPushResult = "GetPushResult";

        [Description(
            "This event is raised, when the result of the GenericSigningPlugin method GetAuthenticationStatus returns a successful authentication")]
        public const string GetGenericSigningPluginAuthenticationStatus = "GetGenericSigningPluginAuthenticationStatus";

        [Description("A signature is prepared for signing.")]
        public const string PrepareSignWorkstepDocument = "PrepareSignWorkstepDocument";

        [Description("A signature is prepared for pkcs7 signing.")]
        public const string PrepareSignPkcs7WorkstepDocument = "PrepareSignPkcs7WorkstepDocument";

        [Description("A signature is prepared for pkcs7 signing.")]
        public const string FinalizeSignPkcs7WorkstepDocument = "FinalizeSignPkcs7WorkstepDocument";

        [Description("Try to sign a signature.")]
        public const string SignWorkstepDocument = "SignWorkstepDocument";

        [Description("An action was undone.")]
        public const string UndoAction = "UndoAction";

        [Description("A workstep was created.")]
        public const string WorkstepCreated = "WorkstepCreated";

        [Description("A workstep was finished.")]
        public const string WorkstepFinished = "WorkstepFinished";

        [Description("A workstep started to finish.")]
        public const string WorkstepFinishStarted = "WorkstepFinishStarted";

        [Description("A workstep was rejected.")]
        public const string WorkstepRejected = "WorkstepRejected";

        /// <summary>
        /// These two constants carry no Description either, yet both are still included in
        /// AvailableEventTypes because only the field type is checked.
        /// </summary>
        public const string DisablePolicyAndValidityChecks = "DisablePolicyAndValidityChecks";
        public const string EnablePolicyAndValidityChecks = "EnablePolicyAndValidityChecks";

        [Description("A finalize action with an automatic signature was applied")]
        public const string FinalizeActionAutomaticSignature = "FinalizeActionAutomaticSignature";

        [Description("A finalize action with a time stamp was applied")]
        public const string FinalizeActionTimeStamp = "FinalizeActionTimeStamp";

        [Description("A finalize action with all forms getting locked")]
        public const string FinalizeLockForms = "FinalizeLockForms";

        [Description("A file was appended to the workstep.")]
        public const string AppendFileToWorkstep = "AppendFileToWorkstep";

        [Description("A task was added to the workstep.")]
        public const string AppendTasksToWorkstep = "AppendTasksToWorkstep";

        [Description("A optional document became either active or inactive.")]
        public const string SetOptionalDocumentState = "SetOptionalDocumentState";

        [Description("A workstep was set to expired.")]
        public const string WorkstepExpired = "WorkstepExpired";

        [Description("A batch signing process started.")]
        public const string StartBatch = "StartBatch";

        [Description("A batch signing process ended.")]
        public const string EndBatch = "EndBatch";

        [Description("The payload is getting prepared for batch signing.")]
        public const string PreparePayloadForBatch = "PreparePayloadForBatch";

        [Description("The payload is getting prepared for multiple worksteps.")]
        public const string PreparePayloadForMultipleWorksteps = "PreparePayloadForMultipleWorksteps";

        [Description("The payload is used while signing for multiple worksteps.")]
        public const string ApplyPayloadForMultipleWorksteps = "ApplyPayloadForMultipleWorksteps";

        [Description("The payload is getting extended for batch signing.")]
        public const string ExtendPayloadForBatch = "ExtendPayloadForBatch";

        [Description("The payload is getting extended for multiple worksteps.")]
        public const string ExtendPayloadForMultipleWorksteps = "ExtendPayloadForMultipleWorksteps";

        [Description("Starting a signing process via an external service")]
        public const string StartExternalSigningProcess = "StartExternalSigningProcess";

        [Description("Finishing a signing process via an external service")]
        public const string FinishExternalSigningProcess = "FinishExternalSigningProcess";

        [Description("Prepares to sign a signature via an Generic Signing Plugin")]
        public const string PrepareGenericSigningPlugin = "PrepareGenericSigningPlugin";

        [Description("Signs a signature via an Generic Signing Plugin")]
        public const string SignGenericSigningPlugin = "SignGenericSigningPlugin";

        /// <summary>
        /// Assigned once by the static constructor and never reassigned; the getter hands out that
        /// single mutable set, so every caller shares the same instance. The set uses the default
        /// string comparer, which is case-sensitive: "workstepcreated" is not found, while
        /// "WorkstepCreated" is.
        /// </summary>
        public static HashSet<string> AvailableEventTypes { get; }

        /// <summary>
        /// Reading one of the constants does not run this constructor, because const values are
        /// copied into the calling code at compile time; the first access to AvailableEventTypes
        /// does.
        /// </summary>
        static WscEventTypes()
        {
            AvailableEventTypes = new HashSet<string>();
            // Type.GetFields() with no binding flags returns public static and instance fields,
            // which includes const fields; the compiler-generated backing field of
            // AvailableEventTypes is private, so it is left out and only the constants are
            // visited.
            var fields = typeof(WscEventTypes).GetFields();
            foreach (var field in fields)
            {
                // Compares only the simple type name, so every const string field passes and a
                // field of any other type is skipped.
                if (field.FieldType.Name.Equals("String"))
                {
                    // Adds the field name, not the constant's value: the field
                    // ConfirmTransactionCode yields "ConfirmTransactionCode". A constant whose
                    // value differed from its name would enter the set under its name, so lookups
                    // by stored value depend on names and values staying identical.
                    AvailableEventTypes.Add(field.Name);
                }
            }
        }
    }
}

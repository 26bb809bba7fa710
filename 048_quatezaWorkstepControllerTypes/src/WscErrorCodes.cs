/*
 * Defines the catalog of error-code strings that the WorkstepController's web service calls
 * report. They are public string fields of a static class, with nested static classes for
 * individual integrations and plugins. Every value has the form ERROR- followed by five digits.
 * Most fields carry a ComponentModel CategoryAttribute naming their group, and some add
 * DescriptionAttribute text, a LogLevel attribute, or an ObsoleteAttribute naming a replacement
 * code. Most fields are const and compiled into callers, while a few are static strings read at
 * run time. The only logic is Customization.GetMappedErrorCode, which turns a service error code
 * into one of two customization codes.
 */
using System;
using System.ComponentModel;
using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// This class defines a set of ErrorCodes that can be used for a WSC WebService call.
    /// They all share a common pattern:
    /// * ErrorCodes are grouped by categories, as seen in the provided description attribute.
    /// * [LogLevel] attributes indicate the log-level that should be used (according to the following rational)
    /// ** Fatal: must be handled immediately, indication of a severe programming error or environment-problem (e.g. CustomCryptoPlugin is missing)
    /// ** Error: indicate that an error has occured, that was handled accordingly (e.g. WorkstepAlreadyFinished)
    /// ** Warn: can be handled - accepting a minor degradation of the function (e.g. could not create plugin - replacing it with default)
    /// ** Info: allows to track system state (e.g. Starting up..., system initialized)
    /// ** Debug: interesting debugging information can be placed here
    /// ** Trace: can be used to trace already solved problems, for debugging only
    /// </summary>
    public static class WscErrorCodes
    {
        /// <summary>
        /// Like every const field here, the string is copied into each calling assembly at compile
        /// time, so changing a value means rebuilding all callers; a caller built against the old
        /// value keeps reporting it. Comparisons with == on these strings are ordinal and
        /// case-sensitive, so the ERROR- prefix and digits must match exactly.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that for a WebService call no WorkstepId has been specified.

Solution: 
* ensure, that the call contains the parameter WorkstepId.
")]
        public const string WorkstepIdIsEmpty = "ERROR-13404";

        /// <summary>
        /// No DescriptionAttribute is attached, so code that looks up descriptions by reflection
        /// finds none for this field and has to handle that case; the same applies to every field
        /// below that carries only a Category.
        /// </summary>
        [Category("GeneralErrors")]
        public const string InvalidPolicyFile = "ERROR-12459";

        /// <summary>
        /// Together with WorkstepIdIsEmpty this separates a missing id from an id that was given
        /// but points at no workstep; MalformedWorkstepId further down covers an id whose format is
        /// invalid.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that the workstepId provided is not valid.

Solution: 
* check, that you have set a correct workstepId.
")]
        public const string WorkstepDoesNotExist = "ERROR-12461";

        /// <summary>
        /// The Description treats this as a temporary condition and advises retrying, which sets it
        /// apart from WorkstepDoesNotExist; a caller that wants to retry must tell the two apart by
        /// their exact values.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that the workstep information could not be accessed.

Solution: 
* retry after some time (in some cases there might be an overlap with a write operation.
")]
        public const string WorkstepNotAccessible = "ERROR-18000";
        
        /// <summary>
        /// DocMissing and DocumentMissing further down carry the same Category and identical
        /// Description text but different values, so a check against one string never matches the
        /// other.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that a document required for the action cannot be accessed.

Solution: 
* check, that the document has not been deleted accidentally.
")]
        public const string DocMissing = "ERROR-12462";
        
        /// <summary>
        /// The catch-all code in GeneralErrors; its Description sends the reader to the log files
        /// because the value itself carries no detail about the cause. The nested
        /// GenericSigningPlugin class defines its own separate general code.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that an error happened which has not been handled specifically. In this case, please consult the according log files to get more information.
")]
        public const string GenericError = "ERROR-12475";
        
        /// <summary>
        /// The Description is a verbatim string whose closing quote is on the next line, so the
        /// stored text ends with a line break; many multi-line descriptions here follow the same
        /// pattern.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that a corrupted process state has been discovered.
")]
        public const string CorruptedStateExceptionError = "ERROR-12476";

        [Category("GeneralErrors")]
        public const string MissingXmlContent = "ERROR-12479";

        /// <summary>
        /// Verbatim @-strings keep the blank line, the trailing space after 'Solution:' and the
        /// bullet list exactly as typed, so anything that shows these texts receives raw line
        /// breaks rather than formatted markup.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that the parameter documentId has not been specified for a certain action.

Solution: 
* check, that the documentId parameter is filled correctly.
")]
        public const string DocumentIdEmpty = "ERROR-12480";

        /// <summary>
        /// FileIdIsEmpty sits next to DocumentIdEmpty but has its own value, and its Description
        /// names both parameters; which of the two codes is reported is decided where the error is
        /// raised.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that the parameter fileId has not been specified for a certain action.

Solution: 
* check, that the documentId/fileId parameter is filled correctly.
")]
        public const string FileIdIsEmpty = "ERROR-13606";

        [Category("GeneralErrors")]
        [Description(@"This indicates, that a document required for the action cannot be accessed.

Solution: 
* check, that the document has not been deleted accidentally.
")]
        public const string DocumentMissing = "ERROR-12481";

        /// <summary>
        /// The only field in the whole class tagged Warn; every other LogLevel attribute here uses
        /// Trace.
        /// </summary>
        [Category("GeneralErrors")]
        [LogLevel(WscLogLevel.Warn)]
        public const string InvalidConfigurationProvided = "ERROR-12484";

        [Category("GeneralErrors")]
        public const string ArgumentNull = "ERROR-13542";

        [Category("GeneralErrors")]
        public const string ParameterMustNotBePresent = "ERROR-12594";

        /// <summary>
        /// A regular string rather than a verbatim one, so the Description is a single line; the
        /// maximum length it refers to is not defined in this class.
        /// </summary>
        [Category("GeneralErrors")]
        [Description("The reject or delegate message is too long")]
        public const string RejectMessageTooLong = "ERROR-12489";


        /// <summary>
        /// The Description names SetPassword_v2 as the remedy, so a caller receiving this code has
        /// to supply the document password before repeating the action.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that one of the involved documents requires a password to be edited. 

Solution: 
* Ensure, that the correct password for the document is set by using the method SetPassword_v2
")]
        public const string InvalidPasswordProvided = "ERROR-13549";

        /// <summary>
        /// Replaces the obsolete PageMissingForSignature and PageOfReadingTaskMissing, whose
        /// Obsolete messages both name ERROR-14000; callers moving off those fields should compare
        /// against this value.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that the configuration references a page that is missing (e.g. PageNumber 5 in a 4-page document) 

Solution: 
* check, that you specify the correct page number
")]
        public const string ReferencedPageIsMissing = "ERROR-14000";

        /// <summary>
        /// Replaces the obsolete SignaturePositionOutsideOfPage and
        /// ReadingTaskPositionOutsideOfPage, whose Obsolete messages name ERROR-14010.
        /// PositionInvalidWidth and PositionInvalidHeight below cover bad dimensions rather than
        /// bad placement.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that the configuration specifies a position that is outside of the page boundaries 

Solution: 
* check, that you specify a valid position inside of the page
")]
        public const string PositionOutsideOfPage = "ERROR-14010";

        /// <summary>
        /// Width and height each have their own code although both Descriptions give the same
        /// remedy, so the value alone tells which dimension failed.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that the configuration specifies a position with an invalid width

Solution: 
* check, that you specify a valid position inside of the page
")]
        public const string PositionInvalidWidth = "ERROR-50350";

        [Category("GeneralErrors")]
        [Description(@"This indicates, that the configuration specifies a position with an invalid height

Solution: 
* check, that you specify a valid position inside of the page
")]
        public const string PositionInvalidHeight = "ERROR-56881";

        /// <summary>
        /// Used when a DocRefNumber names no document of the envelope specification;
        /// OnlyOneDocRefNumberAllowedForAction next covers references that exist but are too many
        /// for a single-document action.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that the configuration contains a document reference (DocRefNumber) that does not exist in the current Workstep-Envelope specification. 

Solution: 
* check, that you specify a valid DocRefNumber
")]
        public const string NonExistingDocRefNumberSpecified = "ERROR-14020";

        [Category("GeneralErrors")]
        [Description(@"This indicates, that the configuration for an action specifies multiple document references, while the action itself is restricted to a single document.

Solution: 
* check, that the configuration accesses only one document
")]
        public const string OnlyOneDocRefNumberAllowedForAction = "ERROR-14021";

        /// <summary>
        /// ImageResolutionTooLow, ImageResolutionTooHigh and ImageColorDepthInvalid use consecutive
        /// values from ERROR-14030 to ERROR-14032; only the color-depth code has a Description.
        /// </summary>
        [Category("GeneralErrors")] 
        public const string ImageResolutionTooLow = "ERROR-14030";

        [Category("GeneralErrors")] 
        public const string ImageResolutionTooHigh = "ERROR-14031";

        /// <summary>
        /// Has no Description and a value unrelated to DuplicateSigId (ERROR-24200) in the Signing
        /// group, so the duplicate-id codes cannot be recognised by a shared number range.
        /// </summary>
        [Category("GeneralErrors")] 
        public const string DuplicateSignatureIdNameOverDifferentWorksteps = "ERROR-84617";

        [Category("GeneralErrors")]
        [Description(@"This indicates, that the configuration specifies and invalid value for a ColorDepth.

Solution: 
* check, that you specify a valid ColorDepth
")]
        public const string ImageColorDepthInvalid = "ERROR-14032";


        /// <summary>
        /// The only field whose Category is Links; the Navigation category further down holds the
        /// other link-related codes, so filtering on one category does not return both groups.
        /// </summary>
        [Category("Links")] 
        [Description(@"This error will be thrown if data should be added to the payload which is not allowed")]
        public const string InvalidLinkConfigured = "ERROR-49107";
        
        /// <summary>
        /// Reported when the FileContentValidationPlugin rejects uploaded data, according to its
        /// Description.
        /// </summary>
        [Category("GeneralErrors")] 
        [Description(@"This error will be thrown if uploaded data is rejected by the FileContentValidationPlugin")]
        public const string FileContentValidationFailed = "ERROR-12500";

        //---------------------------------------------------------------------

        [Category("SystemErrors")] 
        public const string MessageQueueDoesNotExist = "ERROR-14300";
        
        /// <summary>
        /// Together with MessageQueueDoesNotExist just above, these are the only SystemErrors codes
        /// apart from PluginInvokeError near the end; the two queue values are consecutive,
        /// ERROR-14300 and ERROR-14301.
        /// </summary>
        [Category("SystemErrors")] 
        public const string MessageQueueNotWritable = "ERROR-14301";
        
        /* Audit Trail */
        [Category("ConfigurationErrors")]
        [Description(@"There are multiple tasks with the same id.

Solution:
* ensure, that every task has a unique Id
")]
        public const string DuplicateTaskId = "ERROR-13601";

        /// <summary>
        /// Sits under the Audit Trail comment together with DuplicateTaskId, yet both carry the
        /// ConfigurationErrors category; for any reader of the metadata the attribute counts, not
        /// the position in the file.
        /// </summary>
        [Category("ConfigurationErrors")] 
        [Description(@"This error happens, if a method tries to access the audit trail information of a workstep where the audit trail is not enabled.#

Solution: 
* enable the audit trail functionality when creating the workstep
")]
        public const string AuditTrailNotEnabled = "ERROR-14200";

        /// <summary>
        /// The Description states a mutual exclusion: a configuration lists either events to send
        /// or events not to send, and having both nodes present is what this code reports.
        /// </summary>
        [Category("ConfigurationErrors")] 
        [Description(@"This error happens, if the config has a 'NotificationEventsNotToSend' AND a 'NotificationEventsToSend' node inside.#

Solution: 
* use either 'NotificationEventsNotToSend' OR 'NotificationEventsToSend'.
")]
        public const string NotificationEventsInvalidListing = "ERROR-43792";


        /* Policy Errors */
        [Category("PolicyErrors")] public const string SaveDocNotAllowedByPolicy = "ERROR-12463";

        /// <summary>
        /// AddFreeHandAnnotationNotAllowedByPolicy and AddTypewriterAnnotationNotAllowedByPolicy
        /// share identical Description text naming the same policy setting, so only the value tells
        /// which kind of annotation was refused.
        /// </summary>
        [Category("PolicyErrors")] 
        [Description("The workstep policy GeneralPolicy.AllowAdhocFreeHandAnnotations does not allow this action for this workstep.")]
        public const string AddFreeHandAnnotationNotAllowedByPolicy = "ERROR-12600";

        [Category("PolicyErrors")] 
        [Description("The workstep policy GeneralPolicy.AllowAdhocFreeHandAnnotations does not allow this action for this workstep.")]
        public const string AddTypewriterAnnotationNotAllowedByPolicy = "ERROR-12601";

        /// <summary>
        /// Reports a contradiction inside the workstep configuration, a
        /// no-modification-after-signature setting combined with tasks that would need
        /// modification, rather than a refused user action.
        /// </summary>
        [Category("PolicyErrors")]
        [Description("The workstep has specified, that no modifications are possible after signature, but the specified task list would require this.")]
        public const string InplausibleWorkstepConfiguration = "ERROR-17001";

        [Category("PolicyErrors")] 
        public const string AppendAdHocAttachmentNotAllowedByPolicy = "ERROR-13609";

        [Category("PolicyErrors")] 
        public const string AddPictureAnnotationNotAllowedByPolicy = "ERROR-17000";

        [Category("PolicyErrors")] 
        public const string AppendingFileToWorkstepNotAllowed = "ERROR-51145";

        [Category("PolicyErrors")] public const string AcceptAgreementNotAllowed = "ERROR-51146";

        /// <summary>
        /// Starts the block ERROR-75653 to ERROR-75656; the fields are not declared in numeric
        /// order, because TaskSequenceViolated (75655) follows
        /// AppendingCompletedTasksToWorkstepNotAllowed (75656), so the value and not the position
        /// identifies each.
        /// </summary>
        [Category("PolicyErrors")] public const string AppendingTasksToWorkstepNotAllowed = "ERROR-75653";

        [Category("PolicyErrors")] 
        public const string ColorizePdfFormsNotAllowed = "ERROR-75654";

        /// <summary>
        /// Rule from the Description: every task to be appended must still be incomplete, so a
        /// single completed task in the list is enough to produce this code.
        /// </summary>
        [Category("PolicyErrors")]
        [Description(@"All task to be appended to a workstep have to be incomplete.

Solution: 
* Check if the definition of the tasks contains already completed tasks
")]
        public const string AppendingCompletedTasksToWorkstepNotAllowed = "ERROR-75656";

        /// <summary>
        /// Separate from the completed-task rule: here the appended tasks conflict with the
        /// sequence and sequence mode already defined for the workstep.
        /// </summary>
        [Category("PolicyErrors")]
        [Description(@"When appending a new list of task with a specified sequence is not possible as this would violate the sequence. 

Solution: 
* Check if the definition of the task sequence and the definition of the sequence mode
")]
        public const string TaskSequenceViolated = "ERROR-75655";

        /// <summary>
        /// Concerns finished worksteps whose policy forbids further viewing; the Description notes
        /// that this also blocks calls that only return information, not just downloads.
        /// </summary>
        [Category("PolicyErrors")]
        [Description("It has been specified, that the workstep cannot be viewed/downloaded any longer after it has been finished. Thus also no bits of information can be retrieved by several web service calls.")]
        public const string ReloadOfFinishedWorkstepNotAllowedByPolicy = "ERROR-17002";

        /* Action Errors */
        [Category("ActionErrors")]
        [Description(@"This indicates, that calling undo is not possible for the current state of the workstep.

Solution: 
* check, that the workstep is neither Finished nor Rejected. 
* check, if there undoable actions have been applied.
")]
        public const string UndoNotPossible = "ERROR-12482";

        /// <summary>
        /// ActionNotAllowed, FinishWorkstepNotAllowedByPolicy and RejectNotAllowedByPolicy include
        /// 'ByPolicy' in two names but carry the ActionErrors category, not PolicyErrors, so
        /// category filters group them with action failures.
        /// </summary>
        [Category("ActionErrors")] public const string ActionNotAllowed = "ERROR-12471";

        [Category("ActionErrors")] public const string FinishWorkstepNotAllowedByPolicy = "ERROR-12470";

        [Category("ActionErrors")] public const string RejectNotAllowedByPolicy = "ERROR-12478";

        /// <summary>
        /// WorkstepAlreadyFinished and WorkstepAlreadyExpired are tagged Trace, the same level as
        /// AuthenticationNeeded, WrongPin, PinInvalidated and the rate-limit codes further down,
        /// which are the other Trace-tagged fields.
        /// </summary>
        [Category("ActionErrors")]
        [LogLevel(WscLogLevel.Trace)]
        public const string WorkstepAlreadyFinished = "ERROR-12483";

        [Category("ActionErrors")]
        [LogLevel(WscLogLevel.Trace)]
        public const string WorkstepAlreadyExpired = "ERROR-12490";
        
        /// <summary>
        /// Has no Description; FinalizeActionError further down is the ActionErrors code whose text
        /// speaks of failed FinalizeActions and restored documents.
        /// </summary>
        [Category("ActionErrors")]
        public const string ServerFinishActionFailed = "ERROR-55261";

        /* Signing Errors */
        [Category("Signing")] public const string SignaturePropertyNotSet = "ERROR-12597";

        /// <summary>
        /// The signing policy codes use values between ERROR-12465 and ERROR-12477, interleaved
        /// with ActionErrors values such as ERROR-12470 and ERROR-12471, so a numeric range does
        /// not identify a category.
        /// </summary>
        [Category("Signing")] public const string PrepareSignNotAllowedByPolicy = "ERROR-12465";

        [Category("Signing")] public const string AddPrepareSigFieldNotAllowedByPolicy = "ERROR-12466";

        [Category("Signing")] public const string FinalizeSignatureNotPossible = "ERROR-12472";

        [Category("Signing")] public const string SigningNotPossible = "ERROR-12473";

        [Category("Signing")] public const string InvalidSignatureConfigProvided = "ERROR-12467";

        [Category("Signing")] public const string SigningNotAllowedByPolicy = "ERROR-12468";

        /// <summary>
        /// SigFieldWithIdMissing and Pkcs7FieldWithIdMissing are separate values, so a caller that
        /// handles a missing field the same way for both kinds has to check both strings.
        /// </summary>
        [Category("Signing")] public const string SigFieldWithIdMissing = "ERROR-12477";

        [Category("Signing")]public const string Pkcs7FieldWithIdMissing = "ERROR-42564";

        /// <summary>
        /// Pkcs7InvalidSigType and Pkcs7InvalidSigningMethod are consecutive values, ERROR-73625
        /// and ERROR-73626.
        /// </summary>
        [Category("Signing")]public const string Pkcs7InvalidSigType = "ERROR-73625";

        [Category("Signing")]public const string Pkcs7InvalidSigningMethod = "ERROR-73626";
        
        /// <summary>
        /// Although declared among the Signing codes, this field's Category is Flatten, the only
        /// field with that category, so a Signing filter does not return it.
        /// </summary>
        [Category("Flatten")]public const string Pkcs7CannotBeFlattened = "ERROR-85336";

        [Category("Signing")] public const string SigFieldNotConfiguredForWorkstep = "ERROR-12474";

        [Category("Signing")] public const string SigFieldTaskDisabled = "ERROR-12487";

        [Category("Signing")] public const string DuplicateSigId = "ERROR-24200";

        /// <summary>
        /// Follows SignaturePluginConfigMultipleDefined (ERROR-13602) in value: one reports a
        /// signature plugin configuration that is absent, the other one defined more than once.
        /// </summary>
        [Category("Signing")] public const string MissingSignaturePluginConfiguration = "ERROR-13603";

        [Category("Signing")] public const string MissingTimestampConfiguration = "ERROR-13639";

        /// <summary>
        /// InvalidAutomaticSignatureConfiguration and InvalidAutomaticESealingConfiguration are
        /// consecutive, ERROR-89113 and ERROR-89114; only the eSealing code documents its rule,
        /// unique Id values among the _global.xml entries.
        /// </summary>
        [Category("Signing")] public const string InvalidAutomaticSignatureConfiguration = "ERROR-89113";

        [Category("Signing")]
        [Description(@"This indicates, that the configuration 'AutomaticESealingConfiguration' in the _global.xml is not valid. 

Please check the validity of the entries: 
* no duplicate Id values are allowed.

")]
        public const string InvalidAutomaticESealingConfiguration = "ERROR-89114";

        [Category("Signing")] public const string SignatureFieldSpecIdUndefined = "ERROR-13604";

        [Category("Signing")] public const string InvalidSigningCertConfigured = "ERROR-13605";

        /// <summary>
        /// Marked Obsolete, so any reference compiles with a warning carrying the replacement text;
        /// the value stays distinct from ERROR-14000, so code still raising this old value and code
        /// checking for the new one do not match.
        /// </summary>
        [Category("Signing")] 
        [Obsolete("Replaced by ReferencedPageIsMissing (ERROR-14000)")]
        public const string PageMissingForSignature = "ERROR-12485";

        /// <summary>
        /// Obsolete in favour of PositionOutsideOfPage (ERROR-14010); the same warning-on-use and
        /// distinct-value rules apply as for PageMissingForSignature above.
        /// </summary>
        [Category("Signing")] 
        [Obsolete("Replaced by PositionOutsideOfPage (ERROR-14010)")]
        public const string SignaturePositionOutsideOfPage = "ERROR-12486";

        /// <summary>
        /// Has no Description, so this field carries no text naming which parameter was missing.
        /// </summary>
        [Category("Signing")] public const string RequiredParameterNotSetForSignature = "ERROR-12488";


        /// <summary>
        /// Two configurations sharing an SpcId is the condition here; uniqueness of that id is the
        /// rule the Description asks for.
        /// </summary>
        [Category("Signing")] 
        [Description(@"This indicates, more than one SignaturePluginConfiguration has been specified with the same Id (SpcId).

Solution: 
* ensure, that every id is unique.
")]
        public const string SignaturePluginConfigMultipleDefined = "ERROR-13602";

        [Category("Signing")] 
        public const string AddPrepareStampingFieldNotAllowedByPolicy = "ERROR-13647";

        /// <summary>
        /// NoCapturingMethodForLocalCertificateAllowed and LocalCertificateNotToBeUsed
        /// (ERROR-12596) both concern local certificates but have different values and no
        /// Description.
        /// </summary>
        [Category("Signing")]
        public const string NoCapturingMethodForLocalCertificateAllowed = "ERROR-13649";

        [Category("Signing")] 
        public const string SignatureWithIdAlreadyExisting = "ERROR-13599";
        
        /// <summary>
        /// The Description sends the reader to the logs because the value carries none of the
        /// plugin's own failure details.
        /// </summary>
        [Category("Signing")] 
        [Description("This indicates, that signing using the CustomCryptoPlugin has failed. Check the logs for further information.")]
        public const string CryptoPluginError = "ERROR-13541";

        /// <summary>
        /// Depends on the Positioning parameter given when the workstep was created: under that
        /// setting the signature exceeds the predefined field, so either adapting the signature or
        /// changing Positioning resolves it.
        /// </summary>
        [Category("Signing")]
        [Description(@"This indicates, that the signature does not fit into the predefined signature field with respect to the setting of Positioning. 

Solution: 
* adapt the signature to be inside the signature field 
* set the Positioning parameter accordingly when creating the Workstep
")]
        public const string PositionDoesNotFitConfiguration = "ERROR-12598";

        /// <summary>
        /// LocalCertificateNotToBeUsed, SigningCertificateNameValidationFailed,
        /// SigningCertificateEutlValidationFailed and the root-certificate variant use ERROR-12596,
        /// 12599, 12602 and 12603, interleaved with unrelated codes such as
        /// PositionDoesNotFitConfiguration (12598) and the annotation policy codes (12600, 12601).
        /// </summary>
        [Category("Signing")] public const string LocalCertificateNotToBeUsed = "ERROR-12596";

        [Category("Signing")] public const string SigningCertificateNameValidationFailed = "ERROR-12599";

        [Category("Signing")] public const string SigningCertificateEutlValidationFailed = "ERROR-12602";
        
        /// <summary>
        /// Narrows the EUTL failure to a root certificate that was not found;
        /// RootCertificateNotFound in the PAdES group is a separate value, ERROR-31283.
        /// </summary>
        [Category("Signing")] public const string SigningCertificateEutlValidationFailedRootCertificateNotFound = "ERROR-12603";

        [Category("Signing")] 
        public const string InvalidHashConfigured = "ERROR-94349";

        [Category("Signing")]
        public const string InvalidsealingProfileIdConfigured = "ERROR-36241";
        
        
        /// <summary>
        /// ExternalSignatureImageMissing (ERROR-12604) continues the run of certificate validation
        /// values just above.
        /// </summary>
        [Category("Signing")] public const string ExternalSignatureImageMissing = "ERROR-12604";

        /// <summary>
        /// The only field in category 'Signing AdHoc'; its value ERROR-12469 lies among the signing
        /// policy codes ERROR-12465 to ERROR-12468.
        /// </summary>
        [Category("Signing AdHoc")] public const string AddSigFieldNotAllowedByPolicy = "ERROR-12469";
        
        /// <summary>
        /// First of the biometric codes, which share the category 'Signing With Biometric
        /// Signature' and use ERROR-12864 to ERROR-12872, ERROR-13405 to ERROR-13409 and
        /// ERROR-13234. A captured signature matching none of the BioUser's profiles is reported
        /// here, while missing, inactive or suspended users have their own codes.
        /// </summary>
        [Category("Signing With Biometric Signature")]
        [Description(@"This indicates, that the captured signature did not match any of the profiles of the specified BioUser.

Solution: 
* capture a new signature
* eventually check if the correct biouserId was specified.
")]
        public const string BioSigVerificationFailed = "ERROR-12864";

        /// <summary>
        /// Concerns trust, not content: the server's signed response carries a certificate whose
        /// thumbprint differs from the configured one, so the WorkstepController setting and the
        /// Biometric Server setting must agree.
        /// </summary>
        [Category("Signing With Biometric Signature")]
        [Description(@"This indicates, that the signed response of the Biometric Server was signed with an untrusted certificate.  

Solution: 
* ensure, that the signed response thumbprint in both the configurations (WorkstepController/TrustedCertThumbprintForSignedResonse and Biometric Server) match
")]
        public const string BioUntrustedResponse = "ERROR-12865";

        [Category("Signing With Biometric Signature")]
        [Description(@"This indicates, that the specified BioUser does not exist on the Biometric Server.

Solution: 
* check if the correct biouserId was specified.
* check if the BioUser contains a valid signature profile on the Biometric Server.
")]
        public const string BioUserDoesNotExist = "ERROR-12866";

        /// <summary>
        /// Applies when a field is marked for biometric verification but its Uid is empty; the
        /// Description allows either supplying a BioUserId or turning the verification off for that
        /// field.
        /// </summary>
        [Category("Signing With Biometric Signature")]
        [Description(@"The Uid of the signature marked for biometric verification field does not contain any information. 

Solution: 
* please provide a valid BioUserId 
* disable the biometric verification for this signature field.
")]
        public const string MissingUidForFieldWithBioAuthentication = "ERROR-12867";

        [Category("Signing With Biometric Signature")]
        [Description(@"This indicates, that the specified BioUser is not marked as active on the Biometric Server.

Solution: 
* check if the correct biouserId was specified.
* ensure if the BioUser is marked as active.
")]
        public const string BioUserIsInactive = "ERROR-12868";

        /// <summary>
        /// BioUnexpectedError, BioUnexpectedError2 and BioUnexpectedError3 have no Descriptions and
        /// differ only by value (ERROR-12869, ERROR-13405, ERROR-13406), so catching any unexpected
        /// biometric failure means comparing against all three.
        /// </summary>
        [Category("Signing With Biometric Signature")]
        public const string BioUnexpectedError = "ERROR-12869";

        [Category("Signing With Biometric Signature")]
        [Description(@"This indicates, that the specified BioUser does not contain a validated profile.

Solution: 
* check if the correct biouserId was specified.
* check if the BioUser contains a valid signature profile on the Biometric Server.
")]
        public const string BioNoActiveEnrolledProfileForUser = "ERROR-12870";

        /// <summary>
        /// BiometricDataMissing and InvalidSigTypeForFieldWithBioAuthentication split one check:
        /// the first for a signature lacking a valid EncryptedSignatureDataContainer, the second
        /// for a field whose configured signature type is not a biometric one.
        /// </summary>
        [Category("Signing With Biometric Signature")]
        [Description(@"This indicates, that the signature provided for signing a field does not contain the expected biometric signature data.

Solution: 
* ensure, that the signature parameter EncryptedSignatureDataContainer contains a valid signature data container string.
")]
        public const string BiometricDataMissing = "ERROR-12871";

        /// <summary>
        /// Per the Description exactly four signature types count as biometric; any other type on a
        /// field with biometric verification produces this code.
        /// </summary>
        [Category("Signing With Biometric Signature")]
        [Description(@"This indicates, that a signature field was defined to use biometric verification but the signature type was specified not to contain a biometric signature. 

Solution: 
* ensure, that the signature type is set to BiometricSignature, BiometricSignature_and_LocalCertificate,  TransactionCodeAndBiometricSignature or TransactionCodeBiometricSignatureAndLocalCertificate.
")]
        public const string InvalidSigTypeForFieldWithBioAuthentication = "ERROR-12872";

        [Category("Signing With Biometric Signature")]
        public const string BioUnexpectedError2 = "ERROR-13405";

        [Category("Signing With Biometric Signature")]
        public const string BioUnexpectedError3 = "ERROR-13406";

        /// <summary>
        /// BioUserSuspended and BioUserSuspended2 carry identical Descriptions and differ only by
        /// value, ERROR-13407 and ERROR-13408, so a caller treating suspension uniformly has to
        /// accept both.
        /// </summary>
        [Category("Signing With Biometric Signature")]
        [Description(@"This indicates, that the BioUser has been suspended on the Biometric Server.

Solution: 
* ensure, that the BioUser is resumed again on the Biometric Server.
")]
        public const string BioUserSuspended = "ERROR-13407";

        [Category("Signing With Biometric Signature")]
        [Description(@"This indicates, that the BioUser has been suspended on the Biometric Server.

Solution: 
* ensure, that the BioUser is resumed again on the Biometric Server.
")]
        public const string BioUserSuspended2 = "ERROR-13408";

        /// <summary>
        /// Decryption happens on the Biometric Server, so this code points to that server's access
        /// to the private key of the biometric encryption certificate.
        /// </summary>
        [Category("Signing With Biometric Signature")]
        [Description(@"This indicates, that the signature could not be decrypted by the Biometric Server.

Solution: 
* ensure, that the Biometric Server has access to the private key of the biometric encryption certificate.
")]
        public const string BioDataDecryptFailed = "ERROR-13409";

        /// <summary>
        /// Its value ERROR-13234 lies outside the other biometric ranges; it covers missing
        /// permissions of the configured network credentials rather than a problem with the
        /// BioUser.
        /// </summary>
        [Category("Signing With Biometric Signature")]
        [Description(@"This indicates, the configured network credentials are missing a require permission on the Biometric Server.

Solution: 
* ensure, that the configured credential have all the required permissions for the Biometric Server are .
")]
        public const string BioServerAccessDenied = "ERROR-13234";

        /// <summary>
        /// The 'Signing PAdes' codes cover certificate checks (revocation check failed, revoked,
        /// root not found, expired, not yet valid, filter mismatch) and failures adding revocation
        /// information or a document timestamp; none has a Description.
        /// </summary>
        [Category("Signing PAdes")] public const string CertificateRevocationCheckFailed = "ERROR-69136";
        
        [Category("Signing PAdes")] public const string CertificateIsRevoked = "ERROR-90568";

        [Category("Signing PAdes")] public const string RootCertificateNotFound = "ERROR-31283";

        /// <summary>
        /// CertificateIsExpired and CertificateIsNotValidYet report the two ways a certificate can
        /// lie outside its validity period, after its end or before its start, as separate values.
        /// </summary>
        [Category("Signing PAdes")] public const string CertificateIsExpired = "ERROR-13344";

        [Category("Signing PAdes")] public const string CertificateIsNotValidYet = "ERROR-51456";

        [Category("Signing PAdes")] public const string AddingRevocationInformationFailed = "ERROR-36977";

        [Category("Signing PAdes")] public const string AddingDocumentTimestampFailed = "ERROR-81360";

        /// <summary>
        /// CertificateFilterMismatch (ERROR-69137) is consecutive with
        /// CertificateRevocationCheckFailed (ERROR-69136) although it is declared last.
        /// </summary>
        [Category("Signing PAdes")] public const string CertificateFilterMismatch = "ERROR-69137";
        
        /// <summary>
        /// The Description names two preconditions for form filling: the task at hand must be
        /// enabled, and all required tasks before it must be completed; failing either yields this
        /// code.
        /// </summary>
        [Category("Form Filling")]
        [Description(@"At the current state, form filling is not allowed.

Solution: 
* ensure, the form filling task at hand is enabled and all required tasks prior to this task are completed.
")]
        public const string FormFillingNotAllowedByPolicy = "ERROR-13410";

        /// <summary>
        /// Reported for references to form fields that do not exist; FormFieldNotDefinedInGroup
        /// below is a separate value for fields outside a group.
        /// </summary>
        [Category("Form Filling")]
        [Description(@"The data for form filling contains a reference to a non-existing form field.

Solution: 
* ensure, the form filling data contains only references to existing form fields.
")]
        public const string FormFieldDoesNotExist = "ERROR-13411";

        [Category("Form Filling")] public const string RequiredReadonlyFormFieldNotAllowed = "ERROR-13414";

        /// <summary>
        /// FormsGroupNotConfigedInWorkstep, FormFieldNotDefinedInGroup and
        /// RadioButtonNotDefinedInGroup use ERROR-13415, 13417 and 13418; ERROR-13416 is not used
        /// in this class.
        /// </summary>
        [Category("Form Filling")] public const string FormsGroupNotConfigedInWorkstep = "ERROR-13415";

        [Category("Form Filling")] public const string FormFieldNotDefinedInGroup = "ERROR-13417";

        [Category("Form Filling")] public const string RadioButtonNotDefinedInGroup = "ERROR-13418";
        
        [Category("Form Filling")] public const string RadioButtonPropertiesNotEqual = "ERROR-13540";

        /// <summary>
        /// Uses ERROR-20003, which sits inside the Licensing run ERROR-20000 to ERROR-20008, so the
        /// number alone does not reveal the category.
        /// </summary>
        [Category("Form Filling")] public const string RequiredTaskDoesNotContainRequiredFields = "ERROR-20003";

        [Category("Form Filling")] public const string PdfFormsGroupNotInSameDocument = "ERROR-17100";

        /// <summary>
        /// ReferencedTaskIsMissing and ReferencedTaskHasInvalidType separate a reference to no task
        /// from a reference to a task of the wrong type.
        /// </summary>
        [Category("Form Filling")] public const string ReferencedTaskIsMissing = "ERROR-84655";

        [Category("Form Filling")] public const string ReferencedTaskHasInvalidType = "ERROR-34971";
        
        /// <summary>
        /// Applies to listbox values: the supplied item must be one of the listbox's entries.
        /// </summary>
        [Category("Form Filling")]
        [Description("The referenced listbox does not contain the specified item.")]
        public const string ItemNotContained = "ERROR-13539";

        /// <summary>
        /// Rule from the Description: form fields defined more than once must agree in both type
        /// and value, and a mismatch in either yields this code.
        /// </summary>
        [Category("Form Filling")] 
        [Description("Duplicate form fields can only be defined with the same type and value.")]
        public const string DuplicateFormFieldsMismatch = "ERROR-79524";
        
        /// <summary>
        /// Follows the 1341x form filling codes; it covers input that fails a field's validation
        /// rather than a missing or misconfigured field.
        /// </summary>
        [Category("Form Filling")]
        [Description("Input validation has failed for a specific form field.")]
        public const string PdfFormsInputValidationFailed = "ERROR-13419";

        /// <summary>
        /// The only 'Form Adding' code: on a signed document only signature fields may be added,
        /// and any other field type is refused with this value.
        /// </summary>
        [Category("Form Adding")]
        [Description("Cannot add form fields other than signature fields to signed document.")]
        public const string AddFieldsToSignedDocumentNotPermitted = "ERROR-55774";
        
        /// <summary>
        /// The 'Attachment With Document Analysis' codes run consecutively from ERROR-13543 to
        /// ERROR-13548 and have no Descriptions.
        /// </summary>
        [Category("Attachment With Document Analysis")] 
        public const string FileTypeNotSupported = "ERROR-13543";
        
        [Category("Attachment With Document Analysis")] 
        public const string InvalidDocCompareResult = "ERROR-13544";
        
        [Category("Attachment With Document Analysis")] 
        public const string DocTypeNotAccepted = "ERROR-13545";
        
        [Category("Attachment With Document Analysis")] 
        public const string DocUnknown = "ERROR-13546";
        
        [Category("Attachment With Document Analysis")] 
        public const string AddAttachmentsNotInGivenConfiguration = "ERROR-13547";
        
        [Category("Attachment With Document Analysis")] 
        public const string FormGroupNotInGivenConfiguration = "ERROR-13548";
        
        /*Confirm Reading */

        [Category("Confirm Reading")] public const string ConfirmReadNotAllowedByPolicy = "ERROR-13550";

        /// <summary>
        /// Obsolete and replaced by ReferencedPageIsMissing, like PageMissingForSignature;
        /// references compile with a warning, and the old value ERROR-13551 stays distinct from
        /// ERROR-14000.
        /// </summary>
        [Category("Confirm Reading")]
        [Obsolete("Replaced by ReferencedPageIsMissing (ERROR-14000)")]
        public const string PageOfReadingTaskMissing = "ERROR-13551";

        /// <summary>
        /// Obsolete in favour of PositionOutsideOfPage; the old value ERROR-13552 does not equal
        /// ERROR-14010, so checks for the new code do not catch it.
        /// </summary>
        [Category("Confirm Reading")]
        [Obsolete("Replaced by PositionOutsideOfPage (ERROR-14010)")]
        public const string ReadingTaskPositionOutsideOfPage = "ERROR-13552";
        
        /// <summary>
        /// Covers a task of type ConfirmReading given without its ReadingTaskInformation details.
        /// </summary>
        [Category("Confirm Reading")]
        [Description(@"This indicates, a task with type ConfirmReading was specified, but no details (ReadingTaskInformation) have been provided.

Solution: 
* ensure, that the BioUser is resumed again on the Biometric Server.
")]
        public const string ConfirmTaskMissing = "ERROR-13553";
        
        /// <summary>
        /// Ends the consecutive Confirm Reading run ERROR-13550 to ERROR-13554.
        /// </summary>
        [Category("Confirm Reading")]
		public const string ConfirmReadMultipleAllDocumentTasksDefined = "ERROR-13554";

        /* Licensing */
        [Category("Licensing")] public const string LicCheckError = "ERROR-13645";

        /// <summary>
        /// Licensing values fall into several groups: ERROR-13607, 13608 and 13610 to 13612, then
        /// ERROR-13645 and 13646, then ERROR-20000 to 20008 without 20003, with
        /// InvalidTtlForLicense (ERROR-88942) on its own; none has a Description.
        /// </summary>
        [Category("Licensing")] public const string LicNotEnoughInfoProvided = "ERROR-13646";

        [Category("Licensing")] public const string LicUserDoesNotExist = "ERROR-13610";

        [Category("Licensing")] public const string LicUserDisabled = "ERROR-13611";

        [Category("Licensing")] public const string LicInvitationUserMailMissing = "ERROR-13612";

        [Category("Licensing")] public const string LicIncrementDocCountFailed = "ERROR-13608";

        /// <summary>
        /// SeatDisabled and the limit codes that follow separate which resource ran out, document
        /// count, users, a general limit or devices, each with its own value.
        /// </summary>
        [Category("Licensing")] public const string SeatDisabled = "ERROR-20000";

        [Category("Licensing")] public const string LicenseDocCountLimitReached = "ERROR-20001";

        [Category("Licensing")] public const string UnableToIssueLicense = "ERROR-20002";

        [Category("Licensing")] public const string LicenseUserLimitReached = "ERROR-20004";
        
        [Category("Licensing")] public const string LicenseLimitReached = "ERROR-20005";
        
        [Category("Licensing")] public const string LicenseDeviceLimitReached = "ERROR-20006";

        /// <summary>
        /// LicUserWasNotYetInvited and LicInvitationDeviceDeactivated concern invitations like
        /// LicInvitationUserMailMissing (ERROR-13612) but use the 200xx run.
        /// </summary>
        [Category("Licensing")] public const string LicUserWasNotYetInvited = "ERROR-20007";
        
        [Category("Licensing")] public const string LicInvitationDeviceDeactivated = "ERROR-20008";

        [Category("Licensing")] public const string LicenseServerNotLicensed = "ERROR-13607";
        
        [Category("Licensing")] public const string InvalidTtlForLicense = "ERROR-88942";

        /// <summary>
        /// Declared after the Licensing block but tagged ActionErrors; it covers failing to read
        /// back the document holding the originally uploaded workstep configuration.
        /// </summary>
        [Category("ActionErrors")]
        [Description(@"An error happened while retrieving the document which contains the orginally uploaded workstepConfiguration. Please check the logs for further details.")]
        public const string CouldNotRestoreOriginalWscConfig = "ERROR-13629";

        /// <summary>
        /// An ActionErrors code, not one of the PayloadErrors in the nested class, whose values run
        /// from ERROR-30001 to ERROR-30006.
        /// </summary>
        [Category("ActionErrors")]
        [Description(@"An error happened while reading/writing from/to internal payload file. Please check the logs for further details.")]
        public const string ErrorWithInternalPayloadFileAccess = "ERROR-13630";

        /// <summary>
        /// Tagged Trace; the Description makes a successful AuthenticateForWorkstep_V* call a
        /// precondition for the action to proceed.
        /// </summary>
        [Category("Authentication")]
        [Description(@"This indicates, that the workstep requires an authentication by the client before the action can be executed.

Solution: 
* check, that you call the AuthenticateForWorkstep_V* method before succeeding.
")]
        [LogLevel(WscLogLevel.Trace)] 
        public const string AuthenticationNeeded = "ERROR-14100";

        /// <summary>
        /// AuthenticationFailed (ERROR-14101) is the plain failure;
        /// AuthenticationWithProviderFailedTooManyRequests covers reaching MaxLoginTryCount, and
        /// AuthenticationFailedSessionIdMissing (ERROR-14121) a missing session id.
        /// </summary>
        [Category("Authentication")] 
        public const string AuthenticationFailed = "ERROR-14101";

        [Category("Authentication")] 
        [Description(@"This error will be thrown as soon as the MaxLoginTryCount has been reached.")]
        public const string AuthenticationWithProviderFailedTooManyRequests = "ERROR-62148";

        [Category("Authentication")] 
        public const string AuthenticationFailedSessionIdMissing = "ERROR-14121";

        /// <summary>
        /// InvalidProviderSpecified, ProviderConfigurationError and ProviderNotEnabled are three
        /// separate provider values; the last two, per their Descriptions, mean a bad provider
        /// section in _global.xml and a provider that is not enabled.
        /// </summary>
        [Category("Authentication")] 
        public const string InvalidProviderSpecified = "ERROR-14102";

        [Category("Authentication")] 
        [Description(@"This indicates, that the provider configuration in the WorkstepController/_global.xml is not valid.

Solution: 
* check the provider configurations.
")]
        public const string ProviderConfigurationError = "ERROR-14103";

        /// <summary>
        /// Carries two categories, Authentication and Payload, joined by a semicolon inside one
        /// CategoryAttribute string; CategoryAttribute keeps it as a single string, so a reader
        /// wanting both groups must split on ';' itself.
        /// </summary>
        [Category("Authentication;Payload")]
        [Description(@"This indicates, that the method call is missing the required parameter TransactionInformation.

Solution: 
* check, that you have set the parameter TransactionInformation.
")]
        public const string TransactionInformationRequired = "ERROR-14105";

        /// <summary>
        /// UserNotAllowed and AuthenticationProviderClientError (ERROR-14106, 14107) have no
        /// Description.
        /// </summary>
        [Category("Authentication")] 
        public const string UserNotAllowed = "ERROR-14106";

        [Category("Authentication")] 
        public const string AuthenticationProviderClientError = "ERROR-14107";

        [Category("Authentication")] 
        [Description(@"This indicates, that the provided specified by the authentication configuration is currently not enabled.

Solution: 
* check, that the required provider is enabled prior to calling the AuthenticateForWorkstep_V* method.
")]
        public const string ProviderNotEnabled = "ERROR-14108";

        /// <summary>
        /// The PrepareAuthentication codes cover missing data (14109), invalid data (14117), rate
        /// limiting (14118), a hash algorithm not supported (14110) or not defined (14112), a
        /// certificate not defined (14113), and prepared data not available (14111) or expired
        /// (14115).
        /// </summary>
        [Category("Authentication")]
        public const string PrepareAuthenticationMissingNecessaryData = "ERROR-14109";
        
        [Category("Authentication")] 
        public const string PrepareAuthenticationInvalidData = "ERROR-14117";

        /// <summary>
        /// Tagged Trace like the two signing transaction-code variants below; all three report rate
        /// limiting of token sending, and the wait period exists only in Description text, not in
        /// any value here.
        /// </summary>
        [Category("Authentication")] 
        [Description(@"This indicates, that preparing the authentication (sending a SMS / push notification token) is not allowed due to too much requests.

Solution: 
* Wait for some time (currenty set to 2 minutes) until sending a token will be possible again.
")]
        [LogLevel(WscLogLevel.Trace)] 
        public const string PrepareAuthenticationNotAllowed = "ERROR-14118";

        /// <summary>
        /// LogLevel comes before Category here, which changes nothing: attributes on a field are
        /// unordered metadata.
        /// </summary>
        [LogLevel(WscLogLevel.Trace)]
        [Category("Signing TransactionCode")]
        [Description(@"This indicates, that signing transaction code (sending a SMS token) is not allowed due to too much requests.

Solution: 
* Wait for some time (currenty set to 2 minutes) until sending a token will be possible again.
")]
        public const string SigningSmsTransactionCodeNotAllowed = "ERROR-14119";

        /// <summary>
        /// ERROR-14119 is for SMS tokens and ERROR-14120 for push notification tokens, both in
        /// 'Signing TransactionCode', while ERROR-14118 is the Authentication counterpart for
        /// preparing authentication.
        /// </summary>
        [Category("Signing TransactionCode")]
        [Description(@"This indicates, that signing transaction code (sending a push notification token) is not allowed due to too much requests.

Solution: 
* Wait for some time (currenty set to 2 minutes) until sending a token will be possible again.
")]
        [LogLevel(WscLogLevel.Trace)] 
        public const string SigningPushNotificationTransactionCodeNotAllowed = "ERROR-14120";

        [Category("Authentication")] 
        public const string PrepareAuthenticationHashAlgorithmNotSupported = "ERROR-14110";

        [Category("Authentication")] 
        public const string PreparedDataNotAvailable = "ERROR-14111";

        [Category("Authentication")] 
        public const string PrepareAuthenticationHashAlgorithmNotDefined = "ERROR-14112";

        [Category("Authentication")] 
        public const string PrepareAuthenticationCertificateNotDefined = "ERROR-14113";

        [Category("Authentication")] 
        public const string SignatureDoesNotMatchCertificate = "ERROR-14114";

        /// <summary>
        /// Differs from PrepareAuthenticationMissingNecessaryData (ERROR-14109) only by the Request
        /// prefix in its name; the two values are distinct.
        /// </summary>
        [Category("Authentication")]
        public const string RequestPrepareAuthenticationInformationMissingNecessaryData = "ERROR-14116";

        /// <summary>
        /// The only field without any attribute: no Category, Description or LogLevel, so
        /// reflection-based grouping or documentation finds no category for it.
        /// </summary>
        public const string SignAnyWhereGenericError = "ERROR-99999";
        
        /// <summary>
        /// Shared by authentication and transaction-code signing: once prepared data or a sent code
        /// has expired, the Description requires a fresh PrepareAuthentication_v1 or
        /// SendTransactionCode_v2+ call before trying again.
        /// </summary>
        [Category("Authentication;Signing TransactionCode")]
        [Description(@"The prepared data for authentication or the sent TransactionCode have reached the expiration date. 

Solution: 
* call PrepareAuthentication_v1 / SendTransactionCode_v2+ again
")]
        public const string PreparedDataExpired = "ERROR-14115";

        /// <summary>
        /// WrongPin (ERROR-99998) and PinInvalidated (ERROR-99997) are successive states: a wrong
        /// token may be entered again, while after too many failed attempts the token is
        /// invalidated and a new one must be requested.
        /// </summary>
        [LogLevel(WscLogLevel.Trace)]
        [Category("Authentication;Signing TransactionCode")]
        [Description(@"The provided token did not match the expected token. 

Solution: 
* Check, that the TransactionId match
* verify the entered token
")]
        public const string WrongPin = "ERROR-99998";

        [Category("Authentication;Signing TransactionCode")]
        [LogLevel(WscLogLevel.Trace)]
        [Description(@"The provided token has been invalidated due to too much failed attempts. 
Solution: 
* Request a new token
")]
        public const string PinInvalidated = "ERROR-99997";

        /* Transaction Codes */
        [Category("Authentication;Signing TransactionCode")] public const string TransactionCodeError = "ERROR-38436";

        /// <summary>
        /// The message template must contain both the {tId} and {Token} placeholders; lacking
        /// either one gives this code.
        /// </summary>
        [Category("Authentication;Signing TransactionCode")]
        [Description(@"The referenced TransactionCodeConfiguration does not contain a MessagePart with both the tokens {tId} and {Token}

Solution: 
* For TransactionCodeSenderPlugin: ensure, that Message contains the tokens
")]
        public const string TransactionCodeConfigurationIncomplete = "ERROR-28731";

        /// <summary>
        /// The continuation lines of this verbatim Description keep their source indentation, so
        /// the stored text contains leading spaces before 'Solution:' and before the closing quote.
        /// </summary>
        [Category("Authentication;Signing TransactionCode")]
        [Description(@"used when no TransactionCodeConfiguration can be found for the specified transaction (e.g. TrConfId contains an invalid reference )
        Solution: 
* Please ensure, that all referenced TransactionCodeConfiguration-Nodes are present.
        ")]
        public const string TransactionCodeConfigurationMissing = "ERROR-28732";

        /// <summary>
        /// Belongs to the run ERROR-28731 to ERROR-28738 shared by the transaction-code
        /// configuration and push plugin codes.
        /// </summary>
        [Category("Authentication;Signing TransactionCode")]
        [Description(@"used when some mandatory information is not present for transaction code based authentication/signing
        
Solution: 
* Provide the required parameters 
")]
        public const string TransactionCodeMissingInformation = "ERROR-28733";

        /// <summary>
        /// ModuleNotSupportedByMethod and SignatureTypeNotConfigured carry the same Description
        /// text, so only the values ERROR-28734 and ERROR-28735 separate them.
        /// </summary>
        [Category("Authentication;Signing TransactionCode")]
        [Description("This error indicates that the method you are using is not meaned to be used by the configured TransactionCodeModule")]
        public const string ModuleNotSupportedByMethod = "ERROR-28734";

        [Category("Authentication;Signing TransactionCode")]
        [Description("This error indicates that the method you are using is not meaned to be used by the configured TransactionCodeModule")]
        public const string SignatureTypeNotConfigured = "ERROR-28735";

        /// <summary>
        /// Concerns a configured message that would exceed the character limit; the limit itself is
        /// not defined in this class.
        /// </summary>
        [Category("Authentication;Signing TransactionCode")]
        [Description(@"used when some a message is configured to be sent, but the message would exceed the character limit

Solution: 
* Reduce the length of the defined message
")]
        public const string TransactionCodeConfigurationExceedingMessageCharacterLimit = "ERROR-28736";

        /// <summary>
        /// MissingTransactionCodePushPluginData concerns receiver data missing from the workstep
        /// configuration, while MissingOrIncorrectPushPluginResponse concerns what the push plugin
        /// returns: input versus output of the same plugin.
        /// </summary>
        [Category("Authentication;Signing TransactionCode")]
        [Description("This error indicates that the workstep configuration is missing required receiver information data for the transaction code push plugin")]
        public const string MissingTransactionCodePushPluginData = "ERROR-28737";

        [Category("Authentication;Signing TransactionCode")]
        [Description("This error indicates that the transaction code push plugin is returning incorrect or missing data")]
        public const string MissingOrIncorrectPushPluginResponse = "ERROR-28738";

        /// <summary>
        /// Per the Description, this error leaves the envelope's documents restored to their
        /// earlier state, so the workstep is not left half-finalized.
        /// </summary>
        [Category("ActionErrors")]
        [Description(@"One or more FinalizeActions could not be executed. The documents of the envelope have been restored to their previous state. 
Check the logs in order to find out more details.  ")]
        public const string FinalizeActionError = "ERROR-15001";

        /// <summary>
        /// Re-enabling the checks is refused once a document was changed while they were off,
        /// because that document's state is then unknown and cannot be checked.
        /// </summary>
        [Category("PolicyErrors")]
        [Description("EnablePolicyAndValidityChecks_v1: Cannot re-enable the policy and validity checks. There have already been changes to the document in policy and validity check disabled mode, therefore the document is in an unknown state and the checks cannot be done.")]
        public const string EnablePolicyAndValidityChecksError = "ERROR-25856";

        /// <summary>
        /// About the format of the workstep id; WorkstepDoesNotExist covers well-formed ids that
        /// find nothing.
        /// </summary>
        [Category("GeneralErrors")]
        [Description("The given workstep id is not in a valid format.")]
        public const string MalformedWorkstepId = "ERROR-25931";

        /// <summary>
        /// Applies to signature fields that allow several SigTypes: the caller must choose one via
        /// sigTypeId, and omitting it gives this code.
        /// </summary>
        [Category("Signing")]
        [Description("The given signature field with id is configured to allow multiple SigTypes but sigTypeId is missing")]
        public const string SigTypeIdMissing = "ERROR-25932";

        /// <summary>
        /// InvalidCertificationLevel is the general case; CertificationLevelNoChangesAllowed and
        /// CertificationLevelForbidsUpdatingSignaturePosition are the specific refusals for signing
        /// fields on such a page and for moving an existing signature field.
        /// </summary>
        [Category("Signing")]
        [Description("The certification level of the document forbids certain actions.")]
        public const string InvalidCertificationLevel = "ERROR-59328";

        [Category("Signing")]
        [Description("The certification level of the document allows no changes, so no signature fields can be signed on this page.")]
        public const string CertificationLevelNoChangesAllowed = "ERROR-57830";

        [Category("Signing")]
        [Description("The certification level of the document forbids a relocation of the existing signature field.")]
        public const string CertificationLevelForbidsUpdatingSignaturePosition = "ERROR-88439";

        /// <summary>
        /// The three Navigation codes separate a document name unknown to the workstep, a
        /// destination id missing from a known document, and a link target that does not exist at
        /// all.
        /// </summary>
        [Category("Navigation")]
        [Description("The referenced document name does not exist in the workstep")]
        public const string DocumentNameNotDefinedInWorkstep = "ERROR-32205";

        [Category("Navigation")]
        [Description("The document referenced by the link does not define a destination with the given id.")]
        public const string LinkDestinationNotDefinedInDocument = "ERROR-11459";

        [Category("Navigation")]
        [Description("The target referenced by a link does not exist.")]
        public const string LinkDestinationNotDefined = "ERROR-63685";

        /// <summary>
        /// The AppendTasksToWorkstep codes each report, for one definition kind, a definition that
        /// already exists when tasks are appended, plus a DocRefNumber that differs between a task
        /// and its task configuration.
        /// </summary>
        [Category("AppendTasksToWorkstep")]
        public const string SigFieldDefinitionAlreadyExists = "ERROR-60854";

        [Category("AppendTasksToWorkstep")]
        public const string ReferencedFontSettingsDefinitionAlreadyExists = "ERROR-67106";

        [Category("AppendTasksToWorkstep")]
        public const string PredefinedTypewriterAnnotationConfigurationDefinitionAlreadyExists = "ERROR-28280";

        [Category("AppendTasksToWorkstep")]
        public const string ReadingTaskDefinitionAlreadyExists = "ERROR-99368";

        [Category("AppendTasksToWorkstep")]
        public const string PictureAnnotationTaskDefinitionAlreadyExists = "ERROR-20687";

        [Category("AppendTasksToWorkstep")]
        public const string FormsGroupDefinitionAlreadyExists = "ERROR-90720";

        [Category("AppendTasksToWorkstep")]
        public const string DifferentDocRefNumberDefinedInTaskAndTaskConfiguration = "ERROR-53163";
        
        /// <summary>
        /// DocumentCannotBeDisabled and DocumentCannotBeEnabled are the only 'Optional Documents'
        /// codes, one for each direction of the switch.
        /// </summary>
        [Category("Optional Documents")]
        public const string DocumentCannotBeDisabled = "ERROR-91536";
        
        [Category("Optional Documents")]
        public const string DocumentCannotBeEnabled = "ERROR-95109";

        /// <summary>
        /// Unlike the verbatim descriptions above, this text is built from two regular strings
        /// joined with +, so \r\n becomes a real CR LF line break; the joining happens at compile
        /// time, as attribute arguments must be constants.
        /// </summary>
        [Category("SystemErrors")]
        [Description("This error indicates, that there was an unhandled exception while invoking a method in a Plugin. (e.g. QuatevioRemoteSigningPlugin) \r\n" +
                     "To find out more details, please check if the version and interface of the plugin fits to the current version of the WorkstepController.")]
        public const string PluginInvokeError = "ERROR-70001";

        /// <summary>
        /// A static field rather than const: its value is read at run time, and it cannot serve as
        /// a switch case label or an attribute argument, which require constants.
        /// </summary>
        [Category("GeneralErrors")]
        [Description(@"This indicates, that a referenced service (e.g. SIGNificant Biometric Server) has an invalid version. 
More details are printed in the logfile.

Solution: 
* ensure, that the referenced service meets the required criteria
")]
        public static string ServerVersionIsWrong = @"ERROR-12864";

        /// <summary>
        /// Groups the codes of one external signing integration, reached as
        /// WscErrorCodes.ATrustIntegration.Name. Names such as NotEnabled and
        /// GeneralIntegrationError recur in other nested classes with different values, so the
        /// class qualifier selects the code.
        /// </summary>
        public static class ATrustIntegration {
            /// <summary>
            /// NotEnabled is the only const in this class; the other fields are static strings, so
            /// only NotEnabled can appear in a switch case label.
            /// </summary>
            [Category("ATrust")]
            [Description("This error indicates, that the ATrustIntegration is not configured correctly or it is disabled.")]
            public const string NotEnabled = "ERROR-79907";

            /// <summary>
            /// This and the fields below are static, so callers read them at run time instead of
            /// compiling the value in; unlike the const codes, changing one takes effect without
            /// rebuilding callers.
            /// </summary>
            [Category("ATrust")]
            [Description("This error indicates, that an unknown error occurred in ATrustIntegration.")]
            public static string GeneralIntegrationError = "ERROR-12862";


            [Category("ATrust")]
            [Description("The given template is not valid")]
            public static string ErrorInvalidStylesheet = "ERROR-12812";

            [Category("ATrust")]
            [Description("The given method cannot be used by the system")]
            public static string ErrorAccessDenied = "ERROR-12834";

            [Category("ATrust")]
            [Description("The given template could not be found")]
            public static string ErrorTemplateNotFound = "ERROR-12912";

            [Category("ATrust")]
            [Description("The given xml template could not be verified")]
            public static string ErrorInvalidXml = "ERROR-12934";

            [Category("ATrust")]
            [Description("The given document could not be processed")]
            public static string ErrorPreparePdf = "ERROR-12884";

            [Category("ATrust")]
            [Description("An error occurred on the A-Trust Handysigantur systems")]
            public static string ErrorInvalidResponseFromHandySig = "ERROR-12970";

            [Category("ATrust")]
            [Description("The signature call is in an invalid status for this call")]
            public static string ErrorInvalidStatus = "ERROR-12984";

            [Category("ATrust")]
            [Description("There was a timeout during the signature call")]
            public static string ErrorTimeout = "ERROR-12942";

            [Category("ATrust")]
            [Description("The given ticket is not available or already closed")]
            public static string ErrorInvalidTicket = "ERROR-12956";

            [Category("ATrust")]
            [Description("One of the given parameters has an invalid value")]
            public static string ErrorInvalidParameter = "ERROR-19698";

            [Category("ATrust")]
            [Description("The signatureServer could not connect to the A-Trust Handysignatur systems")]
            public static string ErrorConnectHandySignature = "ERROR-19712";

            [Category("ATrust")]
            [Description("The file uploaded is too big")]
            public static string ErrorFileToBig = "ERROR-19670";

            [Category("ATrust")]
            [Description("A connection to the database failed")]
            public static string ErrorDatabase = "ERROR-19684";

            [Category("ATrust")]
            [Description("An unknown error has occurred")]
            public static string ErrorFailure = "ERROR-19770";

            /// <summary>
            /// Forbids combining this integration's signatures with those of the
            /// SwissComIntegration in one batch; a batch must use one kind.
            /// </summary>
            [Category("ATrust")]
            [Description("Cannot mix A-Trust and Swisscom signatures in single batch")]
            public static string ErrorSigantureTypeMix = "ERROR-19720";

            /// <summary>
            /// ErrorTemplateIdMissing covers a signature with no templateId at all, while
            /// ErrorTemplateNotFound covers an id that finds no template.
            /// </summary>
            [Category("ATrust")]
            [Description("No templateId defined for signature")]
            public static string ErrorTemplateIdMissing = "ERROR-19742";
        }

        /// <summary>
        /// Holds the customization error codes and GetMappedErrorCode, which maps a service error
        /// code to one of two of these constants.
        /// </summary>
        public static class Customization {
            /// <summary>
            /// The Description states the caller cannot resolve this, because the CustomizationId
            /// in the configuration disagrees with the one carried in the workstep id.
            /// </summary>
            [Category("ConfigurationErrors")]
            [Description(@"This error happens, if the CustomizationId in the workstep configuration does not match the CustomizationId in the workstep Id.#

Solution: 
* can not be solved, workstep configuration has been compromised
")]
            public const string CustomizationIdMismatch = "ERROR-43789";

            /// <summary>
            /// CustomizationNotConfigured and CustomizationIdInvalidConfig share a remedy but
            /// differ in cause: no customization set up at all versus a configuration that cannot
            /// be parsed.
            /// </summary>
            [Category("ConfigurationErrors")]
            [Description(@"This error happens, if the CustomizationServc is not configured in the WSC.#

Solution: 
* use a configured CustomizationId, or let the administrator of the WSC configure the customization
")]
            public const string CustomizationNotConfigured = "ERROR-43790";

            [Category("ConfigurationErrors")]
            [Description(@"This error happens, if the config of the CustomizationId can not be parsed in the WSC.#

Solution: 
* use a configured CustomizationId, or let the administrator of the WSC configure the customization
")]
            public const string CustomizationIdInvalidConfig = "ERROR-43791";
            
            /// <summary>
            /// Its Description is a verbatim string holding only a line break, so the attribute is
            /// present but carries no text; the same holds for CustomizationGenericError.
            /// </summary>
            [Category("ConfigurationErrors")]
            [Description(@"
")]
            public const string CustomizationProductVersionMissing = "ERROR-43793";
            
            /// <summary>
            /// Returned by GetMappedErrorCode for every input other than "301".
            /// </summary>
            [Category("ConfigurationErrors")]
            [Description(@"
")]
            public const string CustomizationGenericError = "ERROR-43794";
            
            /// <summary>
            /// Maps a service error code string to one of two Customization codes. Only the exact
            /// string "301" maps to CustomizationProductVersionMissing; everything else, including
            /// null, an empty string or "301 " with a trailing space, yields
            /// CustomizationGenericError. For example, "301" returns ERROR-43793 and "500" returns
            /// ERROR-43794.
            /// </summary>
            public static string GetMappedErrorCode(string exceptionServiceErrorCode) {
                // String == compares ordinally and accepts null without throwing, so a null
                // argument simply fails this test and falls through to the generic code.
                if( exceptionServiceErrorCode == "301" ) {
                    return CustomizationProductVersionMissing;
                }
                // Fallback for every unmapped code; a new mapping needs its own comparison placed
                // before this line.
                return CustomizationGenericError;
            }

        }

        /// <summary>
        /// Groups the codes of another external identity service; unlike ATrustIntegration, every
        /// field here is const.
        /// </summary>
        public static class BankIdIntegration {
            [Category("BankId")]
            public const string GeneralIntegrationError = "ERROR-12532";

            [Category("BankId")]
            [Description("This error indicates, that the BankIdIntegration is not configured correctly or it is disabled.")]
            public const string NotEnabled = "ERROR-75923";

            [Category("BankId")]
            [Description("This error indicates, that the authentication failed.")]
            public const string BankIdAuthenticationFailed = "ERROR-71562";

            [Category("BankId")]
            [Description("This error indicates, that the signature failed.")]
            public const string BankIdSignatureFailed = "ERROR-71158";

            /// <summary>
            /// BankIdAuthenticationPending and BankIdSignaturePending describe an unfinished, not a
            /// failed, operation: the caller is told to retry later, unlike the Failed codes above.
            /// </summary>
            [Category("BankId")]
            [Description("This error indicates, that the authentication is still pending. Retry after authentication was done with bankId.")]
            public const string BankIdAuthenticationPending = "ERROR-20959";

            [Category("BankId")]
            [Description("This error indicates, that the signature is still pending. Retry after authentication was done with bankId.")]
            public const string BankIdSignaturePending = "ERROR-92952";

            /// <summary>
            /// This PrepareAuthenticationFailed (ERROR-76905) differs from the top-level
            /// Authentication codes for prepared authentication, so the nested qualifier matters.
            /// </summary>
            [Category("BankId")]
            [Description("This error indicates, that there was an error on prepare authentication.")]
            public const string PrepareAuthenticationFailed = "ERROR-76905";

            [Category("BankId")]
            [Description("This error indicates, that there was an error on prepare signature.")]
            public const string PreparSignatureFailed = "ERROR-44592";

            /// <summary>
            /// The configured certificate must be accessible including its private key; a readable
            /// certificate without an accessible private key still produces this code.
            /// </summary>
            [Category("BankId")]
            [Description("This error indicates, that the authentication certificate could not be read. The configuration needs to point at an accessible certificate including the private key.")]
            public const string AuthenticationCertificateNotValid = "ERROR-17815";

            [Category("BankId")]
            [Description("This error indicates, that the personalNumber is missing from the authentication configuration.")]
            public const string BankIdPersonalNumberNotConfigured = "ERROR-52424";

            [Category("BankId")]
            [Description("This error indicates, that the signature returned by the bankId service is invalid.")]
            public const string BankIdInvalidSignature = "ERROR-97987";

            /// <summary>
            /// Batch signing is not allowed for these signatures; any attempt is reported with this
            /// code.
            /// </summary>
            [Category("BankId")]
            [Description("This error indicates, that batch signing is not allowed for BankId signatures.")]
            public const string BankIdInvalidBatch = "ERROR-77630";
        }

        /// <summary>
        /// Collects configuration checks between authentication methods, the dataProviders of
        /// ReceiverInformations, and the overwrites these methods define.
        /// </summary>
        public static class DataProviderErrors {
            [Category("DataProvider")]
            [Description("This error will be thrown if the referenced dataProvider is not configured.")]
            public const string DataProviderMissing = "ERROR-83924";


            /// <summary>
            /// AuthenticationMethods may only use methods that appear among the
            /// ReceiverInformations dataProviders; any extra method yields this code.
            /// </summary>
            [Category("DataProvider")]
            [Description("This error will be thrown if AuthenticationMethods contains methods not defined in ReceiverInformations dataProviders.")]
            public const string AdditionalAuthenticationMethodsConfigured = "ERROR-24609";

            [Category("DataProvider")]
            [Description("This error will be thrown if the AuthenticationMethod configured as dataProvider does not define any overwrites.")]
            public const string AuthenticationMethodDoesNotDefineOverwrites = "ERROR-44986";

            /// <summary>
            /// When several dataProviders are configured, their AuthenticationMethods must define
            /// the same Overwrites; any difference yields this code.
            /// </summary>
            [Category("DataProvider")]
            [Description(@"This error will be thrown if multiple dataProviders are configured and the corresponding AuthenticationMethods define different Overwrites.")]
            public const string DifferentOverwritesDefinedForAuthenticationProviders = "ERROR-77568";

            [Category("DataProvider")]
            [Description("This error will be thrown if an unknown overwrite is configured.")]
            public const string InvalidOverwriteDefined = "ERROR-87513";

            [Category("DataProvider")]
            [Description("This error will be thrown if a field necessary for overwrites cannot be parsed.")]
            public const string FailedToProvideOverwriteFieldNotExistent = "ERROR-55134";

            /// <summary>
            /// HolderInformationOverwrites require a disposable signature in the workstep, and
            /// GenericSigningPluginDataOverwrite requires a GSP signature; the two codes apply the
            /// same rule to the two overwrite kinds.
            /// </summary>
            [Category("DataProvider")]
            [Description("This error will be thrown if an authentication method defines HolderInformationOverwrites but no disposable signature is defined.")]
            public const string HolderInformationOverwritesDefinedButNoDisposableSignatureConfigured = "ERROR-67042";

            [Category("DataProvider")]
            [Description("This error will be thrown if an authentication method defines GenericSigningPluginDataOverwrite but no GSP signature is defined.")]
            public const string GenericSigningPluginDataOverwritesDefinedButNoGspSignatureConfigured = "ERROR-55081";
        }

        /// <summary>
        /// The GenericSigningPlugin codes run consecutively from ERROR-78000 to ERROR-78005.
        /// </summary>
        public static class GenericSigningPlugin {
            [Category("GenericSigningPlugin")]
            [Description(@"This indicates, that an error happened which has not been handled specifically. In this case, please consult the according log files to get more information.")]
            public const string GeneralError = "ERROR-78000";

            [Category("GenericSigningPlugin")]
            [Description("Plugin integrator set a validation status to failed. Please check the logs for more information.")]
            public const string ValidateReceiverInformationError = "ERROR-78001";

            /// <summary>
            /// Per the Description, plugin operations have an order: for example, a Prepare
            /// requested after a Sign is refused with this code.
            /// </summary>
            [Category("GenericSigningPlugin")]
            [Description("Wrong operation provided by plugin integrator. E.g. Prepare is not allowed after a Sign operation.")]
            public const string OperationNotAllowed = "ERROR-78002";

            [Category("GenericSigningPlugin")]
            [Description("The GenericSigningPlugin is not enabled, cannot be loaded or is available.")]
            public const string NotEnabled = "ERROR-78003";

            [Category("GenericSigningPlugin")]
            [Description("Plugin integrator provided invalid data.")]
            public const string InvalidDataProvided = "ERROR-78004";

            /// <summary>
            /// The refusal depends on the plugin DLL's strong name: without the expected public key
            /// token, signing is allowed only in clients that are not licensed.
            /// </summary>
            [Category("GenericSigningPlugin")]
            [Description("DLL not strong-named with corporate public key token. Signing only allowed in not licensed clients")]
            public const string SigningNotAllowed = "ERROR-78005";
        }

        /// <summary>
        /// Codes for the remote signature and disposable certificate services. Many fields carry
        /// several semicolon-separated categories, so one code can belong to the remote signature,
        /// disposable certificate and ServiceCommunication groups at once.
        /// </summary>
        public static class QuatevioTspSignatureErrors {
            [Category("Quatevio Remote Signature")]
            public const string GeneralQuatevioTspSigningPluginError = "ERROR-70100";

            [Category("Quatevio Remote Signature")]
            public const string RemoteDeviceUnknown = "ERROR-70102";

            [Category("Quatevio Remote Signature")]
            [Description(@"
This error code indicates, that the password for the remote signature device was not correct.
")]
            public const string WrongRemoteSignatureDevicePassword = "ERROR-70104";

            /// <summary>
            /// Per its Description this covers three cases: an unknown userId, an unknown
            /// remoteDeviceId, and a device that does not belong to the given user.
            /// </summary>
            [Category("Quatevio Remote Signature")]
            [Description(@"This error code indicates, that some provided information is not correct. The currently available parameters are 'trRsNamUserId' and 'trRsNamRemoteDeviceId'. 
Either the userId or the remoteDeviceId is not known by the Quatevio Services. 
Also, if the remoteDeviceId does not belong to the specified user this error is used. 

Solution: 
Please double check the values for userId and make sure, that the provided deviceId also belongs to this user.
            ")]
            public const string InvalidInformation = "ERROR-70107";

            /// <summary>
            /// Reports a device locked on the CA side after too many wrong attempts, unlike
            /// WrongRemoteSignatureDevicePassword, which reports a single wrong password.
            /// </summary>
            [Category("Quatevio Remote Signature")]
            [Description("This error code indicates that the OTP device has been locked on CA side due to too many wrong attempts.")]
            public const string RemoteDeviceMaximumNumberOfAttemptsReached = "ERROR-70108";

            [Category("Quatevio Remote Signature;Quatevio Disposable Certificate")]
            [Description("This error code indicates, that the username and/or password for the CA's webservice for the used LRA is wrong.")]
            public const string UsernameOrPasswordForCaWebserviceWrong = "ERROR-70109";

            [Category("Quatevio Remote Signature;Quatevio Disposable Certificate;ServiceCommunication")]
            [Description("This error code indicates, that the CA's webservice did not respond within the expected timeout")]
            public const string ServiceCommunication = "ERROR-70110";

            /// <summary>
            /// The RA, FRA/SWS and disposable service certificate codes give the same remedy:
            /// install the certificate in the Windows Certificate Store and grant the application
            /// pool user access to its private key. Their text is joined from regular strings, so
            /// \r\n becomes real line breaks.
            /// </summary>
            [Category("Quatevio Remote Signature;Quatevio Disposable Certificate;ServiceCommunication")]
            [Description("This error code indicates, that the RA service authentication certificate could not be accessed. " +
                         "\r\n\r\nSolution: " +
                         "\r\nPlease check that the certificate is installed in the Windows Certificate Store and that the application pool user has access to the private key.\r\n")]
            public const string AuthenticationCertificateForRaServiceNotValid = "ERROR-70111";

            [Category("Quatevio Remote Signature;Quatevio Disposable Certificate;ServiceCommunication")]
            [Description("This error code indicates, that the FRA/SWS service authentication certificate could not be accessed. " +
                         "\r\n\r\nSolution: " +
                         "\r\nPlease check that the certificate is installed in the Windows Certificate Store and that the application pool user has access to the private key.\r\n")]
            public const string AuthenticationCertificateForFraServiceNotValid = "ERROR-70112";

            [Category("Quatevio Remote Signature;Quatevio Lean Disposable Certificate;ServiceCommunication")]
            [Description("This error code indicates, that the disposable service authentication certificate could not be accessed. " +
                         "\r\n\r\nSolution: " +
                         "\r\nPlease check that the certificate is installed in the Windows Certificate Store and that the application pool user has access to the private key.\r\n")]
            public const string AuthenticationCertificateForDisposableServiceNotValid = "ERROR-70115";

            /// <summary>
            /// Basic authentication settings have one code per missing item: RA username
            /// (ERROR-16460) and password (ERROR-31221), disposable service username (ERROR-16461)
            /// and password (ERROR-31222).
            /// </summary>
            [Category("Quatevio Remote Signature;ServiceCommunication")]
            [Description("This error code indicates, that the RA service basic authentication username is not configured.")]
            public const string RaServiceUsernameNotConfigured = "ERROR-16460";

            [Category("Quatevio Remote Signature;ServiceCommunication")]
            [Description("This error code indicates, that the RA service basic authentication password is not configured.")]
            public const string RaServicePasswordNotConfigured = "ERROR-31221";

            [Category("Quatevio Remote Signature;ServiceCommunication")]
            [Description("This error code indicates, that the FRA/SWS service basic authentication username is not configured.")]
            public const string DisposableServiceUsernameNotConfigured = "ERROR-16461";
            
            [Category("Quatevio Lean Disposable Certificate;ServiceCommunication")]
            [Description("This error code indicates, that the disposable service basic authentication password is not configured.")]
            public const string DisposableServicePasswordNotConfigured = "ERROR-31222";

            /// <summary>
            /// This NotEnabled is ERROR-70113; each nested class defines its own NotEnabled, so the
            /// qualifier decides which integration is meant.
            /// </summary>
            [Category("Quatevio Remote Signature;Quatevio Disposable Certificate;ServiceCommunication")]
            [Description("This error code indicates, that the Quatevio Remote Signature plugin is not enabled. " +
                         "\r\n\r\nSolution: " +
                         "\r\nPlease enable the plugin in the WorkstepController / _global.xml.\r\n")]
            public const string NotEnabled = "ERROR-70113";
            
            /// <summary>
            /// The disposable certificate request codes run from ERROR-70150 to ERROR-70154 and
            /// cover a repeated request, a certificate not enrolled, missing disclaimer text, an
            /// unknown request id and a disclaimer without language code.
            /// </summary>
            [Category("Quatevio Remote Signature;Quatevio Disposable Certificate")]
            public const string DisposableCertificateAlreadyRequested = "ERROR-70150";

            [Category("Quatevio Remote Signature;Quatevio Disposable Certificate")]
            public const string DisposableCertificateNotEnrolled = "ERROR-70151";

            [Category("Quatevio Remote Signature;Quatevio Disposable Certificate")]
            public const string DisposableCertificateNoDisclaimerText = "ERROR-70152";
            
            [Category("Quatevio Remote Signature;Quatevio Disposable Certificate")]
            public const string DisposableCertificateRequestIdDoesNotExist = "ERROR-70153";
            
            [Category("Quatevio Remote Signature;Quatevio Disposable Certificate")]
            [Description("DisclaimerText was retrieved without proper language code. Please ensure, that LanguageMappings exist in SignAnywhere Viewer configuration.")]
            public const string DisposableCertificateNoDisclaimerLanguage = "ERROR-70154";

            [Category("Quatevio Remote Signature")]
            public const string SigningSessionKeyExpired = "ERROR-70169";
            
            /// <summary>
            /// One workstep may use only one of Disposable Certificate and Long-Lived Disposable
            /// Certificate; mixing them yields this code.
            /// </summary>
            [Category("Quatevio Remote Signature")]
            [Description("It is not allowed to have Disposable Certificate and Long-Lived Disposable Certificate within one Workstep.")]
            public const string DisposableCertificateTypeMixingNotAllowed = "ERROR-70170";

            [Category("Quatevio Disposable Certificate")]
            [Description("The holder information could not be read correctly ")]
            public const string DisposableCertificateHolderInformationNotCorrect = "ERROR-70155";

			[Category("Quatevio Remote Signature")]
			[Description("The Username for remote signature cannot be found")]
			public const string UsernameForRemoteSignatureCannotBeFound = "ERROR-70156";

            /// <summary>
            /// The holder's first name and last name must match those of the receiver; a difference
            /// in either yields this code.
            /// </summary>
            [Category("Quatevio Disposable Certificate")]
            [Description("The first name and/or last name of the holder does not match the first name and/or last name of the receiver")]
            public const string DisposableHolderNameDoesNotMatchReceiverName = "ERROR-70157";

            [Category("Quatevio Disposable Certificate")]
            [Description("The holder phone number is not unique")]
            public const string DisposableHolderNonUniqueCellPhoneNumber = "ERROR-70158";
			
			[Category("Quatevio Remote Signature")]
            [Description("The OTP device was not activated")]
            public const string OtpDeviceNotActivated = "ERROR-70159";

            /// <summary>
            /// NoDisposableSignatureDefined, NoDisposableSignatureSigned and
            /// NoDisposableDisclaimerConfigured name the preconditions for accessing disposable
            /// certificate contracts: the workstep must define a disposable signature, have one
            /// signed, and configure a disclaimer.
            /// </summary>
            [Category("Quatevio Disposable Certificate")]
            [Description("Accessing the disposable certificate contracts not possible because no disposable signatures are defined in the workstep.")]
            public const string NoDisposableSignatureDefined = "ERROR-70160";
            
            [Category("Quatevio Disposable Certificate")]
            [Description("Accessing the disposable certificate contracts not possible because no disposable signatures have been signed in the workstep.")]
            public const string NoDisposableSignatureSigned = "ERROR-70161";
            
            [Category("Quatevio Disposable Certificate")]
            [Description("Accessing the disposable certificate contracts not possible because no disclaimer configured in the workstep.")]
            public const string NoDisposableDisclaimerConfigured = "ERROR-70162";

            [Category("Quatevio Disposable Certificate")]
            [Description("The remote service returned invalid data.")]
            public const string DisposableCertificateRemoteServiceReturnedInvalidData = "ERROR-70163";
        }
        /// <summary>
        /// Runs consecutively from ERROR-30001 to ERROR-30006: a payload must be defined, be found,
        /// match the call's transaction information, be unexpired, and hold sufficient and
        /// permitted data.
        /// </summary>
        public static class PayloadErrors {
            [Category("Payload")]
            [Description("This error will be thrown if no payload has been defined for the failing workstepAction.")]
            public const string NoPayloadDefined = "ERROR-30001";
            
            [Category("Payload")]
            [Description("This error will be thrown if no payload could be found with the handed over id of if there is no payload in general but the action requires one.")]
            public const string PayloadNotFound = "ERROR-30002";
            
            /// <summary>
            /// Two conditions lead here: the payload's transaction information differs from that of
            /// the web service call, or a newer payload has been uploaded for the same batch, which
            /// makes the older one invalid.
            /// </summary>
            [Category("Payload")]
            [Description("This error will be thrown if the transaction information for the selected payload do not match with the transaction information handed over by the webservice call or if there has been uploaded a newer payload for the specified batch")]
            public const string PayloadNotValid = "ERROR-30003";
            
            [Category("Payload")]
            [Description("This error will be thrown if the selected payload has been expired for usage.")]
            public const string PayloadExpired = "ERROR-30004";
            
            [Category("Payload")]
            [Description("This error will be thrown if the selected payload insufficient data for the WorkstepAction which will executed and using the payload.")]
            public const string PayloadDataIncomplete = "ERROR-30005";
            
            [Category("Payload")]
            [Description("This error will be thrown if data should be added to the payload which is not allowed")]
            public const string PayloadDataInvalid = "ERROR-30006";
        }

        /// <summary>
        /// Values start at ERROR-71000, but several certificate and service codes lie elsewhere:
        /// ERROR-95465, 79304, 38694, 75406 and 87106.
        /// </summary>
        public static class SwissComIntegration {
            [Category("SwissCom")]
            public const string GeneralIntegrationError = "ERROR-71000";

            [Category("SwissCom")]
            [Description("This error indicates, that the SwissComIntegration is not configured correctly or it is disabled.")]
            public const string NotEnabled = "ERROR-71002";

            [Category("SwissCom")]
            [Description("This error indicates, that the authentication certificate could not be read. The configuration needs to point at an accessible certificate including the private key.")]
            public const string AuthenticationCertificateNotValid = "ERROR-71003";

            [Category("SwissCom")]
            [Description("This error indicates, that the authentication certificate used for organization certificates could not be read. The configuration needs to point at an accessible certificate including the private key.")]
            public const string AuthenticationCertificateForOrganizationCertificateNotValid = "ERROR-95465";

            [Category("SwissCom")]
            [Description("This error indicates, that the signing certificate for organization certicates could not be read. The configuration needs to point at an accessible public key certificate.")]
            public const string SigningCertificateForOrganizationCertificateNotValid = "ERROR-79304";

            /// <summary>
            /// ServiceTimeout concerns a service that does not respond, while
            /// SignatureNotFinishedInTime concerns the final sign response not being retrieved
            /// within the specified time.
            /// </summary>
            [Category("SwissCom")]
            [Description("This error indicates, that the service did not respond in a timely manner. ")]
            public const string ServiceTimeout = "ERROR-71004";

            [Category("SwissCom")]
            [Description("This error indicates, that the final sign response for the signature(s) could not be retrieved within the specified time.")]
            public const string SignatureNotFinishedInTime = "ERROR-71005";

            [Category("SwissCom")]
            [Description("This error indicates, that the client could not successfully authenticate for the service. Please ensure, that the correct service endpoint is configured and the correct authentication certificate is being used.")]
            public const string ServiceAuthenticationFailed = "ERROR-71006";
            
            [Category("SwissCom")]
            public const string DistinguishedNameIncorrect = "ERROR-71020";
            
            [Category("SwissCom")]
            [Description("ReceiverInformation.swissComCertificateDate does not contain phonenumber")]
            public const string MissingPhoneNumber = "ERROR-71021";
            
            [Category("SwissCom")]
            [Description("ReceiverInformation is not complete")]
            public const string MissingReceiverInformation = "ERROR-71022";
            
            [Category("SwissCom")]
            [Description("UserInformation is required to have FirstName and LastName to be configured")]
            public const string MissingUserInformationNameDetails = "ERROR-71023";
            
            /// <summary>
            /// The certificate data needs at least one of phone number or mobileId;
            /// MissingPhoneNumber above covers certificate data lacking a phone number.
            /// </summary>
            [Category("SwissCom")]
            [Description("SwissComCertificateData is required to have either phonenumber or mobileId configured ")]
            public const string MissingCertificateDataPhoneNumberOrMobileId = "ERROR-71024";
            
            /// <summary>
            /// Every parameter referenced by the DistinguishedNamePattern must be present in the
            /// certificate data; DistinguishedNameIncorrect (ERROR-71020) has no Description.
            /// </summary>
            [Category("SwissCom")]
            [Description("SwissComCertificateData is required to contain all parameters required to fill the DistinguishedNamePattern")]
            public const string MissingCertificateDataForDistinguishedName = "ERROR-71025";
            
            [Category("SwissCom")]
            [Description("SwissComOrganizationCertificateProfiles needs do configure a AuthenticationCertSha1Thumbprint")]
            public const string MissingAuthenticationCertificateForOrganizationCertificate = "ERROR-38694";
            
            [Category("SwissCom")]
            [Description("SwissComOrganizationCertificateProfiles needs do configure a SigningCertSha1Thumbprint")]
            public const string MissingSigningCertificateForOrganizationCertificate = "ERROR-75406";

            /// <summary>
            /// Four conversion codes, for signature type, certificate type, AddRevocationCheck type
            /// and HashAlgorithm type, use ERROR-71026 to 71028 and 71030; each refers to the
            /// mapping definitions when a value has no known counterpart.
            /// </summary>
            [Category("SwissCom")]
            [Description("The signature type could not be converted to a known value. Please check the mapping definitions. ")]
            public const string InvalidSignatureTypeSpecified = "ERROR-71026";

            [Category("SwissCom")]
            [Description("The certificate type could not be converted to a known value. Please check the mapping definitions. ")]
            public const string InvalidCertificateTypeSpecified = "ERROR-71027";

            [Category("SwissCom")]
            [Description("The AddRevocationCheck type could not be converted to a known value. Please check the mapping definitions.")]
            public const string InvalidAddRevocationCheckTypeSpecified = "ERROR-71028";

            [Category("SwissCom")]
            [Description("The HashAlgorithm type could not be converted to a known value. Please check the mapping definitions.")]
            public const string InvalidHashAlgorithmTypeSpecified = "ERROR-71030";

            [Category("SwissCom")]
            [Description("The specified SerialNumber for the authentication did not match.")]
            public const string SerialNumberMissmatch = "ERROR-71031";

            [Category("SwissCom")]
            [Description("The specified CustomerKey is not known.")]
            public const string UnknownCustomer = "ERROR-71032";

            /// <summary>
            /// A service entity is the combination of CustomerKey and CertificateType;
            /// UnknownCustomer reports an unknown key, while this code also covers a customer
            /// without access to the requested certificate type.
            /// </summary>
            [Category("SwissCom")]
            [Description("The specified ServiceEntity (combination of CustomerKey + CertificateType) could not be found. Please make sure, that the value in CustomerKey is correct and that this customer has access to the expected certificate type.")]
            public const string UnknownServiceEntity = "ERROR-71033";
            
            /// <summary>
            /// A cancellation by the signer during step-up authentication has its own value,
            /// separate from UnexpectedServiceResult and the other service failures.
            /// </summary>
            [Category("SwissCom")]
            [Description("The signer has cancelled the step-up-authentication process.")]
            public const string SignatureAuthenticationCancelled = "ERROR-71034";

            [Category("SwissCom")]
            [Description("The result received from the service had an unexpected result. Please check, that the required parameters and configurations are valid. ")]
            public const string UnexpectedServiceResult = "ERROR-71035";
            
            /// <summary>
            /// Covers failure to retrieve the user's evidenceId and is the last field of the nested
            /// classes.
            /// </summary>
            [Category("SwissCom")]
            [Description("There was an error retrieving the evidenceId for the user.")]
            public const string RaServiceError = "ERROR-87106";

        }
    }
}

namespace quateza.WorkstepController.Types
{
   /// <summary>
   /// Constants used for WorkstepConfiguration
   /// </summary>
   public static class WscConstants
   {
      /// <summary>
      /// The DocRefNumber of the first document
      /// </summary>
      public const int DefaultDocRefNumber = 1;
         
      /// <summary>
      /// The DocRefNumber used to refer to all documents
      /// </summary>
      public const int DocRefNumberAllDocuments = -1;

      /// <summary>
      /// The audit trail entry for the case that a Workstep is finished, without specifically pressing the finish button.
      /// </summary>
      public const string AuditTrailEntryFinishDefault = "AuditTrailEntryFinishDefault";

      /// <summary>
      /// The audit trail entry for the case that a Workstep is finished, and the finish button as well as the finish confirm dialogs was pressed.
      /// </summary>
      public const string AuditTrailEntryFinishWithFinishClickedConfirmClicked = "AuditTrailEntryFinishWithFinishClickedConfirmClicked";
      
      /// <summary>
      /// The audit trail entry for the case that a Workstep is finished, and the finish button was pressed and the finish confirm dialog was not pressed.
      /// </summary>
      public const string AuditTrailEntryFinishWithFinishClickedConfirmNotClicked = "AuditTrailEntryFinishWithFinishClickedConfirmNotClicked";
      
      /// <summary>
      /// The audit trail entry for the case that a Workstep is finished, the finish button was not pressed and the finish confirm dialog was pressed.
      /// </summary>
      public const string AuditTrailEntryFinishWithFinishNotClickedConfirmClicked = "AuditTrailEntryFinishWithFinishNotClickedConfirmClicked";
      
      /// <summary>
      /// The audit trail entry for the case that a Workstep is finished, using the API function of the IWorkstepController interface.
      /// </summary>
      public const string AuditTrailEntryFinishWithFinishNotClickedConfirmNotClicked = "AuditTrailEntryFinishWithFinishNotClickedConfirmNotClicked";

      /// <summary>
      /// The audit trail entry for the case that a Workstep is set to expired.
      /// </summary>
      public const string AuditTrailEntrySetWorkstepToExpired = "AuditTrailEntrySetWorkstepToExpired";

      /// <summary>
      /// The default overwrites value for authentication tasks overwrites.
      /// </summary>
      public const string AuthenticationOverwritesDefaultValue = "##FilledByDataProvider##";
   }
}

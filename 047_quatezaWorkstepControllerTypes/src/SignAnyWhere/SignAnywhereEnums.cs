using System.Xml.Serialization;

namespace quateza.WorkstepController.Types.SignAnywhere
{
   /// <summary>
   /// Specifies the behavior of the batch signing feature.
   /// </summary>
   public enum BatchSigningTypeEnum
   {
      /// <summary>
      /// Apply batch signing to signature entries with a matching assignedGroup value.
      /// </summary>
      [XmlEnum("BASIC")]
      Basic,

      /// <summary>
      /// Batch signing is applied by default to signature entries with a matching assignedGroup value except the users opts out.
      /// </summary>
      [XmlEnum("OPT_OUT")]
      OptOut,

      /// <summary>
      /// Batch signing is only applied to signature entries with a matching assignedGroup value if the user opts in.
      /// </summary>
      [XmlEnum("OPT_IN")]
      OptIn,

      /// <summary>
      /// Batch signing is applied by default to signature entries with a matching assignedGroup value except the users opts out
      /// , but the users has to select all required fields first.
      /// </summary>
      [XmlEnum("OPT_OUT_WITH_REQUIRED_ALWAYS_SELECTED")]
      OptOutWithRequiredAlwaysSelected,

      /// <summary>
      /// Batch signing is only applied to signature entries with a matching assignedGroup value if the user opts in
      /// , and the user has to select all required fields first.
      /// </summary>
      [XmlEnum("OPT_IN_WITH_REQUIRED_ALWAYS_SELECTED")]
      OptInWithRequiredAlwaysSelected
   }

   /// <summary>
   /// Defines the user behavior in a workstep for a bunch of form fields mapped to this workstep task.
   /// </summary>
   public enum FormFieldsGuidingBehaviorEnum 
   {
      /// <summary>
      /// Allows to complete the task also if any form field mapped to this task is required and not filled
      /// </summary>
      [XmlEnum("ALLOW_SUBMIT_ALWAYS")]
      AllowSubmitAlways,

      /// <summary>
      /// Allows to complete the task only if all form fields mapped to this task are either not required or already filled.
      /// </summary>
      [XmlEnum("ALLOW_SUBMIT_ONLY_AFTER_ALL_REQUIRED_FIELDS_ARE_DONE")]
      AllowSubmitOnlyAfterAllRequiredFieldsAreDone
   }

   /// <summary>
   /// Defines an enum for the different types of guidingBehavior for a task.
   /// </summary>
   public enum GuidingBehaviorEnum 
   {
      /// <summary>
      /// SignAnywhere guides the user to tasks which are marked as required.
      /// </summary>
      [XmlEnum("GUIDE_ONLY_REQUIRED_TASKS")]
      GuideOnlyRequiredTasks,
      /// <summary>
      /// SignAnywhere guides the user to tasks which are marked as either required or optional.
      /// The Priority attribute is used to determine which elements have a higher priority.
      /// </summary>
      [XmlEnum("GUIDE_REQUIRED_AND_OPTIONAL_TASKS")]
      GuideRequiredAndOptionalTasks,
      /// <summary>
      /// SignAnywhere will not guide the user at all.
      /// </summary>
      [XmlEnum("GUIDE_DISABLED")]
      GuideDisabled
   }

   /// <summary>
   /// Specifies how the user is guided after a task has been finished.
   /// </summary>
   public enum GuidingBehaviorOnFinishedTaskEnum
   {
      /// <summary>
      /// Do nothing and wait for the user to select a next task manually.
      /// </summary>
      [XmlEnum("NO_MOVE")]
      NoMove,

      /// <summary>
      /// Move the user to the next task.
      /// </summary>
      [XmlEnum("MOVE_TO_NEXT")]
      MoveToNext,

      /// <summary>
      /// Move the user to the next task and activate/select it.
      /// </summary>
      [XmlEnum("MOVE_TO_NEXT_AND_ACTIVATE")]
      MoveToNextAndActivate
   }

   /// <summary>
   /// Determines the point in time a warning popup should be displayed.
   /// </summary>
   public enum WarningPopupDisplayAfterEnum
   {
      /// <summary>
      /// Always show warning before filling or signing a field, regardless of field type.
      /// </summary>
      [XmlEnum("FILL_OR_SIGN_FIELD")]
      FillOrSignField,

      /// <summary>
      /// Show warning before authenticating.
      /// </summary>
      [XmlEnum("AUTHENTICATION")]
      Authentication,

      /// <summary>
      /// Show warning when reaching agreement page.
      /// </summary>
      [XmlEnum("AGREEMENT")]
      Agreement,

      /// <summary>
      /// Always show warning, regardless of context.
      /// </summary>
      [XmlEnum("ALWAYS")]
      Always
   }
}

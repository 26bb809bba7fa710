/*
 * Models the policy section of a workstep configuration. The protected constructor reads each
 * sub-section from a named child element through that type's FromXElement, and it also reads the
 * completed and prepared actions. AppendToDocument writes them back inside a Policy element that
 * carries the version attribute. Which parts are written depends on the OutputDefinition scope:
 * current possible actions are written only outside manager and creator scope. Finalize actions,
 * completed and prepared actions, the error flag, transaction ids and feature policies are written
 * only inside it.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.FinalizeWorkstep;

namespace quateza.WorkstepController.Types
{
	/// <summary>
	/// Policy
	/// </summary>
	public class Policy: ConfigElement
	{
		public const string XmlRoot = "Policy";
		protected const string XmlAttrVersion = "version";
		private const string XmlCompletedActions = "completedActions";
		private const string XmlCompletedAction = "completedAction";
		private const string XmlPreparedAction = "preparedAction";
		private const string XmlErrorOnServerSideFinishAction = "errorOnServerSideFinishAction";

        #region Properties
        public FinalizeActions FinalizeActions { get; set; } = new FinalizeActions();
        public AdhocPolicy AdhocPolicy { get; set; }
		/// <summary>
		/// Getter-only and created once, so parsing appends to this list and callers cannot replace
		/// it.
		/// </summary>
		public List <CompletedAction> CompletedActions { get; } = new List<CompletedAction>();
		public CompletedAction PreparedAction { get; set; }
		public bool ErrorOnSynchronousServerSideFinishAction { get; set; }
		
		/// <summary>
		/// Default kept by the parameterless constructor; the parsing constructor overwrites it
		/// with whatever the version attribute yields.
		/// </summary>
		public string Version { get; set; } = "1.2.0.0";

		public FeaturePolicies FeaturePolicies { get; set; }
        public GeneralPolicies GeneralPolicies { get; set; } = new GeneralPolicies();
        public WorkstepTasks WorkstepTasks { get; set; } = new WorkstepTasks();
        public CurrentPossibleActions CurrentPossibleActions { get; set; } = new CurrentPossibleActions();
        public TaskTransactionIds TaskTransactionIds { get; private set; } = new TaskTransactionIds();
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public Policy()
		{
			GeneralPolicies = new GeneralPolicies();
        }	

		protected Policy(XElement root)
		{
			if (root != null)
			{
				Version = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrVersion);
				GeneralPolicies = Types.GeneralPolicies.FromXElement(root.Element(GeneralPolicies.XmlRoot));
                WorkstepTasks = Types.WorkstepTasks.FromXElement(root.Element(WorkstepTasks.XmlRoot));
				// The child element name here is the literal AdhocPolicies.
				AdhocPolicy = Types.AdhocPolicy.FromXElement(root.Element("AdhocPolicies"));
				CurrentPossibleActions = Types.CurrentPossibleActions.FromXElement(root.Element(Types.CurrentPossibleActions.XmlRoot));
				FinalizeActions = FinalizeActions.FromXElement(root.Element(Types.FinalizeWorkstep.FinalizeActions.XmlRoot));
				FeaturePolicies = Types.FeaturePolicies.FromXElement(root.Element(Types.FeaturePolicies.XmlRoot));

				var completedActionsElement = root.Element(XmlCompletedActions);
				if (completedActionsElement != null)
				{
					// Only completedAction children of completedActions are taken, in document
					// order. A missing completedActions element leaves the list empty.
					foreach (var completedAction in completedActionsElement.Elements(XmlCompletedAction))
					{
						CompletedActions.Add(new Types.CompletedAction(completedAction));
					}
				}
				
				var preparedActionElement= root.Element(XmlPreparedAction);
				if (preparedActionElement != null)
				{
					PreparedAction = new CompletedAction(preparedActionElement);
				}

				// Passes false as the default. On output the element is written as "1" only when
				// the flag is true, so false round-trips as the absence of the element.
				ErrorOnSynchronousServerSideFinishAction = WorkstepConfigurationParser.GetBoolValue(root, XmlErrorOnServerSideFinishAction, false);
				TaskTransactionIds = Types.TaskTransactionIds.FromXml(root.Element(Types.TaskTransactionIds.XmlRoot));
			}

			// Runs for a null root too, so a WorkstepTasks instance exists after construction
			// whatever the sub-parser returned.
			if (WorkstepTasks == null)
			{
				WorkstepTasks = new WorkstepTasks();
			}
		}
		#endregion Constructors

		#region Methods

		/// <summary>
		/// Add the xml representation o the XmlWriter
		/// </summary>
		/// <param name="writer">
		/// XML writer.
		/// </param>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("The policies for this workstep");
			}
			writer.WriteStartElement(XmlRoot);
			writer.WriteAttributeString(XmlAttrVersion, Version);
			AppendInnerElementsToDocument(writer, outputDefinition);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the children in a fixed order: general policies, workstep tasks, adhoc policy,
		/// then the scope-dependent parts. Null sub-sections are skipped. Because the method is
		/// protected, a derived type can wrap the same children in a different root.
		/// </summary>
		protected void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			GeneralPolicies?.AppendToDocument(writer, outputDefinition);
			WorkstepTasks?.AppendToDocument(writer, outputDefinition);
			AdhocPolicy?.AppendToDocument(writer, outputDefinition);
			if (!outputDefinition.IsManagerOrCreator)
			{
				CurrentPossibleActions?.AppendToDocument(writer, outputDefinition);
			}

			if (outputDefinition.IsManagerOrCreator)
			{
				FinalizeActions?.AppendToDocument(writer, outputDefinition);
				// The completedActions wrapper is written even when the list is empty, so manager
				// and creator output always contains it.
				writer.WriteStartElement(XmlCompletedActions);
				foreach (var completedAction in CompletedActions)
				{
					writer.WriteStartElement(XmlCompletedAction);
					completedAction.AppendToDocument(writer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();

				if (PreparedAction != null)
				{
					writer.WriteStartElement(XmlPreparedAction);
					PreparedAction.AppendToDocument(writer);
					writer.WriteEndElement();
				}

				if (ErrorOnSynchronousServerSideFinishAction)
				{
					writer.WriteElementString(XmlErrorOnServerSideFinishAction, "1");
				}

				TaskTransactionIds?.AppendToDocument(writer, outputDefinition);
                FeaturePolicies?.AppendToDocument(writer, outputDefinition);
            }
		}

		public static Policy FromXElement(XElement root)
		{
			// A null element yields null, so callers must check the result instead of getting an
			// empty policy.
			return root == null ? null : new Policy(root);
		}

		#endregion Methods
	}
}

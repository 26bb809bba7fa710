namespace quateza.WorkstepController.Types.FinalizeWorkstep
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Definition of the actions the server should do when finishing the workstep
    /// </summary>
    public class FinalizeActions : ConfigElement
    {
        /// <summary>
        /// The XML root
        /// </summary>
        public const string XmlRoot = "FinalizeActions";

        /// <inheritdoc />
        public FinalizeActions()
        {
            // Actions is always a list after either constructor, but the public setter can still
            // set it to null.
            Actions = new List<AbstractFinalizeAction>();
        }

        /// <inheritdoc />
        public FinalizeActions(XElement root)
        {
            if (root == null)
            {
                throw WorkstepConfigurationParser.Exceptions.ConfigMustNotBeNull(XmlRoot);
            }

            Actions = new List<AbstractFinalizeAction>();

            // Every child element must be a known action; text nodes are ignored and unknown
            // elements throw.
            var actionNodes = root.Elements();
            foreach (var actionNode in actionNodes)
            {
                Actions.Add(AbstractFinalizeAction.FromXElement(actionNode));
            }
        }

        /// <summary>
        /// Gets or sets the actions which will be perform when the workstep will be finalized.
        /// </summary>
        /// <value>
        /// The actions which will be performed when this workstep will be finalized.
        /// </value>
        public List<AbstractFinalizeAction> Actions { get; set; }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // With no actions, or for non-manager output, the whole element is omitted and no
            // empty wrapper is written.
            if (!outputDefinition.IsManagerOrCreator || Actions == null || !Actions.Any())
            {
                return;
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment($"Allows to define actions which will be executed when the workstep will be finished. Those actions are performed before the ServerAction will be called and, depending on the type of the action, it might change the documents according to the workstep!");
            }

            writer.WriteStartElement(XmlRoot);

            foreach (var action in Actions)
            {
                action.AppendToDocument(writer, outputDefinition);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates a new instance of a FinalizeActions definition from the passed XmlElement.
        /// </summary>
        /// <param name="root">The root xml element containing the sub-node &lt;FinalizeActions&gt;.</param>
        /// <returns>A new instance of <see cref="FinalizeActions" /></returns>
        public static FinalizeActions FromXElement(XElement root)
        {
            // A missing node gives an empty action list rather than null, unlike most FromXElement
            // methods here.
            return root != null ? new FinalizeActions(root) : new FinalizeActions();
        }
    }
}

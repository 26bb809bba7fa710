using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using Quatevio.Ssp.Common;
using quateza.WorkstepController.Types.SignAnywhere;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// This class holds the workstep information that is passed to the client.
    /// </summary>
    public class ClientWorkstepInformation : WorkstepInformation
    {
        private readonly string _Type = "ClientWorkstepInformation";
        AuthenticationInformation _AuthenticationInformation;

        List<ClientSignaturePluginConfiguration> _SignaturePluginConfigurations;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientWorkstepInformation"/> class.
        /// </summary>
        public ClientWorkstepInformation()
        {
            SignaturePluginConfigurations = new List<ClientSignaturePluginConfiguration>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientWorkstepInformation" /> class.
        /// </summary>
        /// <param name="root">The root.</param>
        public ClientWorkstepInformation(XElement root) : base(root, false)
        {
            // The readonly field already has this value from its initializer, so this assignment
            // does not change it.
            _Type = "ClientWorkstepInformation";

            // AuthenticationInformation.FromXElement is given root.Element(...), which is null
            // when that child is absent.
            AuthenticationInformation = AuthenticationInformation.FromXElement(root.Element(nameof(AuthenticationInformation)));

            SignaturePluginConfigurations = new List<ClientSignaturePluginConfiguration>();
            foreach (XElement clientPluginConfigurationElement in root.Elements(nameof(ClientSignaturePluginConfiguration)))
            {
                ClientSignaturePluginConfiguration clientSignaturePluginConfiguration = ClientSignaturePluginConfiguration.FromXElement(clientPluginConfigurationElement, false);
                // Plugin configurations that parse to null are dropped, so the list only ever
                // holds non-null entries.
                if (clientSignaturePluginConfiguration != null)
                {
                    SignaturePluginConfigurations.Add(clientSignaturePluginConfiguration);
                }
            }

            // RM-20801 Guard against reload in case we got a new temp code from the workstep controller
            if (WorkstepPolicy?.GeneralPolicies != null && !WorkstepPolicy.GeneralPolicies.AllowReloadOfFinishedWorkstep.Value)
            {
                // We must make sure to still have viewer preferences here, in case they were returned in an idle workstep after "Finish" & "LoginWhenIdle" was clicked (FVD-71260)
                ViewerPreferences?.Preferences?.AddOrUpdate("DisallowReloadOfFinishedWorkstep", "true");
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public string Type
        {
            get { return _Type; }
        }

        /// <summary>
        /// Gets or sets the authentication information.
        /// </summary>
        /// <value>
        /// The authentication information.
        /// </value>
        public AuthenticationInformation AuthenticationInformation
        {
            get { return _AuthenticationInformation; }
            set { _AuthenticationInformation = value; }
        }

        /// <summary>
        /// Gets or sets the signature plugin configuration.
        /// </summary>
        /// <value>
        /// The signature plugin configuration.
        /// </value>
        public List<ClientSignaturePluginConfiguration> SignaturePluginConfigurations
        {
            get { return _SignaturePluginConfigurations; }
            set { _SignaturePluginConfigurations = value; }
        }

        /// <summary>
        /// Appends the inner elements to document.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="outputDefinition">The output definition.</param>
        protected override void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendInnerElementsToDocument(writer, outputDefinition);
            // The authentication block comes after the base elements and before the plugin
            // configurations. The constructor reads each of these by element name.
            if (AuthenticationInformation != null) AuthenticationInformation.AppendToDocument(writer, outputDefinition);
            if (SignaturePluginConfigurations != null)
            {
                foreach (ClientSignaturePluginConfiguration signaturePluginConfiguration in SignaturePluginConfigurations)
                {
                    signaturePluginConfiguration.AppendToDocument(writer, outputDefinition);
                }
            }
        }

        /// <summary>
        /// Gets the pages with predefined tasks.
        /// </summary>
        /// <returns>Dictionary of document reference number and the related page numbers which should be loaded in the sign anywhere environment (<see cref="Mobile.Page.QueryStringParameter.LoadedPagesCsv"/>).
        /// This means usually that any page which already has a configured digital signature, form, typewriter annotation etc should be included in this collection, to let SignAnywhere
        /// know that our the these pages should be loaded on the client.
        /// </returns>
        public Dictionary<int, List<int>> GetPagesWithPredefinedTasks()
        {
            Dictionary<int, List<int>> result = new Dictionary<int, List<int>>();
            // PdfForms and its FormsGroups are used without a null check. PageNumber.Value throws
            // if a form element has no page number.
            var currentDocTitlePagesWithPredefinedTasks = this.PdfForms.FormsGroups.SelectMany(a => a.FormsElements).Select(fe => new { DocRefNumber = fe.DocRefNumber, PageNumber = fe.PageNumber.Value }).ToList();

            // Signatures also read PageNumber.Value, whereas reading tasks and typewriter
            // annotations already supply plain page numbers.
            if (this.SignatureTemplate != null)
                currentDocTitlePagesWithPredefinedTasks.AddRange(this.SignatureTemplate.Sigs
                    .Select(sigElement => new { DocRefNumber = sigElement.DocRefNumber, PageNumber = sigElement.PageNumber.Value }));

            if (ReadingTaskInformation != null)
                currentDocTitlePagesWithPredefinedTasks.AddRange(this.ReadingTaskInformation.ReadingTasks
                    .Select(readingTask => new { DocRefNumber = readingTask.DocRefNumber, PageNumber = readingTask.PageNumber }));

            if (this.TypewriterAnnotationTaskInfo != null)
                currentDocTitlePagesWithPredefinedTasks.AddRange(this.TypewriterAnnotationTaskInfo.PredefinedTypewriterAnnotationConfigurations
                    .Select(a => new { DocRefNumber = a.DocRefNumber, PageNumber = a.PageNumber }));

            //group by the docRefNumber and pageNumber to find and remove duplicates
            foreach (var current in currentDocTitlePagesWithPredefinedTasks)
            {
                // The result keeps first-seen order within each document and has no duplicate
                // pages. For example, (1,2),(1,2),(1,5) gives 1 -> [2, 5].
                if (result.ContainsKey(current.DocRefNumber))
                {
                    if (!result[current.DocRefNumber].Contains(current.PageNumber))
                    {
                        result[current.DocRefNumber].Add(current.PageNumber);
                    }
                }
                else
                {
                    result.Add(current.DocRefNumber, new List<int>() { current.PageNumber });
                }
            }
            return result;
        }
    }
}

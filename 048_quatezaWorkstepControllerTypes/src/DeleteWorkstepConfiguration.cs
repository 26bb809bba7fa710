using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Instructions to control file deletion when delete user/workstep is invoked
    /// </summary>
    public class DeleteWorkstepConfiguration : ConfigElementRoot
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteWorkstepConfiguration" /> class.
        /// </summary>
        public DeleteWorkstepConfiguration()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteWorkstepConfiguration" /> class.
        /// </summary>
        /// <param name="root">The root.</param>
        private DeleteWorkstepConfiguration(XElement root) : base(root)
        {
            // DeleteWorkstepDocuments is a non-nullable bool, so a null default is only reached
            // when the element is absent. What the property then ends up holding depends on how
            // GetBoolValue and the assignment handle that null.
            DeleteWorkstepDocuments = XmlUtils.GetBoolValue(root, XmlDeleteWorkstepDocuments, default(bool?));
            // A missing element defaults to false. The strict behaviour is to report delete errors
            // and not accept a missing workstep.
            IgnoreFileDeleteErrorMessages = XmlUtils.GetBoolValue(root, XmlIgnoreFileDeleteErrorMessages, false);
            AcceptMissingWorkstep = XmlUtils.GetBoolValue(root, XmlAcceptMissingWorkstep, false);
        }

        /// <summary>
        /// Root xml Element name.
        /// </summary>
        public static string XmlRoot = "WorkstepConfiguration";

        /// <summary>
        /// Xml element name for the DeleteWorkstepDocuments property
        /// </summary>
        public static string XmlDeleteWorkstepDocuments = nameof(DeleteWorkstepDocuments);

        /// <summary>
        /// Xml element name for the IgnoreFileDeleteErrorMessages property
        /// </summary>
        public static string XmlIgnoreFileDeleteErrorMessages = nameof(IgnoreFileDeleteErrorMessages);

		/// <summary>
		/// Xml element name for the AcceptMissingWorkstep property
		/// </summary>
		public static string XmlAcceptMissingWorkstep = nameof(AcceptMissingWorkstep);

        private bool _DeleteWorkstepDocuments;

        /// <summary>
        /// true to delete all workstep documents (inside directories Deleted and History too), false to not delete related files of the workstep
        /// </summary>
        public bool DeleteWorkstepDocuments
        {
            get { return _DeleteWorkstepDocuments; }
            set { _DeleteWorkstepDocuments = value; }
        }

        private bool _IgnoreFileDeleteErrorMessages;

        /// <summary>
        /// Specify whether to ignore errors while deleting the workstep-related files
        /// Possible reasons for such errors:
        /// 1: File in use, cannot be deleted (e.g. a session is still open)
        /// 2: Security policies of the customer prevent the account from deleting the file
        /// </summary>
        public bool IgnoreFileDeleteErrorMessages
        {
            get { return _IgnoreFileDeleteErrorMessages; }
            set { _IgnoreFileDeleteErrorMessages = value; }
        }

        private bool _acceptMissingWorkstep;

        /// <summary>
        /// Specify whether to accept a missing workstep with status 'not found' instead of returning a workstep not found error.
        /// e.g. A portal user was deleted and should not have workstep in the workstep storage,
        /// or the user is invalid in another portal instance and thus, does not have any workstep in the workstep storage.
        /// </summary>
        public bool AcceptMissingWorkstep
        {
            get { return _acceptMissingWorkstep; }
            set { _acceptMissingWorkstep = value; }
        }

        /// <summary>
        /// Append this element to an XML writer.
        /// </summary>
        /// <param name="writer">The writer to append this element to.</param>
        /// <param name="outputDefinition">The output definition.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Instructions to control file deletion when delete user/workstep is invoked");
            }

            // All three flags are always written, even when false. That way a round trip keeps
            // every value explicit.
            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("true to delete all workstep documents (inside directories Deleted and History too), false to not delete related files of the workstep");
            }
            XmlUtils.WriteElement(writer, XmlDeleteWorkstepDocuments, this.DeleteWorkstepDocuments);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Specify whether to ignore errors while deleting the workstep-related files. Possible reasons for such errors: 1: File in use, cannot be deleted (e.g. a session is still open) 2: Security policies of the customer prevent the account from deleting the file");
            }
            XmlUtils.WriteElement(writer, XmlIgnoreFileDeleteErrorMessages, this.IgnoreFileDeleteErrorMessages);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Specify whether to accept a missing workstep with status 'not found' instead of returning a workstep not found error. e.g. A portal user was deleted and should not have workstep in the workstep storage, or the user is invalid in another portal instance and thus, does not have any workstep in the workstep storage.");
            }
            XmlUtils.WriteElement(writer, XmlAcceptMissingWorkstep, this.AcceptMissingWorkstep);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates an instance from an XML element
        /// </summary>
        /// <param name="root">Root element.</param>
        /// <returns></returns>
        public static DeleteWorkstepConfiguration FromXElement(XElement root)
        {
            if (root == null)
                return null;
            return new DeleteWorkstepConfiguration(root);
        }
    }
}

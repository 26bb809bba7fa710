/*
 * Describes how one named client behaves after a workstep ends and maps that to a ClientAction
 * element. The client name and three flags become attributes, and the action string becomes the
 * element text. FinishAction holds a list of these and calls AppendToDocument and FromXElement for
 * each entry.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class ClientAction : ConfigElement
    {
        #region constructors

        /// <summary>
        /// These defaults match the fallbacks FromXElement passes when the two attributes are
        /// missing, so a new instance and one parsed from an element without them agree.
        /// </summary>
        public ClientAction()
        {
            RemoveDocumentFromRecentDocumentList = false;
            CallClientActionOnlyAfterSuccessfulSync = true;
        }

        #endregion

        #region public members

        public bool RemoveDocumentFromRecentDocumentList { get; set; }
        public bool CallClientActionOnlyAfterSuccessfulSync { get; set; }
        public string ClientName { get; set; }
        public bool CloseApp { get; set; }
        public string Action { get; set; }

        #endregion

        #region Xml creation

        public const string XmlRoot = "ClientAction";
        private const string XmlAttrClientName = "clientName";
        private const string XmlAttrCloseApp = "closeApp";
        private const String XmlRemoveDocumentFromRecentDocumentList = "RemoveDocumentFromRecentDocumentList";
        private const String XmlCallClientActionOnlyAfterSuccessfulSync = "CallClientActionOnlyAfterSuccessfulSync";

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // These comments are written before the start element, so they end up as siblings
            // outside it rather than inside it.
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("A client action specifies the behavior of a specific client after a workstep is finished.");
                writer.WriteComment("'clientName': defines which client should implement this behavior. Predefined client names are: 'SIGNificant WSI', 'SIGNificant iPadApp' and 'SIGNificant AndroidApp'. Any additional client name can be defined by the user.");
                writer.WriteComment("'closeApp': defines if the client should close after finish.");
                writer.WriteComment("'RemoveDocumentFromRecentDocumentList': if 1, the Document (Workstep) is removed from the document list, when the workstep has been successfully synced with the server.");
                writer.WriteComment("'CallClientActionOnlyAfterSuccessfulSync': if 1, the clientAction (Uri) is called, when the workstep has been synced with the server. if 0, the clientAction (Uri) is called, when the user pressed finish/reject - independently, if the server was reachable and returned ok.");
            }

            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString(XmlAttrClientName, ClientName);           
            // Flags are written as "1" or "0" rather than as true or false.
            writer.WriteAttributeString(XmlAttrCloseApp, CloseApp ? "1" : "0");
            writer.WriteAttributeString(XmlRemoveDocumentFromRecentDocumentList, RemoveDocumentFromRecentDocumentList ? "1" : "0");
            writer.WriteAttributeString(XmlCallClientActionOnlyAfterSuccessfulSync, CallClientActionOnlyAfterSuccessfulSync ? "1" : "0");
            // The action goes out as text content after all attributes. The attribute calls must
            // come first, because the writer cannot add attributes once content has started.
            writer.WriteString(Action);
            writer.WriteEndElement();
        }

        internal static ClientAction FromXElement(XElement root)
        {
            if (root != null)
            {
                return new ClientAction
                {
                    Action = root.Value,
                    ClientName = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrClientName),
                    CloseApp = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAttrCloseApp),
                    RemoveDocumentFromRecentDocumentList = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlRemoveDocumentFromRecentDocumentList, false) == true,
                    CallClientActionOnlyAfterSuccessfulSync = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlCallClientActionOnlyAfterSuccessfulSync, true) == true
                };
            }

            return null;
        } 
        #endregion
    }
}

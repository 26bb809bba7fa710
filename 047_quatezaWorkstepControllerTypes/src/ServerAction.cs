/*
 * Models what the server runs when a workstep finishes, as the action text plus a flag for whether
 * the client waits for it. AppendToDocument writes an element whose callSynchronous attribute
 * holds "1" or "0" and whose text is Action. FromXElement reads that shape back.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class ServerAction : ConfigElement
    {
        public const String XmlRoot = @"ServerAction";

        private const String XmlFinishActionServerSynchronos = @"callSynchronous";

        public Boolean CallSynchronous { get; set; }

        public String Action { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // These comments are written before the start element, so in the output they precede
            // ServerAction as siblings.
            if(outputDefinition.AddXmlComments)
                writer.WriteComment("Configure the action done by the server when the workstep is finished.");
            if (outputDefinition.AddXmlComments)
                writer.WriteComment("Attribute 'callSynchronous' whether the server should call that " +
                    "action before returning to the client which called FinishWorkstep. Possible values: "+
                    "'1' the server does not return until the action is completed. This may cause long waiting times for the client " +
                    "in case of timeouts or other errors, '0' the server returns to the client and calls the action afterwards. "+
                    "This may cause problems if the client finish action depends on the server finish action to be already completed");
            writer.WriteStartElement(XmlRoot);
            // For example, CallSynchronous true produces callSynchronous="1".
            writer.WriteAttributeString(XmlFinishActionServerSynchronos, CallSynchronous ? "1" : "0");
            writer.WriteString(Action);
            writer.WriteEndElement();
        }

        internal static ServerAction FromXElement(XElement root)
        {
            // Unlike ResourceUris.FromXElement, the element name is not checked, and a null root
            // yields null. A missing attribute falls back to the false default passed here.
            return (root != null) ? new ServerAction()
            {
                Action = root.Value,
                CallSynchronous = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlFinishActionServerSynchronos, false)
            } : null;
        }
    }
}

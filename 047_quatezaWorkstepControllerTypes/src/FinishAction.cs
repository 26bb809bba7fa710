/*
 * Groups the server action and the client actions for a finished workstep under one FinishAction
 * element. AppendToDocument writes the server part only for manager or creator output, but writes
 * the client actions for every output. FromXElement rebuilds both from the element's children.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class FinishAction : ConfigElement
    {
        public ServerAction ServerAction { get; set; }
        public List<ClientAction> ClientActions { get; set; }

        #region Xml creation

        public const String XmlRoot = "FinishAction";

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Configure the actions done by the server and by the clients when the workstep is finished.");
            }

            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.IsManagerOrCreator)
            {
                ServerAction?.AppendToDocument(writer, outputDefinition);
            }

            // A null list writes no client actions. Entries in the list must not be null, since
            // each one is called directly.
            if (ClientActions != null)
            {
                foreach (ClientAction clientAction in ClientActions)
                {
                    clientAction.AppendToDocument(writer, outputDefinition);
                }
            }

            writer.WriteEndElement();
        }

        public static FinishAction FromXElement(XElement root)
        {
            if (root == null)
                return null;

            var finishAction = new FinishAction
            {
                ServerAction = ServerAction.FromXElement(root.Element("ServerAction")),
                ClientActions = new List<ClientAction>()
            };

            // Only direct children named ClientAction are read, in document order. The list is
            // always created, so a parsed FinishAction has an empty list rather than null when
            // there are none.
            foreach (var clientActionElement in root.Elements(ClientAction.XmlRoot))
            {
                if (clientActionElement != null)
                {
                    finishAction.ClientActions.Add(ClientAction.FromXElement(clientActionElement));
                }
            }

            return finishAction;
        }

        #endregion
    }
}

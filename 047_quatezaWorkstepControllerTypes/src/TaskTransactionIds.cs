/*
 * Holds a mapping from task id to the transaction id sent for it. Converts it to and from a
 * TaskTransactionIds element with one Task child per entry, carrying TaskId and TransactionId
 * attributes.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class TaskTransactionIds: ConfigElement
    {
        public const string XmlRoot = "TaskTransactionIds";
        /// <summary>
        /// Initialized non-null so AppendToDocument can enumerate it on a freshly constructed
        /// instance.
        /// </summary>
        public Dictionary<string, string> Mapping { get; set; } = new Dictionary<string, string>();

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            #region Comment
            if (outputDefinition.AddXmlComments)
            {

                writer.WriteComment("List of taskIds for which transactionIds were sent.");
            }
            #endregion

            writer.WriteStartElement(XmlRoot);
                foreach (KeyValuePair<string, string> task in Mapping)
                {
                    #region Comment
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("Single task.");
                        writer.WriteComment("Attribute TaskId: The taskId for which the transaction code was sent.");
                        writer.WriteComment("Attribute TransactionId: The transactionId sent.");
                    }
                    #endregion
                    writer.WriteStartElement("Task");
                        writer.WriteAttributeString("TaskId", task.Key);
                        writer.WriteAttributeString("TransactionId", task.Value);
                    writer.WriteEndElement();
                }
            writer.WriteEndElement();
        }

        /// <summary>
        /// A null root yields an empty mapping rather than null. Each Task child becomes one entry,
        /// and Dictionary.Add throws when two children carry the same TaskId.
        /// </summary>
        public static TaskTransactionIds FromXml(XElement root)
        {
            TaskTransactionIds taskTransactionIds = new TaskTransactionIds() { Mapping = new Dictionary<string, string>() };
            if (root != null)
            {
                var taskNodes = root.Elements("Task");
                foreach (var node in taskNodes)
                {
                    taskTransactionIds.Mapping.Add(WorkstepConfigurationParser.GetAttributeValue(node, "TaskId"), WorkstepConfigurationParser.GetAttributeValue(node, "TransactionId"));
                }
            }
            return taskTransactionIds;
        }

    }
}

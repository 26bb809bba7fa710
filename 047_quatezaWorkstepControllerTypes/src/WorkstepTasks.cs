using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using static quateza.WorkstepController.Types.Enums;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Configures all tasks to be done until a workstep is finished.
    /// </summary>
    public class WorkstepTasks : ConfigElement
    {
        public const string XmlRoot = "WorkstepTasks";
        public const string XmlSequenceMode = "SequenceMode";
        private const string XmlOriginalSequenceMode = "originalSequenceMode";

        public WorkstepTasks()
        {
            // This matches the fallback FromXElement uses for a missing or empty SequenceMode
            // attribute.
            SequenceMode = SequenceMode.SequenceOnlyRequiredTasks;
            Tasks = new List<Task>();
        }

        /// <summary>
        /// A list of all tasks to be done
        /// </summary>
        public List<Task> Tasks { get; set; }

        /// <summary>
        /// Defines if the tasks are required to be done in sequence.
        /// 
        /// SequenceModes supported: 
        /// - NoSequenceEnforced (all tasks can be done in any sequence)
        /// - SequenceOnlyRequiredTasks (only required tasks enforce a sequence, all tasks after a required tasks are disbaled until the required task is completed, all tasks prior to a required task are disabled as soon as the required task is completed, only form filling tasks stay enabled as some fields can be changed afterwards)
        /// - SequenceEnforced (all tasks enforce a sequence, all tasks after a required tasks are disbaled until the required task is completed, all tasks prior to any required or optional task are disabled as soon as this task is completed, form filling tasks are disabled as well)
        /// 
        /// </summary>
        public SequenceMode SequenceMode { get; set; }

        /// <summary>
        /// Appends the XmlRoot Node
        /// </summary>
        /// <param name="writer"></param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // outputDefinition must not be null; it is dereferenced before anything is written.
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Define tasks for the workstep");

                // WriteComment throws on text that contains "--" or ends in "-".
                writer.WriteComment("SequenceModes supported: " +
                                    "NoSequenceEnforced (all tasks can be done in any sequence), " +
                                    "SequenceOnlyRequiredTasks (only required tasks enforce a sequence, all tasks after a required tasks are disbaled until the required task is completed, all tasks prior to a required task are disabled as soon as the required task is completed, only form filling tasks stay enabled as some fields can be changed afterwards), " +
                                    "SequenceEnforced (all tasks enforce a sequence, all tasks after a required tasks are disbaled until the required task is completed, all tasks prior to any required or optional task are disabled as soon as this task is completed, form filling tasks are disabled as well)");
            }

            writer.WriteStartElement(XmlRoot);
            // The attribute must follow WriteStartElement directly and come before any task
            // element, or XmlWriter throws. Enum.GetName returns null for a value that is not a
            // defined member.
            writer.WriteAttributeString(XmlSequenceMode, Enum.GetName(typeof(SequenceMode), SequenceMode));

            // A null list still produces a WorkstepTasks element carrying the attribute. Reading
            // it back gives an empty list, not null.
            if (Tasks == null)
            {
                writer.WriteEndElement();
                return;
            }

            // Write all tasks here
            foreach (var x in Tasks)
            {
                // Tasks are written in list order and read back in document order, so the order
                // the sequence modes depend on survives a round trip.
                x.AppendToDocument(writer, outputDefinition);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates the workstep tasks from the provided XML element
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        public static WorkstepTasks FromXElement(XElement root)
        {
            // Check if root is null, then return null
            if (root == null)
                return null;

            var workstepTasks = new WorkstepTasks();

            // Parse sequence attribute
            var sequenceAttribute = root.Attribute(XmlSequenceMode);
            // A missing attribute and an empty value both fall back to SequenceOnlyRequiredTasks.
            // Any other value is passed to EnumParse.
            if (sequenceAttribute != null && !string.IsNullOrEmpty(sequenceAttribute.Value))
            {
                workstepTasks.SequenceMode = (SequenceMode)WorkstepConfigurationParser.EnumParse(typeof(SequenceMode),
                    sequenceAttribute.Value, true);
            }
            else
            {
                workstepTasks.SequenceMode = SequenceMode.SequenceOnlyRequiredTasks;
            }

            workstepTasks.Tasks = new List<Task>();

            // Only direct children named exactly "Task" are taken (XML names are case-sensitive);
            // other children are ignored.
            var taskElements = root.Elements("Task").Where(xElement => xElement != null);

            foreach (var x in taskElements)
            {
                workstepTasks.Tasks.Add(Task.FromXElement(x));
            }

            return workstepTasks;
        }
    }
}

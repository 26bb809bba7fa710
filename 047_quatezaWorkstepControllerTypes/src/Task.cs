/*
 * Represents one workstep task as XML and converts it in both directions. AppendToDocument writes
 * a Task element whose attributes depend on the OutputDefinition. The static FromXElement rebuilds
 * a Task from such an element and supplies defaults for absent attributes. Several attributes are
 * written only for manager output: internalCompleted, originalEnabled, disabledByOptionalDocument
 * and the concerned document list. A task read back from non-manager output therefore loses them
 * and gets the parser defaults. DocRefNumber and InternalAllConcernedDocRefNumbers share state:
 * the setter of the first replaces the second, so the order of assignment decides the final list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// The string constants are the attribute names shared by the writer and the reader, so
    /// renaming one changes the XML format both when writing and when reading.
    /// </summary>
    public class Task : ConfigElement
    {
        public const string XmlRoot = "Task";
        private const string XmlAttrEnabled = "enabled";
        private const string XmlAttrCompleted = "completed";
        private const string XmlAttrRequired = "required";
        private const string XmlAttrDisplayName = "displayName";
        private const string XmlAttrAdditionalInfo = "additionalInformation";
        public const string XmlAttrCompletedAt = "completedDataTime";
        private const string XmlFinishPercentage = "finishPercentage";
        private const string XmlBioServerRequestId = "biometricServerRequestId";
        private const string XmlAttrInternalCompleted = "internalCompleted";
        private const string XmlAttrOriginalEnabled = "originalEnabled";
        private const string XmlAttrDisabledByOptionalDocument = "disabledByOptionalDocument";
        private const string XmlAttrInternalAllConcernedDocRefNumbers = "internalAllConcernedDocRefNumbersList";
        private const string XmlAllRequiredFieldsFilledOnWorkstepCreation = "allRequiredFieldsFilledOnWorkstepCreation";
        /// <summary>
        /// Backing value of DocRefNumber, kept apart because its setter has a side effect on
        /// InternalAllConcernedDocRefNumbers.
        /// </summary>
        private int _docRefNumber;

        /// <summary>
        /// A new task is enabled and refers to document 1. Assigning DocRefNumber last replaces the
        /// empty list created just before it with the single-entry list {1}.
        /// </summary>
        public Task()
        {
            Enabled = true;
            InternalAllConcernedDocRefNumbers = new List<int>();
            DocRefNumber = 1;
        }

        /// <summary>
        /// The writer emits the member name through Enum.GetName, so the names, not the numbers,
        /// form the XML value. No member has the value 16.
        /// </summary>
        public enum TaskTypes
        {
            AddAndSignField = 0,
            SignField = 1,
            AddAttachment = 2,
            AppendPages = 3,
            PrepareInstantField = 4,
            PrepareSignFieldField = 5,
            FinishSignature = 6,
            FinishWorkstep = 7,
            RejectWorkstep = 8,
            UndoLastStep = 9,
            AddFreeHandAnnotation = 10,
            AddTypewriterAnnotation = 11,
            FillFormsGroup = 12,
            ConfirmReading = 13,
            AddAdhocAttachment = 14,
            AppendAdhocPages = 15,
            ReadAgreement = 17,
            PrepareStampingField = 18,
            AddAndStampField = 19,
            AddPictureAnnotation = 20,
            AdhocRotatingPages = 21,
            DisablePolicyAndValidityChecks = 22,
            EnablePolicyAndValidityChecks = 23,
            SetFormFieldsToReadOnly = 24,
            AppendTasksToWorkstep = 25,
            AppendFileToWorkstep = 26,
            SetOptionalDocumentState = 27,
            ColorizeForms = 28,
            FinalizeAction = 29,
            SignPkcs7 = 30,
            PrepareSignPkcs7Field = 31,
            FinishPkcs7Signature = 32,
            /// <summary>
            /// Has no explicit value, so the compiler assigns 33 here and 34 to AppendDatafield,
            /// continuing from FinishPkcs7Signature = 32.
            /// </summary>
            AppendFile,
            AppendDatafield
        }

        public bool Enabled { get; set; }

        /// <summary>
        /// Null means unset. A value is written only when non-null and only for manager output.
        /// </summary>
        public bool? OriginalEnabled { get; set; }

        public bool Completed { get; set; }

        public bool Required { get; set; }

        public string Id { get; set; }

        public string DisplayName { get; set; }

        public string AdditionalInfo { get; set; }

        public TaskTypes Type { get; set; }

        /// <summary>
        /// Kept apart from Completed; it is serialized only for manager output and only when true.
        /// </summary>
        public bool InternalCompleted { get; set; }

        public int FinishPercentage { get; set; }

        public bool AllRequiredFieldsFilledOnWorkstepCreation { get; set; }

        /// <summary>
        /// Setting any value other than -1 resets InternalAllConcernedDocRefNumbers to a list
        /// holding just that value, so DocRefNumber = 4 gives {4}. Setting -1 keeps whatever list
        /// is already there, which lets one task refer to several documents.
        /// </summary>
        public int DocRefNumber
        {
            get => _docRefNumber;
            set
            {
                _docRefNumber = value;
                if(value != -1)
                    InternalAllConcernedDocRefNumbers = new List<int>() { value };
            }
        }

        public string BioServerRequestId { get; set; }

        public DateTime? CompletedAt { get; set; }

        public bool DisabledByOptionalDocument { get; set; }

        /// <summary>
        /// Serialized for managers as a '#'-joined string such as "4#2#3", and split back into
        /// numbers by FromXElement.
        /// </summary>
        public List<int> InternalAllConcernedDocRefNumbers { get; set; }

        public string BatchId { get; set; }

        /// <summary>
        /// Writes the optional XML comments, then one Task element carrying every value as an
        /// attribute. Booleans are written as '1' or '0'.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            #region Comment

            // These comments are written before WriteStartElement, so they appear as siblings in
            // front of the Task element, not inside it.
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("A single task. This tag can occur more than once");
                writer.WriteComment("Attribute 'enabled' Is the task enabled or not. Possible Values: '1' the client can perform this task, '0' the task cannot be performed at the moment");
                writer.WriteComment("Attribute 'completed' Is the task completed or not. Possible Values: '1' the task is already completed, '0' the task is not yet completed");
                writer.WriteComment("Attribute 'required' Is the task required or not. Possible Values: '1' the client has to perform this task, '0' the task is optional");
                writer.WriteComment("Attribute 'id' The id of the task.");
                writer.WriteComment("Attribute 'DocRefNumber' The docRefNumber of the task. In case of a FormFilling task the DocRefNumber can either be a single document or if -1 is defined, the FormFilling task may refer to multiple documents defined in the task config.");
                writer.WriteComment("Attribute 'displayName' The display name for the task");
                writer.WriteComment("Attribute 'additionalInformation' Additional information for the client");
                writer.WriteComment("Attribute 'type' The task type. Possible values: 'SignField' the taskId has to be present in signatureTemplate as well, 'AddAttachment', " +
                    "'AppendPages', 'FillFormsGroup' the taskId has to be a reference to a forms group, 'ConfirmReading' the taskId has to be a reference to a ReadingTask, 'ReadAgreement', " +
                    "'AddPictureAnnotation' the taskId has to be present in the PictureAnnotationTaskInfo as well, " +
                    string.Format(string.Format("'{0}' the taskId has to be a reference to a predefined {1}", Task.TaskTypes.AddTypewriterAnnotation, "typewriterAnnotation"), Task.TaskTypes.AddTypewriterAnnotation, "typewriterAnnotation"));
                writer.WriteComment("Attribute 'completedDataTime' If the task is completed the server date time the task was completed at in UTC.");
                writer.WriteComment("Attribute 'batchId' Defines multiple tasks which can be executed as a batch (e.g. signatures which accept same data)");
            }
            #endregion
            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString(XmlAttrEnabled, Enabled ? "1" : "0");
            writer.WriteAttributeString(XmlAttrCompleted, Completed ? "1" : "0");
            // Written only for managers and only when true, so the value is always '1' when
            // present. When it is absent, the reader defaults to false.
            if (outputDefinition.IsManager && InternalCompleted)
            {
                writer.WriteAttributeString(XmlAttrInternalCompleted, InternalCompleted ? "1" : "0");
            }
            writer.WriteAttributeString(XmlAttrRequired, Required ? "1" : "0");
            // A null or empty Id omits the attribute entirely.
            if (!String.IsNullOrEmpty(Id))
            {
                writer.WriteAttributeString("id", Id);
            }

            writer.WriteAttributeString(XmlAttrDisplayName, DisplayName);
            // Written even when it is -1, so a multi-document task keeps its -1 marker through a
            // write and read.
            writer.WriteAttributeString("DocRefNumber", XmlConvert.ToString(DocRefNumber));

            if (!String.IsNullOrEmpty(AdditionalInfo))
            {
                writer.WriteAttributeString(XmlAttrAdditionalInfo, AdditionalInfo);
            }
            // The enum name, such as 'SignField' for value 1, is what FromXElement parses back
            // into Type.
            writer.WriteAttributeString("type", Enum.GetName(typeof(TaskTypes), Type));

            if (CompletedAt != null)
            {
                // Written in XmlDateTimeSerializationMode.Utc, the same mode FromXElement uses
                // when reading it.
                writer.WriteAttributeString(XmlAttrCompletedAt, XmlConvert.ToString(CompletedAt.Value, XmlDateTimeSerializationMode.Utc));
            }

            // Non-manager output always carries finishPercentage, even 0. Manager output omits it
            // when it is 0 or less, and the reader then defaults it to 0.
            if (!outputDefinition.IsManager || FinishPercentage > 0)
            {
                writer.WriteAttributeString(XmlFinishPercentage, FinishPercentage.ToString(CultureInfo.InvariantCulture));
            }
            if (!String.IsNullOrEmpty(BioServerRequestId))
            {
                writer.WriteAttributeString(XmlBioServerRequestId, BioServerRequestId);
            }

            if (outputDefinition.IsManager)
            {
                if (OriginalEnabled != null)
                {
                    writer.WriteAttributeString(XmlAttrOriginalEnabled, OriginalEnabled.Value ? "1" : "0");
                }
            }

            // As with internalCompleted, the attribute appears only for managers and only with the
            // value '1'.
            if (outputDefinition.IsManager && DisabledByOptionalDocument)
            {
                writer.WriteAttributeString(XmlAttrDisabledByOptionalDocument, DisabledByOptionalDocument ? "1" : "0");
            }

            if (outputDefinition.IsManager)
            {
                // Joins with '#', so {4, 2, 3} becomes "4#2#3", the format FromXElement splits on.
                writer.WriteAttributeString(XmlAttrInternalAllConcernedDocRefNumbers, String.Join("#", InternalAllConcernedDocRefNumbers.ToArray()));
                writer.WriteAttributeString(XmlAllRequiredFieldsFilledOnWorkstepCreation, AllRequiredFieldsFilledOnWorkstepCreation ? "1" : "0");
            }

            // A whitespace-only BatchId is treated as absent.
            if (!string.IsNullOrWhiteSpace(BatchId))
            {
                writer.WriteAttributeString("batchId", BatchId);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns null for a null element. Otherwise absent attributes get defaults: enabled true,
        /// DocRefNumber 1, finishPercentage 0, and completed, required and the other flags false.
        /// </summary>
        public static Task FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            // DocRefNumber is assigned inside this initializer, so its setter has already set the
            // concerned list before the explicit list attribute is read below. The list becomes
            // {DocRefNumber}, or stays the constructor's {1} when the value is -1.
            Task task = new Task
            {
                Enabled = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAttrEnabled, true),
                Completed = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAttrCompleted, false),
                InternalCompleted = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAttrInternalCompleted, false),
                Required = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAttrRequired, false),
                Id = WorkstepConfigurationParser.GetAttributeValue(root, "id"),
                DisplayName = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrDisplayName),
                AdditionalInfo = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrAdditionalInfo, ""),
                Type = (Task.TaskTypes)WorkstepConfigurationParser.EnumParse(typeof(TaskTypes), WorkstepConfigurationParser.GetAttributeValue(root, "type"), true),
                FinishPercentage = WorkstepConfigurationParser.GetAttributeIntValue(root, XmlFinishPercentage, 0),
                DocRefNumber = WorkstepConfigurationParser.GetAttributeIntValue(root, "DocRefNumber", 1),
                BioServerRequestId = WorkstepConfigurationParser.GetAttributeValue(root, XmlBioServerRequestId, null),
                DisabledByOptionalDocument = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAttrDisabledByOptionalDocument, false),
                AllRequiredFieldsFilledOnWorkstepCreation = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAllRequiredFieldsFilledOnWorkstepCreation, false),
                BatchId = WorkstepConfigurationParser.GetAttributeValue(root, "batchId", null)
            };

            // OriginalEnabled is set only when the attribute is present and non-empty. Otherwise
            // it stays null and is not written back.
            String originalEnabled = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrOriginalEnabled, "");
            if (!string.IsNullOrEmpty(originalEnabled))
            {
                task.OriginalEnabled = WorkstepConfigurationParser.GetBoolValue(originalEnabled);
            }

            // A missing or empty completedDataTime leaves CompletedAt null.
            String completedDataTime = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrCompletedAt, "");
            if (!String.IsNullOrEmpty(completedDataTime))
            {
                task.CompletedAt = XmlConvert.ToDateTime(completedDataTime, XmlDateTimeSerializationMode.Utc);
            }
            // internalAllConcernedDocRefNumbersList="4#2#3"
            String internalAllConcernedDocRefNumbers = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrInternalAllConcernedDocRefNumbers, "");
            // Runs after the initializer, so the stored list overrides the one produced by the
            // DocRefNumber setter. A blank attribute keeps the setter-made list.
            if (!String.IsNullOrWhiteSpace(internalAllConcernedDocRefNumbers))
            {
                task.InternalAllConcernedDocRefNumbers = new List<int>();
                // Empty pieces are dropped, non-integer entries are skipped, and repeats are kept
                // once in first-seen order, so "4#4#x##2" yields {4, 2}.
                String[] allDocRefNumbersSplit = internalAllConcernedDocRefNumbers.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String s in allDocRefNumbersSplit)
                {
                    int currDocRefNumber;
                    if (int.TryParse(s, out currDocRefNumber))
                    {
                        if (!task.InternalAllConcernedDocRefNumbers.Contains(currDocRefNumber))
                        {
                            task.InternalAllConcernedDocRefNumbers.Add(currDocRefNumber);
                        }
                    }
                }
            }

            return task;
        }

    }
}

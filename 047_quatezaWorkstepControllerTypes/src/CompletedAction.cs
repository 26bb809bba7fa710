/*
 * Records one finished task: its type, the temporary file ids and document reference numbers it
 * touched, the configuration id, and a few optional signing details. It is built either from
 * values or from an XElement. AppendToDocument writes the same data back as attributes only, so
 * the caller must have opened an element and not yet written content. Lists travel as '#'-joined
 * strings in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class CompletedAction
    {
        #region properties

        private const String XmlFileId = "temporaryFileId";
        private const String XmlActualConfigId = "actualConfigId";
        private const String XmlType = "type";
        private const String XmlBioServerRequestId = "biometricServerRequestId";
        private const String XmlIncludeRevocationInfoFailed = "includeRevocationInfoFailed";
        private const String XmlSigTypeId = "sigTypeId";

        public Task.TaskTypes Type { get; private set; }
        public List<String> FileIds { get; private set; }
        public List<int> DocRefNumbers { get; private set; }
        public string PreparedSignatureId { get; set; }
        public String ActualConfigId { get; private set; }

        public String BioServerRequestId { get; set; }
        public bool IncludeRevocationInfoFailed { get; set; }
        public String SigTypeId { get; set; }

        #endregion

        #region constructors

        public CompletedAction() { }

        public CompletedAction(Task.TaskTypes type, String fileId, String actualConfigId, int docRefNumber)
        {
            Type = type;
            // A null or empty fileId gives an empty list, and a docRefNumber of -1 means no
            // reference, so both lists start empty instead of holding a placeholder.
            FileIds = string.IsNullOrEmpty(fileId) ? new List<string>() : new List<String> { fileId };
            ActualConfigId = actualConfigId;
            DocRefNumbers = docRefNumber == -1 ? new List<int>() : new List<int> { docRefNumber };
        }

        public CompletedAction(Task.TaskTypes type, List<String> fileIds, String actualConfigId, List<int> docRefNumbers)
        {
            Type = type;
            // The caller's lists are kept by reference, so later changes to them show in this
            // object.
            FileIds = fileIds;
            ActualConfigId = actualConfigId;
            DocRefNumbers = docRefNumbers;
        }

        public CompletedAction(XElement root)
        {
            if (root != null)
            {
                // Enum.Parse ignores case here and throws when the type name matches no TaskTypes
                // member.
                Type = (Task.TaskTypes)Enum.Parse(typeof(Task.TaskTypes), WorkstepConfigurationParser.GetAttributeValue(root, XmlType), true);
                FileIds = WorkstepConfigurationParser.GetAttributeValue(root, XmlFileId).Split(new[] { "#" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                ActualConfigId = WorkstepConfigurationParser.GetAttributeValue(root, XmlActualConfigId);
                // "1" is the fallback when DocRefNumber is missing. "2#5" parses to [2, 5], and a
                // non-numeric piece makes int.Parse throw.
                string docRefNumberString = WorkstepConfigurationParser.GetAttributeValue(root, "DocRefNumber", "1");
                DocRefNumbers = docRefNumberString.Split(new[] { "#" }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                PreparedSignatureId = WorkstepConfigurationParser.GetAttributeValue(root, "id");
                BioServerRequestId = WorkstepConfigurationParser.GetAttributeValue(root, XmlBioServerRequestId, null);
                IncludeRevocationInfoFailed = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlIncludeRevocationInfoFailed, false) == true;
                SigTypeId = WorkstepConfigurationParser.GetAttributeValue(root, XmlSigTypeId, null);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// FileIds and DocRefNumbers must be set, since string.Join throws on a null list. The
        /// parameterless constructor and the null-root path of the XElement constructor leave both
        /// null.
        /// </summary>
        public void AppendToDocument(XmlWriter writer)
        {
            writer.WriteAttributeString(XmlType, Enum.GetName(typeof(Task.TaskTypes), Type));
            writer.WriteAttributeString(XmlFileId, string.Join("#", FileIds));
            writer.WriteAttributeString(XmlActualConfigId, ActualConfigId);
            var docRefNumberString = string.Join("#", DocRefNumbers);
            writer.WriteAttributeString("DocRefNumber", docRefNumberString);

            writer.WriteAttributeString("id", PreparedSignatureId);
            // The two optional ids are left out when null or empty, while id and
            // includeRevocationInfoFailed are always written.
            if (!string.IsNullOrEmpty(BioServerRequestId))
                writer.WriteAttributeString(XmlBioServerRequestId, BioServerRequestId);

            if (!string.IsNullOrEmpty(SigTypeId))
                writer.WriteAttributeString(XmlSigTypeId, SigTypeId);

            WorkstepConfigurationParser.WriteAttribute(writer, XmlIncludeRevocationInfoFailed, IncludeRevocationInfoFailed);
        }

        #endregion
    }
}

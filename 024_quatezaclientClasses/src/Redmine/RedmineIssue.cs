using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace quateza.client.Classes.Redmine {
    /// <summary>
    /// An issue to file with the tracker; attachments are uploaded and referenced while its XML is
    /// built.
    /// </summary>
    public class RedmineIssue {
        /// <summary>
        /// The priorities available in Redmine.
        /// </summary>
        public enum PriorityEnum {
            /// <summary>
            /// These numbers are sent as ids to the tracker, so each value must match the id
            /// configured there, not just be distinct.
            /// </summary>
            Normal = 4,
            Critical = 6,
        }

        /// <summary>
        /// The tracker available in Redmine.
        /// </summary>
        public enum TrackerEnum {
            Support = 4,
            Feedback = 10,
        }

        /// <summary>
        /// The states available in Redmine.
        /// </summary>
        public enum StatusEnum {
            New = 1,
        }

        /// <summary>
        /// Gets or sets the attachments.
        /// </summary>
        public IList<RedmineAttachment> Attachments { get; set; }

        /// <summary>
        /// The subject of the issue.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// The priority of the issue.
        /// </summary>
        public PriorityEnum Priority { get; set; }

        /// <summary>
        /// The kind of the issue.
        /// </summary>
        public TrackerEnum Tracker { get; set; }

        /// <summary>
        /// The description of the issue.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The state of the issue.
        /// </summary>
        public StatusEnum Status { get; set; }

        /// <summary>
        /// Creates a new instance of <see cref="RedmineIssue"/>
        /// </summary>
        /// <param name="subject">The subject of the issue.</param>
        public RedmineIssue(string subject) {
            // An empty subject is rejected as well as null, both reported as
            // ArgumentNullException.
            if (string.IsNullOrEmpty(subject)) {
                throw new ArgumentNullException(StringResolver.GetString(-746575705));
            }

            // Defaults give a new feedback issue of normal priority unless the caller changes
            // them.
            Status = StatusEnum.New;
            Priority = PriorityEnum.Normal;
            Tracker = TrackerEnum.Feedback;
            Attachments = new List<RedmineAttachment>();
            Subject = subject;
        }

        /// <summary>
        /// Posts the issue to Redmine.
        /// </summary>
        /// <param name="settings">The <see cref="RedmineSettings"/> instance containing all necessary settings and credentials..</param>
        /// <returns>The response of the Redmine.</returns>
        public XmlDocument Post(RedmineSettings settings) {
            // Building the XML already uploads any pending attachments, so a failure here can
            // leave uploaded files with no issue referencing them.
            var xml = ToXml(settings);
            return settings.Post(settings.ReportUri, StringResolver.GetString(-746575726), Encoding.UTF8.GetBytes(xml));
        }

        /// <summary>
        /// Serializes the instance into XML representation.
        /// </summary>
        /// <param name="settings">The <see cref="RedmineSettings"/> instance containing all necessary settings and credentials..</param>
        /// <returns>The instance as XML string representation.</returns>
        public string ToXml(RedmineSettings settings) {
            using (var ms = new MemoryStream()) {
                // UTF8Encoding(false) keeps a byte order mark out of the buffer, so the decoded
                // string and the bytes posted start directly with the XML.
                var xws = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
                using (var writer = XmlWriter.Create(ms, xws)) {
                    writer.WriteStartElement(StringResolver.GetString(-746574984));
                    writer.WriteElementString(StringResolver.GetString(-746574988), XmlConvert.ToString(settings.ProjectId));
                    writer.WriteElementString(StringResolver.GetString(-746575003), Subject);
                    // Written even when Description is null; XmlWriter then emits an empty
                    // element.
                    writer.WriteElementString(StringResolver.GetString(-746575678), Description);
                    writer.WriteElementString(StringResolver.GetString(-746575021), XmlConvert.ToString((int)Priority));
                    writer.WriteElementString(StringResolver.GetString(-746575035), XmlConvert.ToString((int)Tracker));
                    writer.WriteElementString(StringResolver.GetString(-746575050), XmlConvert.ToString((int)Status));

                    // A null or empty list writes no attachment element at all.
                    if (Attachments != null && Attachments.Count > 0) {
                        writer.WriteStartElement(StringResolver.GetString(-746575066));
                        writer.WriteAttributeString(StringResolver.GetString(-746575084), StringResolver.GetString(-746575089));
                        foreach (var item in Attachments) {
                            item.AppendToXml(writer, settings);
                        }

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                // Read only after the writer is disposed, which flushes its buffered output into
                // the stream; reading earlier could return truncated XML.
                var resultBytes = ms.ToArray();
                return Encoding.UTF8.GetString(resultBytes, 0, resultBytes.Length);
            }
        }
    }
}

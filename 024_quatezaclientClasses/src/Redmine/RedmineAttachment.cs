using System.Xml;

namespace quateza.client.Classes.Redmine {
    /// <summary>
    /// Holds one file for an issue; its bytes are uploaded once and the returned token is what the
    /// issue XML refers to.
    /// </summary>
    public class RedmineAttachment {
        /// <summary>
        /// The attachment as bytes.
        /// </summary>
        public byte[] Attachment { get; private set; }

        /// <summary>
        /// The name of the attachment.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The description of the attachment.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// A value indicating whether the attachment is uploaded already.
        /// </summary>
        public bool IsUploaded { get; private set; }

        /// <summary>
        /// The token of the attachment.
        /// </summary>
        public string Token { get; private set; }

        /// <summary>
        /// Creates a new instance of <see cref="RedmineAttachment"/>.
        /// </summary>
        /// <param name="attachment">The attachment as bytes.</param>
        /// <param name="name">The name of the attachment.</param>
        /// <param name="description">The (optional) description of the attachment.</param>
        public RedmineAttachment(byte[] attachment, string name, string description) {
            Attachment = attachment;
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Appends the attachment to the specified <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to append it to.</param>
        /// <param name="settings">The <see cref="RedmineSettings"/>.</param>
        public void AppendToXml(XmlWriter writer, RedmineSettings settings) {
            // Uploading happens lazily while the issue XML is written, so serializing the issue
            // performs network calls for every attachment not yet uploaded.
            if (!IsUploaded) {
                var loc = settings.Post(settings.AttachmentUri, StringResolver.GetString(-746575833), Attachment);
                Token = loc.SelectSingleNode(StringResolver.GetString(-746575866)).InnerText;
                // Set only after the token was read; if the post or lookup throws, the flag stays
                // false and the next serialization uploads again.
                IsUploaded = true;
            }

            // An empty token leaves the attachment out of the issue XML altogether, even though it
            // counts as uploaded and will not be posted again.
            if (IsUploaded && !string.IsNullOrEmpty(Token)) {
                writer.WriteStartElement(StringResolver.GetString(-746575638));
                writer.WriteElementString(StringResolver.GetString(-746575641), Token);
                writer.WriteElementString(StringResolver.GetString(-746575661), Name);
                // The description element is omitted when empty rather than written blank.
                if (!string.IsNullOrEmpty(Description)) {
                    writer.WriteElementString(StringResolver.GetString(-746575678), Description);
                }

                writer.WriteElementString(StringResolver.GetString(-746575692), StringResolver.GetString(-746575833));
                writer.WriteEndElement();
            }
        }
    }
}

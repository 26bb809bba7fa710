using System;
using System.IO;
using System.Net;
using System.Xml;
using quateza.Sdk.Utilities.Xml;

namespace quateza.client.Classes.Redmine {
    /// <summary>
    /// Collects Redmine settings.
    /// </summary>
    public sealed class RedmineSettings {
        /// <summary>
        /// Builds the single shared instance once per AppDomain; the private constructor keeps
        /// other code from creating a differently configured one.
        /// </summary>
        static RedmineSettings() {
            var instance = new RedmineSettings();
            // Sent as the project id in every issue, so it must name the target project in the
            // tracker.
            instance.ProjectId = 2;
            instance.Apikey = StringResolver.GetString(-746574853);
            instance.ReportUri = new Uri(StringResolver.GetString(-746574902));
            instance.AttachmentUri = new Uri(StringResolver.GetString(-746574975));
            RedmineSettings.Client = instance;
        }

        /// <summary>
        /// Gets the <see cref="RedmineSettings"/> instance containing all necessary settings and credentials.
        /// </summary>
        public static RedmineSettings Client { get; private set; }

        /// <summary>
        /// The project id of the Redmine issue tracker to which issues are to be reported.
        /// </summary>
        public int ProjectId { get; private set; }

        /// <summary>
        /// The <see cref="Uri"/> to which to upload messages.
        /// </summary>
        public Uri ReportUri { get; private set; }

        /// <summary>
        /// The <see cref="Uri"/> to which upload attachments.
        /// </summary>
        public Uri AttachmentUri { get; private set; }

        /// <summary>
        /// Key used for API Access to your Redmine site.
        /// </summary>
        internal string Apikey {get; private set; }

        private RedmineSettings() {
        }

        /// <summary>
        /// Posts content to the given URI as XML.
        /// </summary>
        /// <param name="uri">The <see cref="Uri"/> to upload the content to.</param>
        /// <param name="contentType">The content type of the request.</param>
        /// <param name="content">The content to post.</param>
        /// <returns>The response as XML.</returns>
        public XmlDocument Post(Uri uri, string contentType, byte[] content) {
            // Each call makes a fresh request carrying the API key header, so uploads and issue
            // posts authenticate independently.
            WebRequest request = WebRequest.Create(uri);
            request.Headers.Add(StringResolver.GetString(-746575267), Apikey);
            request.Method = StringResolver.GetString(-746575291);
            request.ContentType = contentType;
            // The length must equal the bytes written below, or the request fails when the stream
            // is closed.
            request.ContentLength = content.Length;

            using (var reqstrm = request.GetRequestStream()) {
                reqstrm.Write(content, 0, content.Length);
            }

            // Disposing the response closes its stream once the document is loaded; a non-success
            // status makes GetResponse throw WebException instead of returning.
            using (var response = request.GetResponse()) {
                return SafeXmlDocument.FromStream(response.GetResponseStream(), false);
            }
        }
    }
}

/*
 * Opens a pre-filled mailto link for reporting a problem. The subject carries the build version
 * and hash, the OS version and platform, the user's domain and name, and the license check state.
 */
namespace quateza.client.Classes.Utils
{
    using System;
    using System.Diagnostics;
    using System.Text;

    public static class IssueReport
    {
        #region Class Methods

        public static void SendIssueReportMail()
        {
            var sb = new StringBuilder();
            sb.Append('v'); //we use this explicit character to indicate this as version information
            sb.Append(ClientConstants.ProductVersionBuild);
            sb.Append(" (");
            sb.Append(ClientConstants.GitHash);
            sb.Append(')');
            sb.Append("; ");
            sb.Append(Environment.OSVersion.VersionString);
            sb.Append(" (");
            sb.Append(Environment.OSVersion.Platform);
            sb.Append(')');
            sb.Append("; ");
            sb.Append(Environment.UserDomainName);
            sb.Append('\\');
            sb.Append(Environment.UserName);
            sb.Append("; ");
            sb.Append("LIC{");
            // A failing license check must not stop the report, so any exception from it is
            // written as ERR.
            try
            {
                LicenseCheck licTest = LicenseCheck.Perform(ClientConstants.FileLicense, true);
                sb.Append(licTest.State);
            }
            catch
            {
                sb.Append("ERR");
            }
            sb.Append("; ");
            sb.Append('-');
            sb.Append("; ");
            sb.Append("]");

            string str = "mailto:helpdesk@vendor.example?subject=[Client-v" + sb;

            // The finished link is cut to 2000 characters before it is passed to Process.Start.
            if (str.Length > 2000)
            {
                str = str.Substring(0, 2000);
            }

            Process.Start(str);
        }

        #endregion
    }
}

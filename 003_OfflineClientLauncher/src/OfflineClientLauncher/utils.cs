using System;
using System.Diagnostics;
using System.IO;

namespace OfflineClientLauncher
{
    public static class utils
    {
        /// <summary>
        /// Path of the file in the folder, with the characters a file name can't hold dropped. An
        /// existing file is not avoided. Nothing left of the name gives an empty string.
        /// </summary>
        public static string GetSafeFileName ( string file_name, string folder_path )
        {
            string safe_name = string.Concat(file_name.Split(Path.GetInvalidFileNameChars())).Trim();
            if (safe_name.Length == 0)
            {
                return string.Empty;
            }
            return Path.Combine(folder_path, safe_name);
        }

        /// <summary>
        /// Starts the browser on the launcher page, which lies at launcher_path_rel below the
        /// folder of the data file, and hands it the data file's URL as the query parameter
        /// "data". Without a launcher page the browser opens the data file itself.
        /// </summary>
        public static void SendDataResolutionAndStartBrowser ( string browser_exe, string data_file_path, string launcher_path_rel )
        {
            string data_url = new Uri(data_file_path).AbsoluteUri;
            string url = data_url;
            if (!string.IsNullOrEmpty(launcher_path_rel))
            {
                string launcher_path = Path.Combine(Path.GetDirectoryName(data_file_path), launcher_path_rel);
                url = new Uri(launcher_path).AbsoluteUri + "?data=" + Uri.EscapeDataString(data_url);
            }
            Process.Start(new ProcessStartInfo(browser_exe, "\"" + url + "\"") { UseShellExecute = false });
        }
    }
}

using System;
using System.IO;

namespace OfflineClientLauncher
{
    public static class BrowserUtils
    {
        // Chrome-based browsers, by the file names they are started with
        private static readonly string[] chrome_based_browsers = { "chrome.exe", "msedge.exe", "chrome", "google-chrome", "chromium", "chromium-browser" };

        /// <summary>
        /// The browser that a launch goes to is the first Chrome-based one found in the folders of
        /// PATH, so this is false when there is none.
        /// </summary>
        public static bool IsBrowserDefault ()
        {
            return BrowserPath().Length > 0;
        }

        /// <summary>
        /// Full path of the first Chrome-based browser in the folders of PATH, in their order, or an
        /// empty string.
        /// </summary>
        public static string BrowserPath ()
        {
            string path_var = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            foreach (string dir in path_var.Split(Path.PathSeparator))
            {
                if (dir.Trim().Length == 0)
                {
                    continue;
                }
                foreach (string browser_name in chrome_based_browsers)
                {
                    string browser_path = Path.Combine(dir.Trim(), browser_name);
                    if (File.Exists(browser_path))
                    {
                        return browser_path;
                    }
                }
            }
            return string.Empty;
        }
    }
}

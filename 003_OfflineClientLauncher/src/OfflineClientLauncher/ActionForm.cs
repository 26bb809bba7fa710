/*
 * Copies a downloaded data package into a document folder named by a launcher manifest and then
 * starts the default browser on it. All of the work runs in the constructor. It decodes two base64
 * UTF-8 paths from the arguments, reads `DocFolder` and an optional `RelativeLauncher` from the
 * manifest XML, and resolves `{{MY_DOCUMENTS}}`. It then copies the package into that folder and
 * removes the downloaded copy. When `BrowserUtils` reports a Chrome-based default browser, it
 * passes the browser path, the copied file and the relative launcher to
 * `utils.SendDataResolutionAndStartBrowser`. Once the main try block completes or its catch logs
 * an error, the process kills itself.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using log4net;

namespace OfflineClientLauncher
{
    /// <summary>
    /// A minimized form that stays out of the taskbar, so the constructor can run its steps without
    /// showing a usable window.
    /// </summary>
    public class ActionForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        private static readonly ILog logger = LogManager.GetLogger(typeof(ActionForm));
        public ActionForm ( string[] args )
        {
            InitializeComponent();

            // Runs before the first log call so that the argument dump and later messages go
            // through the configured logger.
            LogUtils.Configure(logger);

            // Builds one line with each argument followed by a semicolon, so arguments `{"A","B"}`
            // log as `Arguments: A;B;`.
            StringBuilder strbuilder = new StringBuilder();
            strbuilder.Append("Arguments: ");
            foreach(String arg in args)
            {
                strbuilder.Append(arg);
                strbuilder.Append(";");
            }
            logger.Debug(strbuilder.ToString());

            // Handle
            try
            {
                // args[0] is the base64-encoded path of the downloaded package and args[1] is the
                // base64-encoded path of the manifest. At least two arguments are required
                // before either is read.
                if (args.Length < 2)
                {
                    logger.Error("missing required arguments");
                    return;
                }

                // Resolve location of this executable
                // Use this and not Assembly.GetExecutingAssembly().CodeBase because the latter stores as a URL (file:///)
                string dir_of_this_process = string.Empty;
                // A failure here returns from the constructor straight away, so the `Kill` call at
                // the end is not reached.
                try
                {
                    dir_of_this_process = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    logger.Info(string.Format("Dir of this process: {0}", dir_of_this_process));
                }
                catch (Exception ex)
                {
                    logger.Error("failed to resolve location of this executable. " + ex.Message + "\n" + "Force exit this process", ex);
                    return;
                }

                // Resolve paths
                string doc_folder_path = string.Empty;
                string launcher_path_rel = string.Empty;
                try
                {
                    // Parse and read the manifest file whose path is passed encoded in base64
                    string path_to_manifest_file = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(args[1]));
                    logger.Debug("Path to Manifest file: " + path_to_manifest_file);
                    FileInfo launcher_manifest_file = new FileInfo(path_to_manifest_file);
                    // A missing manifest also ends the constructor early with only an error
                    // logged.
                    if (!launcher_manifest_file.Exists)
                    {
                        logger.Error("can't access " + launcher_manifest_file + "\nForce exit this process");
                        return;
                    }
                    XmlDocument xml_doc = new XmlDocument();
                    xml_doc.Load(launcher_manifest_file.FullName);
                    // `DocFolder` is required: a null result throws, the catch below logs it, and
                    // the constructor returns.
                    string content_from_xml = XmlUtils.GetElementText(xml_doc, "DocFolder");
                    if (content_from_xml != null)
                    {
                        logger.Debug("Read value of element 'DocFolder'");
                        doc_folder_path = content_from_xml;
                    }
                    else
                    {
                        throw new Exception("unable to parse 'DocFolder'");
                    }
                    content_from_xml = XmlUtils.GetElementText(xml_doc, "RelativeLauncher");
                    // Though this element is optional, if it is not present its convenient to initialize to empty string
                    if (content_from_xml == null)
                    {
                        content_from_xml = string.Empty;
                    }
                    // With no `RelativeLauncher` element this is an empty string, and that empty
                    // value is still passed on to the browser launch.
                    launcher_path_rel = content_from_xml.Trim();
                    logger.Info("Path to relative launcher: " + launcher_path_rel);
                }
                catch (Exception ex)
                {
                    logger.Error("error occured while reading the manifest file. " 
                                            + ex.Message + "\n" 
                                            + "Force exit this process", ex);
                    return;
                }
                logger.Info("Doc root folder is " + doc_folder_path);

                // `Replace` substitutes every occurrence, so `{{MY_DOCUMENTS}}\Client` becomes the
                // user's Personal (Documents) folder followed by `\Client`.
                if (doc_folder_path.Contains("{{MY_DOCUMENTS}}"))
                {
                    logger.Info("Resolving {{MY_DOCUMENTS}}");
                    logger.Info(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                    doc_folder_path = doc_folder_path.Replace("{{MY_DOCUMENTS}}", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                }

                logger.Info("Ensuring Doc root folder exists at " + doc_folder_path);
                var doc_folder = new DirectoryInfo(doc_folder_path);
                if (!doc_folder.Exists)
                {
                    // `DirectoryInfo.Create` also creates any missing parent directories in the
                    // path.
                    doc_folder.Create();
                }

                // Invalid base64 in `args[0]` throws a `FormatException`, which only the outer
                // catch handles.
                string arg_path_to_new_data_file_decoded = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(args[0]));
                logger.Info("Path to client zip file: " + arg_path_to_new_data_file_decoded);
                FileInfo new_data_file = new FileInfo(arg_path_to_new_data_file_decoded);

                if (new_data_file.Exists) // New DATA File located
                {
                    // Copy client file to the doc_folder
                    string data_file_path = utils.GetSafeFileName(new_data_file.Name, doc_folder_path);
                    // A null or empty name from `GetSafeFileName` is treated as fatal and goes to
                    // the outer catch before anything is copied.
                    if (string.IsNullOrEmpty(data_file_path))
                    {
                        throw new Exception("failed to get data file path");
                    }
                    logger.Info("Path to local data file: " + data_file_path);
                    // The copy must succeed before the deletes below, so the package is never
                    // removed without a local copy. `File.Copy` without overwrite throws if the
                    // target already exists.
                    File.Copy(new_data_file.FullName, data_file_path);

                    // Remove the downloaded zip and parent folder
                    try
                    {
                        new_data_file.Delete();
                    }
                    catch (Exception ex)
                    {
                        logger.Error(string.Format("can't delete the downloaded data file {0}: {1}", new_data_file.FullName, ex.Message), ex);
                    }
                    try
                    {
                        // Deletes the parent directory recursively, with everything else in it.
                        // Like the file delete above, a failure is only logged, and the browser
                        // launch still goes ahead.
                        new_data_file.Directory.Delete(true);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(string.Format("can't delete the downloaded data file parent directory {0}: {1}", new_data_file.Directory.FullName, ex.Message), ex);
                    }

                    // launch client
                    if (BrowserUtils.IsBrowserDefault())
                    {
                        // The launch needs both a Chrome-based default browser and an executable
                        // that exists at the reported path. Otherwise only an error is logged.
                        string path_to_exe_to_launch = BrowserUtils.BrowserPath();
                        if (System.IO.File.Exists(path_to_exe_to_launch))
                        {
                            utils.SendDataResolutionAndStartBrowser(path_to_exe_to_launch, data_file_path, launcher_path_rel);
                        }
                        else
                        {
                            logger.Error(path_to_exe_to_launch + " is not a valid path to launch exe");
                        }
                    }
                    else
                    {
                        logger.Error("Your default browser do not seem to be a Chrome-based one. This tool supports Chrome-based browsers.");
                    }
                }
                else
                {
                    logger.Error("Failed to find the downloaded file " + new_data_file.FullName + " - exiting");
                }
            }  // end of big try
            catch (Exception ex)
            {
                // Catches anything thrown outside the inner handlers, including decoding, folder
                // creation and copy errors, so that execution still reaches `Kill`.
                logger.Error("Error resolving the download-file content. Details:\n", ex);
            }

            // Kill this process ASAP once we are done with our work. A workaround for the scenario where Chrome re-invokes this application multiple times.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Standard designer disposal: the component container is disposed only on an explicit
        /// dispose, and then the base `Form` cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets a tiny, minimized window with no control box, icon or taskbar entry, so the form
        /// never gives the user anything to interact with.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(292, 19);
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.Name = "ActionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.WindowState = FormWindowState.Minimized;
            this.ResumeLayout(false);
        }
    }
}

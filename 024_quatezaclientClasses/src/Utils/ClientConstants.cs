/*
 * Holds process-wide values: the assembly version, a build hash read from assembly metadata, the
 * product name, file and folder paths, and string keys for a command-line prefix and skin colours.
 * Paths are rooted either at the folder holding this assembly or at a folder under the user's
 * roaming AppData. They are computed once during static initialization in the order written, and
 * the path fields are plain mutable statics.
 */
using System;
using System.IO;
using System.Reflection;
using quateza.client.Classes.Utils.Extensions;

namespace quateza.client.Classes.Utils
{
	public static class ClientConstants
	{
		/// <summary>
		/// Standard AssemblyInfo assembly version of the executing assembly.
		/// </summary>
		public static readonly string ProductVersionBuild = Assembly.GetExecutingAssembly().GetName().Version.ToString();

	    /// <summary>
	    /// This is null when the assembly has no AssemblyMetadataAttribute with exactly this key,
	    /// because no fallback is passed.
	    /// </summary>
	    public static readonly string GitHash = Assembly.GetExecutingAssembly().GetMetadataAttributeValue("xyzGIT_HASH");

		public static readonly string ProductName = "quateza client";

		/// <summary>
		/// Static initializers run top to bottom, so DirApp must stay above every path built from
		/// it; moved lower, it would pass null to Path.Combine and throw. Reassigning DirApp later
		/// does not update paths already derived from it.
		/// </summary>
		public static string DirApp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		public static string Exe = Path.Combine(DirApp, "NOEXE");

		public static string DirOlduserhome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "quateza");
		/// <summary>
		/// DirUserhome, not DirOlduserhome, is the root for the user's stamps, print cache, config,
		/// layouts and logs.
		/// </summary>
		public static string DirUserhome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "quateza client");
		public static string DirUserStamp = Path.Combine(DirUserhome, "stamps");
		public static string DirGlobalStamp = Path.Combine(DirApp, "stamps");
		public static string DirSkin = Path.Combine(DirApp, "skins");
		public static string DirUserPrintCache = Path.Combine(DirUserhome, "printcache");

		public static string FileUserConfig = Path.Combine(DirUserhome, "user.config");
		public static string FileUserLayouts = Path.Combine(DirUserhome, "layouts");
		public static string FileGlobalConfig = Path.Combine(DirApp, "global.config");
		public static string FileGlobalLayouts = Path.Combine(DirApp, "layouts");
		public static string FileGlobalTablet = Path.Combine(DirApp, "tablet.config");
		public static string FileGlobalSkin = Path.Combine(DirApp, "skins/global.skin");
		public static string FileLicense = Path.Combine(DirApp, "8teSign.lic");
		public static string FilePs2Pdfconfig = Path.Combine(DirApp, "ps2pdf.xml");

		public static string LogfileUser = Path.Combine(DirUserhome, "client.log");
		public static string LogfilePrinter = Path.Combine(DirUserhome, "printer.log");
		/// <summary>
		/// Unlike the per-user logs above, the install log sits beside the application.
		/// </summary>
		public static string LogfileInstall = Path.Combine(DirApp, "log/xyzClient.txt");

		/// <summary>
		/// First argument before a Base64 UTF-8 file path, as the Office and launcher helpers pass it.
		/// </summary>
		public const string UrlSchemaPrefix = "-b64";

		/// <summary>
		/// Key of the secret parameter that the log masks. No source names its text, so it holds its
		/// own name and masks nothing until it is given.
		/// </summary>
		public const string UrlSchemaCmdSecret = "UrlSchemaCmdSecret";

		// Skin colour keys. No source names their texts, so each key is its own name.
		public const string SkinColorBackgroundMain = "SkinColorBackgroundMain";
		public const string SkinColorBackgroundSecondary = "SkinColorBackgroundSecondary";
		public const string SkinColorBackgroundSubtle = "SkinColorBackgroundSubtle";
		public const string SkinColorBackgroundLight = "SkinColorBackgroundLight";
		public const string SkinColorTextMainDark = "SkinColorTextMainDark";
		public const string SkinColorTextWhite = "SkinColorTextWhite";
		public const string SkinColorTextMidgray = "SkinColorTextMidgray";
		public const string SkinColorTextGhost = "SkinColorTextGhost";
		public const string SkinColorTextGhosthigh = "SkinColorTextGhosthigh";
		public const string SkinColorTextGhostlow = "SkinColorTextGhostlow";
		public const string SkinColorAlertMain = "SkinColorAlertMain";
		public const string SkinColorAlertHighlight = "SkinColorAlertHighlight";
		public const string SkinColorAlertHover = "SkinColorAlertHover";
		public const string VsNetFrameTabUnselectedText = "VsNetFrameTabUnselectedText";
		public const string SkinColorTextGray = "SkinColorTextGray";
		public const string GlassPaneOpacity = "GlassPaneOpacity";
		public const string SkinColorSecondaryText = "SkinColorSecondaryText";
		public const string SkinColorMassCompUserSelected = "SkinColorMassCompUserSelected";
		public const string SkinColorAlert2 = "SkinColorAlert2";
	}
}

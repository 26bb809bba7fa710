using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Xml.XPath;
using log4net.Appender;
using log4net.Config;
using quateza.client.Classes.Pdf;
using quateza.client.Classes.Utils;
using Xunit;

public class HelperJobTests : ClientTest
{
    static string NewFile()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
        File.WriteAllText(file, "%PDF-1.4");
        return file;
    }

    // The main window's construction stops at its first setting (ScreenTests); its menu and button handlers
    // are entered here on the window without that construction, with the document's controller as its request.
    static MainForm2 Window(PdfSignController controller)
    {
        var form = (MainForm2)FormatterServices.GetUninitializedObject(typeof(MainForm2));
        GC.SuppressFinalize(form);
        var request = new PendingRequest();
        request.SetPayload(controller);
        typeof(BaseForm).GetField("pendingRequest", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, request);
        return form;
    }

    static void Invoke(MainForm2 form, string handler, params object[] args)
    {
        try
        {
            typeof(MainForm2).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    static MemoryAppender Log()
    {
        var memory = new MemoryAppender();
        BasicConfigurator.Configure(memory);
        return memory;
    }

    // Job 022-39: opening a document locks it against every other holder (the engine then refuses it as a PDF,
    // behind InitPdfNet); a second open finds it used by another person; the refresh menu item drops the lock,
    // frees the file and locks it again.
    [Fact]
    public void OpenedFileStaysLockedAcrossTheRefresh()
    {
        string pdf = NewFile();
        var controller = new PdfSignController();
        Assert.Equal("NoPdf", Assert.ThrowsAny<ApplicationException>(() => controller.OpenPdf(pdf, new string[0])).Message);
        Assert.Equal(FileHandler.Permissions.ReadWrite, controller.PdfFile.FilePermissions);
        Assert.Equal("NoAccess", Assert.ThrowsAny<ApplicationException>(() => new PdfSignController().OpenPdf(pdf, new string[0])).Message);
        Invoke(Window(controller), "OnRefreshRequested", null, EventArgs.Empty);
        Assert.Equal(FileHandler.Permissions.ReadWrite, controller.PdfFile.FilePermissions);
        Assert.Throws<IOException>(() => FileLocker.FreeFile(string.Empty, pdf));
    }

    // A lock lost to another holder is reported and taken back once that holder lets go; a missing file is no lock.
    [Fact]
    public void LockLostToAnotherHolderIsRecovered()
    {
        string file = NewFile();
        var mine = new FileHandler();
        mine.SetFile(file);
        mine.UnlockFile();
        var other = new FileHandler();
        other.SetFile(file);
        mine.LockFile();
        Assert.Equal(FileHandler.Permissions.FileUsedByAnotherPerson, mine.FilePermissions);
        Assert.Throws<IOException>(() => FileLocker.FreeFiles(string.Empty, string.Empty, string.Empty, new[] { file }));
        other.UnlockFile();
        FileLocker.FreeFiles(string.Empty, string.Empty, string.Empty, new[] { file });
        mine.LockFile();
        Assert.Equal(FileHandler.Permissions.ReadWrite, mine.FilePermissions);
        File.Delete(file + ".gone");
        Assert.Throws<FileNotFoundException>(() => new FileHandler().SetFile(file + ".gone"));
    }

    // Job 022-40: the log file is handed to a viewer program whose name is hidden; the placeholder names no
    // program, so the start fails and is logged, and the error box needs the window.
    [Fact]
    public void LogFileOpenStopsAtTheHiddenViewer()
    {
        var memory = Log();
        Assert.ThrowsAny<Exception>(() => Invoke(Window(new PdfSignController()), "OpenLogFile"));
        var logged = memory.GetEvents().Single(e => e.RenderedMessage == StringResolver.GetString(-378102484));
        Assert.IsType<Win32Exception>(logged.ExceptionObject);
    }

    // Job 022-42: the help page and the support link are settings under the hidden root; the issue mail is a
    // mailto link, which Mono 6.8 hands to no mail program (Process.Start of a link fails); the external viewer
    // is the document written to the print cache and the client started in "-print" mode, whose path
    // ClientConstants.Exe names no file: the start fails and the error box needs the window.
    [Fact]
    public void HelpAndSupportStopAtTheirSettingsOrTheShell()
    {
        AppConfiguration.LoadGlobalConfig();
        Assert.Throws<XPathException>(() => SignHelper.ShowSignDialog(null, "help.html"));
        Assert.Throws<XPathException>(() => AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__ncc8887f5844381c973fbf448().Value);
        Assert.Throws<Win32Exception>(() => IssueReport.SendIssueReportMail());

        var controller = new PdfSignController();
        Assert.ThrowsAny<ApplicationException>(() => controller.OpenPdf(NewFile(), new string[0]));
        Assert.ThrowsAny<Exception>(() => Invoke(Window(controller), "OpenInExternalViewer"));
        Assert.False(File.Exists(ClientConstants.Exe));
        Assert.Contains(Directory.GetFiles(ClientConstants.DirUserPrintCache), f => File.ReadAllText(f) == "%PDF-1.4");
    }
}

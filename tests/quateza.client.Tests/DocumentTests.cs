using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.XPath;
using quateza.Sdk.Pdf;
using quateza.Sdk.Pdf.PdfAnnotation;
using quateza.Sdk.Pdf.PdfAttachment;
using Xunit;

// The document jobs of the main window. Its handlers are out of reach (the window stops at its first
// setting), so each test enters the part the handler calls: the controller, operation or dialog.
// The document is the one the window holds after opening: the open read and locked the file, then
// stopped at the engine (NoPdf).
public class DocumentTests : ClientTest
{
    internal static PdfSignController Opened(string[] args = null)
    {
        string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
        using (Stream test = typeof(MainForm2).Assembly.GetManifestResourceStream("quateza.client.Resources.Test.pdf"))
        using (FileStream file = File.Create(pdf))
            test.CopyTo(file);
        var controller = new PdfSignController();
        Assert.Equal("NoPdf", Assert.ThrowsAny<ApplicationException>(() => controller.OpenPdf(pdf, args ?? new string[0])).Message);
        return controller;
    }

    internal static void Click(Control control)
    {
        MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
        ((Action<EventArgs>)Delegate.CreateDelegate(typeof(Action<EventArgs>), control, onClick))(EventArgs.Empty);
    }

    internal static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    // Job 022-11: a dropped, picked or start-argument file goes to PdfSignController.OpenPdf with the
    // start's arguments (OpenTests); the password switch (hidden: its placeholder) hands the next
    // argument on as the password, and one at the end is logged and passed over.
    [Theory]
    [InlineData(false, "secret")]
    [InlineData(true, "")]
    public void StartArgumentsGiveTheOpenItsPassword(bool switchLast, string password)
    {
        string passwordSwitch = StringResolver.GetString(-378114211);
        PdfSignController controller = Opened(switchLast ? new[] { "x", passwordSwitch } : new[] { passwordSwitch, "secret" });
        Assert.Equal(password, controller.PdfFile.GetPassword());
        controller.Close();
    }

    // Job 022-12: "save as" copies the held bytes to the chosen file (onto itself copies nothing);
    // export keeps an undo state and then rotates the pages, which stops at the engine gate with
    // the document unchanged.
    [Fact]
    public void SaveAsCopiesAndExportStopsAtTheEngineGate()
    {
        PdfSignController controller = Opened();
        byte[] data = controller.PdfFile.Data;
        string copy = controller.PdfFile.FileName + ".copy.pdf";
        controller.PdfFile.CopyTo(copy);
        controller.PdfFile.CopyTo(controller.PdfFile.FileName);
        Assert.Equal(data, File.ReadAllBytes(copy));

        controller.SaveState();
        Assert.Throws<TypeInitializationException>(() => new PageRotationOperation(controller).RotatePages(controller.AllSignatures));
        Assert.True(controller.HasSavedStates());
        Assert.Same(data, controller.PdfFile.Data);
        controller.Close();
    }

    // Job 022-13: closing (OnClearAllClicked, and OpenDocument before a new file) drops the undo
    // states and releases the file.
    [Fact]
    public void ClosingDropsTheUndoStatesAndReleasesTheFile()
    {
        PdfSignController controller = Opened();
        controller.SaveState();
        controller.Close();
        Assert.False(controller.HasSavedStates());
        using (File.Open(controller.PdfFile.FileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
    }

    // Job 022-14: with no view loaded nothing is pending (no strokes, no typed boxes), so the button
    // resets: the last saved state comes back, pending fields and changes included.
    [Fact]
    public void WithNothingPendingDiscardResetsToTheSavedState()
    {
        var view = new PdfViewer();
        Assert.False(view.IsReady() || view.IsDirty());
        PdfSignController controller = Opened();
        byte[] data = controller.PdfFile.Data;
        controller.SaveState();
        controller.PendingSignatures.Add(new SignatureFieldModel(new ParsedSignatureField()));
        controller.PdfFile.Data = new byte[] { 1 };
        controller.RestoreState();
        Assert.Equal(data, controller.PdfFile.Data);
        Assert.Empty(controller.PendingSignatures);
        controller.Close();
    }

    // Job 022-24: the undo states form a stack; each restores its password (a state without one
    // leaves none), attachment entries and dirty flag; with none left it refuses.
    [Fact]
    public void UndoRestoresTheLastStateFirst()
    {
        PdfSignController controller = Opened();
        controller.SaveState();
        controller.PdfFile.SetPassword("one");
        controller.Session.GetFileEntries().Add(new KeyValuePair<string, string>("a.txt", "/a.txt"));
        controller.Session.SetIsDirty(true);
        controller.SaveState();
        controller.PdfFile.SetPassword("two");
        controller.Session.GetFileEntries().Clear();
        controller.Session.SetIsDirty(false);

        controller.RestoreState();
        Assert.Equal("one", controller.PdfFile.GetPassword());
        Assert.Equal("a.txt", controller.Session.GetFileEntries().Single().Key);
        Assert.True(controller.Session.GetIsDirty());
        controller.RestoreState();
        Assert.Equal("", controller.PdfFile.GetPassword());
        Assert.Empty(controller.Session.GetFileEntries());
        Assert.Throws<ApplicationError>(() => controller.RestoreState());
        controller.Close();
    }

    // Job 022-23: committing typed text writes it through AddAnnotationsAction, which stops at the
    // engine gate; the viewer with nothing loaded has no document to save first.
    [Fact]
    public void TypedAnnotationsStopAtTheEngineGate()
    {
        PdfSignController controller = Opened();
        new PdfViewer().SaveDocument();
        var text = new TypewriterAnnotationConfiguration(1, new quateza.Sdk.Utilities.Types.PointD(), null, "Hello", default, null, "t");
        Assert.Throws<TypeInitializationException>(() => new AddAnnotationsAction(controller).QueueTypewriterAnnotations(new[] { text }));
        controller.Close();
    }

    // Job 022-25: the dialog's Browse button starts in the configured folder, whose XPath starts at
    // the hidden root; a file attached to the open document stops at the engine gate, unlisted.
    [Fact]
    public void BrowsingStopsAtItsFolderSettingAndAttachingAtTheGate()
    {
        AppConfiguration.LoadGlobalConfig();
        using (var dialog = new FilePickerDialog(new PendingRequest(), false))
            Assert.Throws<XPathException>(() => Click(Field<Button>(dialog, "browseButton")));
        PdfSignController controller = Opened();
        string file = controller.PdfFile.FileName + ".xyz";
        File.WriteAllText(file, "x");
        Assert.Throws<TypeInitializationException>(() => controller.Session.AddFile(file, null, false));
        Assert.Empty(controller.Session.GetFileEntries());
        controller.Close();
    }

    // Job 022-25: the picked file decides the options: a type the attachment manager supports (a
    // plain end match) may replace the document and is offered so, others are only attached; no
    // file, no OK.
    [Theory]
    [InlineData(".pdf", true, true)]
    [InlineData("mypdf", true, true)]
    [InlineData(".xyz", false, true)]
    [InlineData(null, false, false)]
    public void PickedFileSetsTheOptions(string name, bool replace, bool ok)
    {
        using (var dialog = new FilePickerDialog(new PendingRequest(), false))
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);
            if (name != null)
                File.WriteAllText(file, "x");
            Field<TextBox>(dialog, "filePathTextBox").Text = file;
            Assert.Equal(replace, dialog.IsSecondOptionSelected());
            Assert.Equal(ok, Field<Button>(dialog, "okButton").Enabled);
        }
    }

    // Job 022-26: reading the list stops at the engine gate (reported as AttachmentparseFail, list
    // emptied); behind it the panel shows one row per attachment (its icon from the shell32
    // stand-in), and a null list clears it.
    [Fact]
    public void AttachmentListStopsAtTheGateAndThePanelShowsRows()
    {
        PdfSignController controller = Opened();
        var failed = Assert.Throws<TaggedException<PdfErrorKind>>(() => controller.Session.ReloadAttachments());
        Assert.IsType<TypeInitializationException>(failed.InnerException);
        Assert.Empty(controller.Session.GetAttachments());
        controller.Close();

        var panel = new FlowLayoutPanel();
        AttachmentItemPanel.PopulatePanel(200, panel, new[] { new PdfAttachmentInformation { Name = "a.txt" }, new PdfAttachmentInformation { Name = "b.pdf" } });
        Assert.Equal(new[] { "a.txt", "b.pdf" }, panel.Controls.Cast<AttachmentItemPanel>().Select(r => r.Controls.OfType<Label>().Single().Text));
        AttachmentItemPanel.PopulatePanel(200, panel, null);
        Assert.Empty(panel.Controls);
    }

    // Job 022-27: OK is enabled only for two equal, non-empty entries; protecting then stops at the
    // engine gate, leaving password and data as they were (an empty password is refused).
    [Theory]
    [InlineData("pw", "pw", true)]
    [InlineData("pw", "px", false)]
    [InlineData("", "", false)]
    public void PasswordNeedsTwoEqualEntriesAndProtectingStopsAtTheGate(string first, string second, bool ok)
    {
        using (var dialog = new PasswordConfirmDialog(new PendingRequest()))
        {
            Field<TextBox>(dialog, "textBoxInput").Text = first;
            Field<TextBox>(dialog, "textBoxInput2").Text = second;
            Assert.Equal(ok, Field<Button>(dialog, "buttonOkay").Enabled);
            if (!ok)
                return;
            PdfSignController controller = Opened();
            byte[] data = controller.PdfFile.Data;
            Assert.Throws<TypeInitializationException>(() => controller.PasswordProtect(dialog.GetPassword()));
            Assert.Throws<ArgumentException>(() => controller.PasswordProtect(""));
            Assert.Equal("", controller.PdfFile.GetPassword());
            Assert.Same(data, controller.PdfFile.Data);
            controller.Close();
        }
    }

    // Job 022-28: the security dialog shows the document's options, which the open sets from the
    // engine's parse of the file: that stops at the gate, and the dialog finds no options.
    [Fact]
    public void SecurityDialogStopsWithoutTheOptionsTheEngineGives()
    {
        PdfSignController controller = Opened();
        Assert.Throws<TypeInitializationException>(() => controller.ApplyPermissions(controller.PdfFile.FilePermissions));
        var request = new PendingRequest();
        request.SetPayload(controller);
        Assert.Throws<NullReferenceException>(() => new SecurityDialog(request, controller.PdfFile.Data, controller.PdfFile.GetPassword()));
        controller.Close();
    }

    // Job 022-29: both service buttons first read their endpoint (source, target, status text,
    // action), whose XPath starts at the hidden root.
    [Fact]
    public void ServiceActionStopsAtItsEndpointSettings()
    {
        AppConfiguration.LoadGlobalConfig();
        Assert.Throws<XPathException>(() => AppConfiguration.GlobalConfig.GetRootSection().GetServiceSettings().GetEndpointSettings().GetNode5().Value);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.XPath;
using quateza.client.Classes.Utils;
using Xunit;

public class SwitchTests : ClientTest
{
    private static object Call(string method, params object[] args)
    {
        try
        {
            return typeof(LicenseSetup).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    // Job 022-09, from behind the PDF licence check, as the start passes its arguments to Initialize:
    // the config switch makes the given file the global config; a missing file stops the start; the
    // switches after it stop at the first startup setting they write (its root is hidden).
    [Fact]
    public void ConfigSwitchTakesTheFileAndSwitchesStopAtTheHiddenRoot()
    {
        string config = Path.Combine(Home, "other.config"), global = ClientConstants.FileGlobalConfig;
        Directory.CreateDirectory(Home);
        try
        {
            var missing = Assert.Throws<ApplicationException>(() => LicenseSetup.Initialize(new[] { "-378140190", config }));
            Assert.IsType<FileNotFoundException>(missing.InnerException);
            File.WriteAllText(config, "<x/>");
            Assert.Throws<XPathException>(() => LicenseSetup.Initialize(new[] { "-378140190", config, "-378140664" }));
            Assert.Equal(config, ClientConstants.FileGlobalConfig);
        }
        finally
        {
            ClientConstants.FileGlobalConfig = global;
            AppConfiguration.LoadGlobalConfig();
        }
    }

    // The config switch's value: the next argument, a relative one beside the exe; none when the
    // switch is missing or last.
    [Theory]
    [InlineData(new[] { "a.pdf" }, null)]
    [InlineData(new[] { "a.pdf", "-378140190" }, null)]
    [InlineData(new[] { "a.pdf", "-378140190", "/etc/o.config" }, "/etc/o.config")]
    [InlineData(new[] { "-378140190", "o.config" }, "o.config")]
    public void ConfigPathIsTheArgumentAfterTheSwitch(string[] args, string expected)
    {
        Assert.Equal(expected == null ? null : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, expected), Call("GetConfigPathArgument", new object[] { args }));
    }

    // The startup switches: a flag or a value switch with its value writes a startup setting (and stops
    // at the hidden root); a value switch without a value, or followed by a switch, is only logged;
    // other arguments and no arguments write nothing.
    [Theory]
    [InlineData(null, false)]
    [InlineData(new[] { "a.pdf" }, false)]
    [InlineData(new[] { "-378140505" }, true)]
    [InlineData(new[] { "-378140648", "v" }, true)]
    [InlineData(new[] { "-378140648" }, false)]
    [InlineData(new[] { "-378140648", "-378115623x" }, false)]
    public void StartupSwitchesWriteTheStartupSettings(string[] args, bool written)
    {
        AppConfiguration.LoadGlobalConfig();
        Exception stop = Record.Exception(() => Call("ApplyCommandLineOptions", new object[] { args }));
        Assert.Equal(written, stop is XPathException);
        Assert.True(written || stop == null);
    }

    // Job 022-10, the document switches as the main window's controller takes them (nothing calls it
    // yet): page number, the two kinds of attachment, output name and folder, the extra option and a
    // template beside the exe.
    [Fact]
    public void DocumentSwitchesAreApplied()
    {
        string template = Guid.NewGuid().ToString("N") + ".xml";
        File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, template), "<documentholder/>");
        var controller = new PdfSignController();
        try
        {
            Assert.False(controller.ApplyCommandLineArgs(new[] { "-378115641", "2", "-378115655", "a.txt", "-378116027", "b.txt",
                "-378116015", "out.pdf", "-378116094", "/tmp/out", "-378116045", "opt", "-378115844", template }));
        }
        finally
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, template));
        }
        Assert.Equal(new List<int> { 2 }, controller.UndoHistory.GetPageNumbers());
        Assert.Equal(new[] { new KeyValuePair<string, string>("a.txt", "-378110056"), new KeyValuePair<string, string>("b.txt", "-378110822") }, controller.Session.GetPendingFiles());
        Assert.Equal(new[] { "out.pdf", "/tmp/out", "opt" }, new[] { controller.OutputName, controller.OutputFolder, controller.ExtraOption });
        Assert.Equal("documentholder", controller.TemplateXml.DocumentElement.Name);
    }

    // A page switch whose value is missing, looks like a switch or is no number only warns; the other
    // switches without a value are ignored or logged; a template that can't be read is dropped and
    // reported.
    [Theory]
    [InlineData(new[] { "-378115641" }, true)]
    [InlineData(new[] { "-378115641", "-378115623" }, true)]
    [InlineData(new[] { "-378115641", "x" }, true)]
    [InlineData(new[] { "-378115655" }, false)]
    [InlineData(new[] { "-378116015" }, false)]
    [InlineData(new[] { "-378115844", "/nonexistent/t.xml" }, false)]
    public void SwitchWithoutAUsableValueAppliesNothing(string[] args, bool warns)
    {
        var controller = new PdfSignController();
        var events = new List<StateChangeEvent>();
        controller.AddStatusChangedHandler((s, e) => events.Add(e.GetPayload()));
        Assert.Equal(warns, controller.ApplyCommandLineArgs(args));
        Assert.Empty(controller.UndoHistory.GetPageNumbers() ?? new List<int>());
        Assert.Empty(controller.Session.GetPendingFiles());
        Assert.Null(controller.OutputName);
        Assert.Null(controller.TemplateXml);
        Assert.Equal(args.Length == 2 && args[0] == "-378115844", events.Contains(StateChangeEvent.TemplateLoadFailed));
    }

    // Job 022-19, signing from the template of the template switch (the main window doesn't call it yet),
    // on a document the PDF engine refused to open (its licence check): a placed field can't be checked
    // against the unread pages, so the template is reported unusable and signing goes on to the
    // signature strings, which stop at their first setting (the root is hidden); a field of the file
    // that the template changes stops at the PDF engine.
    [Theory]
    [InlineData("<signatureField><xpos>10</xpos><ypos>10</ypos><page>1</page></signatureField>", true, typeof(XPathException))]
    [InlineData("<signatureField existing=\"Sig1\"><width>80</width></signatureField>", false, typeof(TypeInitializationException))]
    public void TemplateSigningStopsAtThePdfEngineOrTheHiddenRoot(string field, bool parseFailed, Type stop)
    {
        string layouts = ClientConstants.FileGlobalLayouts, template = Path.Combine(Home, "t.xml"), pdf = Path.Combine(Home, Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Home);
        File.WriteAllText(template, "<documentholder><doctype>template</doctype><pageBreakUnits>pu</pageBreakUnits><documentSettings><signatureFields>"
            + field + "</signatureFields></documentSettings></documentholder>");
        File.WriteAllText(pdf, "%PDF-1.4");
        File.WriteAllText(ClientConstants.FileGlobalLayouts = Path.Combine(Home, "layouts"), "<l><NoteGraphicsTemplate name=\"Default.xroute\" width=\"150\" height=\"50\"/></l>");
        try
        {
            AppConfiguration.LoadGlobalLayouts();
            AppConfiguration.LoadGlobalConfig();
            AppConfiguration.LoadUserConfig();
            var controller = new PdfSignController();
            var events = new List<StateChangeEvent>();
            controller.AddStatusChangedHandler((s, e) => events.Add(e.GetPayload()));
            controller.ApplyCommandLineArgs(new[] { "-378115844", template });
            Assert.ThrowsAny<ApplicationException>(() => controller.OpenPdf(pdf, new string[0]));
            Assert.IsType(stop, Record.Exception(() => controller.ProcessTemplateAndSign(true)));
            Assert.Equal(parseFailed, events.Contains(StateChangeEvent.TemplateParseFailed));
        }
        finally
        {
            ClientConstants.FileGlobalLayouts = layouts;
            AppConfiguration.LoadGlobalLayouts();
        }
    }
}

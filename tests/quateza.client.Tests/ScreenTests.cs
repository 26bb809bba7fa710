using System;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.XPath;
using Xunit;

public class ScreenTests : ClientTest
{
    // Jobs 022-01 (the main window) and 022-30 (settings dialog), from behind the start's stops: each
    // lays out its controls, and stops at its first setting, whose XPath starts at the hidden root.
    [Fact]
    public void MainWindowAndSettingsDialogStopAtTheirFirstSetting()
    {
        AppConfiguration.LoadGlobalConfig();
        AppConfiguration.LoadUserConfig();
        var mainStop = Assert.Throws<XPathException>(() => new MainForm2(new PendingRequest(), "a.pdf", new[] { "a.pdf" }));
        Assert.Contains("ApplyToolbarState", mainStop.StackTrace);
        var settingsStop = Assert.Throws<XPathException>(() => new SettingsDialog(new PendingRequest()));
        Assert.Contains("LoadSettingsToControls", settingsStop.StackTrace);
    }

    // Runs one paint and notes how deep paints nest; past ten levels a paint is dropped, so that
    // endless nesting ends in a failed assert and not in a stack overflow.
    static void Nest(ref int depth, ref int deepest, Action paint)
    {
        if (depth >= 10)
            return;
        deepest = Math.Max(deepest, ++depth);
        try { paint(); } finally { depth--; }
    }

    sealed class ImageButtonProbe : StateImageButton
    {
        public int Depth, Deepest;
        protected override void OnPaint(PaintEventArgs e) => Nest(ref Depth, ref Deepest, () => base.OnPaint(e));
        protected override void OnPaintBackground(PaintEventArgs e) => Nest(ref Depth, ref Deepest, () => base.OnPaintBackground(e));
    }

    sealed class ThemedButtonProbe : ThemedButton
    {
        public int Depth, Deepest;
        protected override void OnPaint(PaintEventArgs e) => Nest(ref Depth, ref Deepest, () => base.OnPaint(e));
        protected override void OnPaintBackground(PaintEventArgs e) => Nest(ref Depth, ref Deepest, () => base.OnPaintBackground(e));
    }

    sealed class TreeViewProbe : ColoredTreeView
    {
        public int Depth, Deepest;
        protected override void OnPaint(PaintEventArgs e) => Nest(ref Depth, ref Deepest, () => base.OnPaint(e));
        protected override void OnPaintBackground(PaintEventArgs e) => Nest(ref Depth, ref Deepest, () => base.OnPaintBackground(e));
    }

    // The skinned controls of the windows resolve their skin keys on the first paint, and again
    // after a key is set; the setters they call there repaint at once, and those repaints must
    // not resolve again (one repaint inside a paint, no deeper).
    [Fact]
    public void SkinnedControlsResolveTheirKeysOncePerPaint()
    {
        var imageButton = new ImageButtonProbe { Size = new Size(40, 40) };
        var themedButton = new ThemedButtonProbe { Size = new Size(40, 40), Location = new Point(50, 0) };
        var tree = new TreeViewProbe { Size = new Size(40, 40), Location = new Point(100, 0) };
        tree.Nodes.Add("node");
        // The image list is sealed: its item drawing is wrapped in its DrawItem event instead.
        var list = new ImageListBox { Size = new Size(40, 40), Location = new Point(150, 0) };
        list.Items.Add("item");
        int listDepth = 0, listDeepest = 0;
        var drawItem = (DrawItemEventHandler)Delegate.CreateDelegate(typeof(DrawItemEventHandler), list, typeof(SkinListBox).GetMethod("OnDrawItem", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(DrawItemEventArgs) }, null));
        list.DrawItem -= drawItem;
        list.DrawItem += (s, e) => Nest(ref listDepth, ref listDeepest, () => drawItem(s, e));
        var form = new Form();
        form.Controls.AddRange(new Control[] { imageButton, themedButton, tree, list });
        form.Shown += (s, e) =>
        {
            imageButton.Refresh();
            themedButton.Refresh();
            tree.Refresh();
            list.Refresh();
            imageButton.SetNormalCaption("Background");
            themedButton.SetFillColorKey("Background");
            tree.SetBackColorKey("Background");
            list.SetPlaceholderText("Background");
            form.Close();
        };
        form.ShowDialog();
        Assert.InRange(imageButton.Deepest, 1, 2);
        Assert.InRange(themedButton.Deepest, 1, 2);
        Assert.InRange(tree.Deepest, 1, 2);
        Assert.InRange(listDeepest, 1, 2);
    }

    // A button style's literal colours stay where the skin has none of its keys (the default skin
    // is empty): the primary button keeps its teal fill and border.
    [Fact]
    public void ButtonStylesKeepTheirColoursWithoutSkinKeys()
    {
        var button = new ThemedButton.PrimaryStyle();
        button.Execute();
        Assert.Equal(SkinDocument.TealLight, button.GetHoverTextColor());
        Assert.Equal(SkinDocument.TealLight, button.GetPressedFillColor());
    }

    // The brightness slider gives values between its minimum and maximum: dragged to the bottom
    // of the track it gives the maximum, to the top the minimum.
    [Fact]
    public void SliderDragGivesValuesFromTheMinimum()
    {
        var slider = new VerticalSlider();
        slider.SetMinimum(100);
        slider.SetMaximum(200);
        MethodInfo raise(string name) => typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
        raise("OnMouseDown").Invoke(slider, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, slider.Height, 0) });
        Assert.Equal(200, slider.GetValue());
        raise("OnMouseMove").Invoke(slider, new object[] { new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0) });
        Assert.Equal(100, slider.GetValue());
    }

    // Job 022-02: the file from the start's arguments, plain or as "-b64" and a Base64 path.
    [Theory]
    [InlineData(new string[0], null)]
    [InlineData(new[] { "a.pdf", "x" }, "a.pdf")]
    [InlineData(new[] { "-b64" }, null)]
    [InlineData(new[] { "-b64", "L3RtcC/DpC5wZGY=" }, "/tmp/ä.pdf")]
    public void FileComesFromTheFirstArgument(string[] args, string expected)
    {
        Assert.Equal(expected, typeof(LicenseBootstrap).GetMethod("GetFilePath", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args }));
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Xml.XPath;
using quateza.Sdk.Pdf;
using Xunit;

// The view jobs of the main window, entered at the signing sequence and the pen picker that the
// window's handlers call. The page view (022-15 navigation, 022-16 zoom) is the engine's viewer
// control, which the engine gate keeps from being made: no test reaches it.
public class ViewTests : ClientTest
{
    static SignatureFieldModel Field(string name, string label, int tab, bool signed)
    {
        var field = new SignatureFieldModel(new ParsedSignatureField { Name = name, Signed = signed });
        field.SetLabel(label);
        if (tab >= 0)
            field.SetTabIndex(tab);
        return field;
    }

    // Job 022-17: the button first asks for the configured default signer, whose XPath starts at
    // the hidden root; a sequence over all fields stops when it orders them by the configured line
    // tolerance, and ends aborted.
    [Fact]
    public void SteppingThroughFieldsStopsAtTheConfiguredSigner()
    {
        AppConfiguration.LoadGlobalConfig();
        var controller = new PdfSignController();
        controller.PendingSignatures.Add(Field("a", "Anna", 1, false));
        Assert.Throws<XPathException>(() => controller.UndoHistory.HasFields(null, SigningSequence.FieldScope.All));
        var states = new List<SigningSequence.StateEventArgs.StateKind>();
        controller.UndoHistory.AddStateChanged(e => states.Add(e.GetKind()));
        controller.UndoHistory.Start("Anna", SigningSequence.FieldScope.All);
        Assert.Equal(SigningSequence.StateEventArgs.StateKind.Aborted, Assert.Single(states));
        Assert.False(controller.UndoHistory.IsActive());
    }

    // Job 022-17, the Local scope that a signer's menu item asks for (SignatureFieldMenu): the
    // signer's unsigned fields with a tab index in tab order, counted from the signed ones; a field is offered again until a
    // listener signs it, and the end is reported with the final count.
    [Fact]
    public void SignerSequenceGoesByTabIndex()
    {
        var controller = new PdfSignController();
        controller.PendingSignatures.AddRange(new[] { Field("a", "Anna", 2, false), Field("b", "Anna", 1, false), Field("c", "Anna", 3, true), Field("d", "Bob", 0, false), Field("e", "Anna", -1, false) });
        SigningSequence sequence = controller.UndoHistory;
        var offered = new List<string>();
        var states = new List<string>();
        bool sign = false;
        sequence.AddSigned(e => { offered.Add(e.GetField().GetName()); e.GetField().SetSigned(sign); e.SetSigned(sign); });
        sequence.AddStateChanged(e => states.Add(e.GetKind() + " " + e.GetCurrent() + "/" + e.GetTotal()));
        sequence.Start("Anna", SigningSequence.FieldScope.Local);
        sign = true;
        while (sequence.SignNext()) { }
        Assert.Equal(new[] { "b", "b", "a" }, offered);
        Assert.Equal(new[] { "Progress 1/3", "Progress 1/3", "Progress 2/3", "Finished 3/3" }, states);
        Assert.False(sequence.HasDuplicateIndex());
        controller.PendingSignatures.Add(Field("f", "Bob", 2, false));
        Assert.True(sequence.HasDuplicateIndex());
    }

    // Job 022-22: the pen picker hosted in the freehand button's menu: a swatch sets the pen colour
    // (only it stays marked, the level bars take its colour), a bar the width (1, 3 or 5); the drawn
    // strokes are written by FreehandRotationCommand, which stops at the engine gate (none: nothing
    // is written). Each stroke's points are handed on as drawn, empty paths left out.
    [Fact]
    public void PenPickerAndStrokesStopAtTheEngineGate()
    {
        ColorPickerControl picker = new HostedControlToolStrip().GetHostedControl();
        var layout = picker.Controls[0];
        int changes = 0;
        picker.AddSelectedColorChanged((s, e) => changes++);
        picker.AddSelectedLevelChanged((s, e) => changes++);
        var swatch = layout.Controls.OfType<ColorPickerControl.ColorSwatch>().First(s => s.GetShade() == ColorPickerControl.ColorSwatch.SwatchColor.Blue);
        DocumentTests.Click(swatch);
        var bar = layout.Controls.OfType<ColorPickerControl.LevelIndicator>().OrderBy(l => l.GetLevel()).Last();
        DocumentTests.Click(bar);
        Assert.Equal(2, changes);
        Assert.Equal(Color.Blue, picker.GetSelectedColor());
        Assert.Equal(5, picker.GetLevel());
        Assert.Equal(new[] { swatch }, layout.Controls.OfType<ColorPickerControl.ColorSwatch>().Where(s => s.IsHighlighted()));
        Assert.All(layout.Controls.OfType<ColorPickerControl.LevelIndicator>(), l => Assert.Equal(Color.Blue, l.GetActiveColor()));

        var strokes = new FreehandStrokeList(2);
        var path = new GraphicsPath();
        path.AddLine(1, 2, 3, 4);
        strokes.Add(path);
        strokes.Add(new GraphicsPath());
        var written = strokes.BuildConfiguration(picker.GetSelectedColor(), picker.GetLevel());
        Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0 }, written.Strokes.Single().Points.SelectMany(p => new[] { p.X, p.Y }));

        PdfSignController controller = DocumentTests.Opened();
        var command = new FreehandRotationCommand(controller);
        command.AddFreehandAnnotations(picker.GetSelectedColor(), picker.GetLevel(), new FreehandStrokeList[0]);
        Assert.Throws<TypeInitializationException>(() => command.AddFreehandAnnotations(picker.GetSelectedColor(), picker.GetLevel(), new[] { strokes }));
        controller.Close();
    }
}

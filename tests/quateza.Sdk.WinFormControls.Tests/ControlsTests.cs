using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using quateza.Sdk.WinFormControls.Buttons;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Dialogs;
using quateza.Sdk.WinFormControls.DropDowns;
using quateza.Sdk.WinFormControls.Exceptions;
using quateza.Sdk.WinFormControls.Forms;
using quateza.Sdk.WinFormControls.Lists;
using quateza.Sdk.WinFormControls.Menus;
using quateza.Sdk.WinFormControls.Tools;
using Xunit;
using ButtonBase = quateza.Sdk.WinFormControls.Buttons.ButtonBase;
using SystemColors = quateza.Sdk.WinFormControls.Colors.SystemColors;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace quateza.Sdk.WinFormControls.Tests
{
    public class ControlsTests
    {
        // Calls a protected member of a control, as the window system would.
        internal static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        // Runs a modal dialog and lets `drive` act on the first visible form once it is shown.
        internal static T WhileShown<T>(Func<T> show, Action<Form> drive)
        {
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    if (form == null) return;
                    timer.Stop();
                    drive(form);
                };
                timer.Start();
                return show();
            }
        }

        private static Bitmap Draw(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }

        // 046-01
        [Fact]
        public void IconButtonShowsTheImageOfItsState()
        {
            var button = new IconButton { NormalImage = new Bitmap(1, 1), HighlightImage = new Bitmap(2, 2), DisabledImage = new Bitmap(3, 3) };
            Assert.Equal(1, button.Image.Width);
            Call(button, "OnMouseEnter", EventArgs.Empty);
            Assert.Equal(2, button.Image.Width);
            button.Enabled = false;
            Assert.Equal(3, button.Image.Width);
        }

        [Fact]
        public void IconButtonPaintsWithoutAnImageForItsState()
        {
            var button = new IconButton { Size = new Size(40, 20), DisabledImage = null, Enabled = false };
            using (var drawn = Draw(button))
                Assert.Equal(button.Size, drawn.Size);
        }

        [Fact]
        public void DialogButtonsPaintTheColoursOfTheirState()
        {
            var button = new ButtonBase.ConfirmButton { Size = new Size(80, 30) };
            button.SetBackColorEnabled(Color.Red);
            button.SetBackColorHighlight(Color.Lime);
            button.SetCornerRegion(6);
            using (var normal = Draw(button))
                Assert.Equal(Color.Red.ToArgb(), normal.GetPixel(40, 5).ToArgb());
            Call(button, "OnMouseEnter", EventArgs.Empty);
            using (var hovered = Draw(button))
                Assert.Equal(Color.Lime.ToArgb(), hovered.GetPixel(40, 5).ToArgb());
            Assert.False(button.Region.IsVisible(0, 0));
            Assert.True(button.Region.IsVisible(40, 15));
        }

        // 046-02
        [Fact]
        public void TitledPanelFormClosesFromItsCloseImage()
        {
            using (var form = new TitledPanelForm { Size = new Size(300, 200), Text = "Title" })
            {
                DialogResult result = WhileShown(form.ShowDialog, f =>
                    Call(f, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 300 - 9 - 8, 9 + 8, 0)));
                Assert.Equal(DialogResult.Cancel, result);
                Assert.Equal(FormBorderStyle.None, ((Form)form).FormBorderStyle);
            }
        }

        // 046-03
        [Fact]
        public void DropDownLabelReportsTheChosenItem()
        {
            var label = new DropDownLabel { DropDownItems = new List<string> { "one", "two" } };
            string chosen = null;
            label.DropDownItemClicked += (s, e) => chosen = e.Item;
            Call(label, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, label.Width - 2, 5, 0));
            label.ContextMenuStrip.Items[1].PerformClick();
            Assert.Equal("two", chosen);
        }

        [Fact]
        public void ImageListBoxReportsTheSelectedImage()
        {
            var list = new ImageListBox();
            var second = new Bitmap(4, 4);
            list.Items.AddRange(new object[] { new Bitmap(2, 2), second });
            Image selected = null;
            list.SelectedImageChanged += (s, image) => selected = image;
            list.SelectedIndex = 1;
            Assert.Same(second, selected);
        }

        [Fact]
        public void MenuColoursGoToTheirRendererAndResetToTheTheme()
        {
            var menu = new QuatezaMenuStrip { BarHighlightItemBackColor = Color.Red, ForceMenuStripTextBold = true };
            var context = new QuatezaContextMenuStrip { HighlightItemBackColor = Color.Red };
            Assert.Equal(Color.Red, menu.BarHighlightItemBackColor);
            Assert.Equal(Color.Red, context.HighlightItemBackColor);
            menu.ResetColorToDefault();
            context.ResetColorToDefault();
            Assert.Equal(ColorFactory.Get(DefaultColors.MEN_BAR_HIGHLIGHTITEMCOLOR), menu.BarHighlightItemBackColor);
            Assert.Equal(ColorFactory.Get(DefaultColors.CTX_HIGHLIGHTITEMCOLOR), context.HighlightItemBackColor);
            Assert.True(menu.ForceMenuStripTextBold);
        }

        // 046-04: under X11 no window hook runs, so the check box is not added and stays unticked
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MessageBoxesReturnTheClickedButton(bool rtl)
        {
            MessageBoxes.RTL = rtl;
            Action<Form> clickNo = f => f.Controls.OfType<Button>().First(b => b.Text == "No").PerformClick();
            Assert.Equal(DialogResult.No, WhileShown(() => MessageBoxes.Show(null, "Text", "Caption", MessageBoxButtons.YesNo, MessageBoxIcon.Question), clickNo));
            var checkResult = WhileShown(() => MessageBoxes.ShowCheck(null, "Don't ask again", "Text", "Caption", MessageBoxButtons.YesNo, MessageBoxIcon.Question), clickNo);
            Assert.Equal(new KeyValuePair<DialogResult, bool>(DialogResult.No, false), checkResult);
            MessageBoxes.RTL = false;
        }

        // 046-05
        [Fact]
        public void ThemeColoursComeFromTheColourListAndCanBeAddedOrChanged()
        {
            Color orange = ColorFactory.Get(QuatezaColors.orange);
            Assert.Equal(Color.FromArgb(255, 140, 0), orange);
            Assert.Equal(ColorFactory.Get(QuatezaColors.border_grey), ColorFactory.Get(DefaultColors.ICONBUTTON_TEXT_DISABLED));
            ColorFactory.Modify("test_colour", Color.Blue);
            Assert.Equal(Color.Blue, ColorFactory.Get("test_colour"));
            Assert.Throws<WinFormException>(() => ColorFactory.Add("test_colour", Color.Red));
            Assert.Throws<WinFormException>(() => ColorFactory.Get("no_such_colour"));
            Assert.Throws<WinFormException>(() => ColorFactory.Add("", Color.Red));
            var error = Assert.Throws<WinFormException>(() => new ColorRepresenter(Color.Empty));
            Assert.Equal("exc_uninitializedColor", error.Message);
        }

        [Fact]
        public void SystemColoursAreSetAndReadBack()
        {
            SystemColors.SetSystemColor(SystemColors.SysColorEnum.HIGHLIGHT, Color.FromArgb(10, 20, 30));
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), SystemColors.GetSystemcolor(SystemColors.SysColorEnum.HIGHLIGHT).ToArgb());
            Assert.Throws<WinFormException>(() => SystemColors.SetSystemColor((SystemColors.SysColorEnum)99, Color.Red));
        }

        // 046-06
        [Theory]
        [InlineData("KeepOrigin", 10, 20, 90, 40)]
        [InlineData("ZeroOrigin", 0, 0, 90, 40)]
        [InlineData("CenterOrigin", 20, 30, 80, 30)]
        [InlineData("CenterZeroOrigin", 10, 10, 80, 30)]
        public void RectanglesShrink(string kind, int x, int y, int width, int height)
        {
            var rect = new Rectangle(10, 20, 100, 50);
            Rectangle shrunk = kind == "KeepOrigin" ? rect.ShrinkedRectKeepOrigin(10) : kind == "ZeroOrigin" ? rect.ShrinkedRectZeroOrigin(10)
                : kind == "CenterOrigin" ? rect.ShrinkedRectCenterOrigin(10) : rect.ShrinkedRectCenterZeroOrigin(10);
            Assert.Equal(new Rectangle(x, y, width, height), shrunk);
        }

        [Fact]
        public void SquareCornersStayInsideTheFrame()
        {
            using (var path = new Rectangle(0, 0, 100, 50).RoundedRect(10, false, false, false, false))
                Assert.Equal(new RectangleF(0, 0, 100, 50), path.GetBounds());
        }

        [Fact]
        public void RoundedPathsAndTextFlagsFollowTheLayout()
        {
            using (var path = new Rectangle(0, 0, 100, 50).RoundedRect(10))
            {
                Assert.Equal(new SizeF(100, 50), path.GetBounds().Size);
                Assert.False(path.IsVisible(1, 1));
                Assert.True(path.IsVisible(50, 1));
            }
            Assert.Equal(TextFormatFlags.Right | TextFormatFlags.Top, WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Left, VerticalAlignment.Top, true));
            Assert.Equal(TextFormatFlags.Left | TextFormatFlags.Bottom, WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Left, VerticalAlignment.Bottom, RightToLeft.No));
        }
    }
}

using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Dialogs;
using quateza.Sdk.WinFormControls.Forms;
using ButtonBase = quateza.Sdk.WinFormControls.Buttons.ButtonBase;

namespace Examples
{
    // quateza.Sdk.WinFormControls: `WinFormControls [seconds]` opens a titled dialog that shows the
    // seal of the ImageProcessing example with a confirm and a cancel button, then a message box
    // with the answer. With seconds, each window closes by itself after that time (for screenshots).
    public static class WinFormControls
    {
        public static int Run(string[] args)
        {
            int seconds = args.Length > 0 ? int.Parse(args[0]) : 0;
            var form = new TitledPanelForm { Text = "Apply the seal?", Size = new Size(340, 220), StartPosition = FormStartPosition.CenterScreen };
            form.Controls.Add(new PictureBox { Image = ImageProcessing.RenderSeal("Signed by J. Doe"), Location = new Point(20, 45), Size = new Size(300, 100) });
            var confirm = new ButtonBase.ConfirmButton { Text = "Apply", DialogResult = DialogResult.OK, Location = new Point(60, 160), Size = new Size(100, 32) };
            var cancel = new ButtonBase.CancelButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(180, 160), Size = new Size(100, 32) };
            confirm.SetRoundingRadius(4);
            cancel.SetRoundingRadius(4);
            form.Controls.AddRange(new Control[] { confirm, cancel });
            form.AcceptButton = confirm;
            AutoClose(seconds);
            DialogResult answer = form.ShowDialog();
            Console.WriteLine("dialog: " + answer);
            AutoClose(seconds);
            Console.WriteLine("message box: " + MessageBoxes.Show(null, "The dialog returned " + answer + ".", "quateza.Sdk.WinFormControls", MessageBoxButtons.OK, MessageBoxIcon.Information));
            return 0;
        }

        // clicks the default (else the first) button of the open window after the given time
        private static void AutoClose(int seconds)
        {
            if (seconds <= 0) return;
            var timer = new Timer { Interval = seconds * 1000 };
            timer.Tick += (s, e) =>
            {
                timer.Dispose();
                Form open = Application.OpenForms.Cast<Form>().Last(f => f.Visible);
                ((open.AcceptButton as Button) ?? open.Controls.OfType<Button>().First()).PerformClick();
            };
            timer.Start();
        }
    }
}

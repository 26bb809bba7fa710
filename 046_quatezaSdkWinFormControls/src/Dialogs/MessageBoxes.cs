/*
 * Shows standard message boxes, optionally with a check box through MessageBoxCheck, adding
 * right-to-left reading when enabled. Static Show, ShowCheck and RTL all go through one shared
 * instance created on first use with RTL off. Instances built with the public constructor keep
 * their own setting. Every box uses the first button as default.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace quateza.Sdk.WinFormControls.Dialogs
{
  public class MessageBoxes
  {
    public MessageBoxes(bool rtl)
    {
      EnableRtl = rtl;
    }

    /// <summary>
    /// Shared by the static members; it stays null until GetInstance first runs.
    /// </summary>
    private static MessageBoxes instance = null;

    /// <summary>
    /// Creates the shared instance lazily and reuses it afterwards, so an RTL change persists
    /// across later static calls.
    /// </summary>
    private static MessageBoxes GetInstance()
    {
      if (instance == null)
      {
        instance = new MessageBoxes(false);
      }
      return instance;
    }

    private bool enableRtl;

    public static bool RTL
    {
      get
      {
        return GetInstance().EnableRtl;
      }
      set
      {
        GetInstance().EnableRtl = value;
      }
    }

    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return GetInstance().ShowDialog(owner, text, caption, buttons, icon);
    }

    public static KeyValuePair<DialogResult, bool> ShowCheck(IWin32Window owner, string checkText, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return GetInstance().ShowCheckDialog(owner, checkText, text, caption, buttons, icon);
    }

    public bool EnableRtl
    {
      get
      {

        return enableRtl;
      }
      set
      {
        enableRtl = value;
      }
    }

    public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner, string text, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon)
    {
      // With RTL on, MessageBoxOptions.RtlReading is added; otherwise the overload without options
      // is used.
      if (EnableRtl)
      {
        return MessageBox.Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading);
      }
      return MessageBox.Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
    }

    public KeyValuePair<DialogResult, bool> ShowCheckDialog(System.Windows.Forms.IWin32Window owner, string checkText, string text, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon)
    {
      const MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1;
      // A new MessageBoxCheck for each call, so Checked reflects only this dialog's check box.
      var messageBoxCheck = new MessageBoxCheck();
      DialogResult result;
      if (EnableRtl)
      {
        result = messageBoxCheck.Show(owner, checkText, text, caption, buttons, icon, defaultButton, MessageBoxOptions.RtlReading);
      }
      else
      {
        result = messageBoxCheck.Show(owner, checkText, text, caption, buttons, icon, defaultButton);
      }
      // Key is the button result; Value tells whether the box was checked when the dialog closed.
      return new KeyValuePair<DialogResult, bool>(result, messageBoxCheck.Checked);
    }
  }
}

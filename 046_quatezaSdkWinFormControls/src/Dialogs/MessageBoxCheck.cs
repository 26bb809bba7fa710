using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace quateza.Sdk.WinFormControls.Dialogs
{
  /// <summary>
  /// A message box that shows an additional check box below the message.
  /// </summary>
  public class MessageBoxCheck
  {
    private readonly MessageBoxHook hook;
    private bool isChecked;    // Final value of checkbox
    private bool sizeChanged;  // Used to track dialog size change
    /// <summary>
    /// Zero while no dialog is tracked; the closing and initialize handlers act only on a window
    /// matching it.
    /// </summary>
    private IntPtr dialogHandle = IntPtr.Zero;
    private IntPtr checkBoxHandle = IntPtr.Zero;
    private string checkText;

    [DllImport("user32.dll")]
    private static extern IntPtr GetDlgItem(IntPtr hDlg, int nIDDlgItem);

    [DllImport("user32.dll")]
    private static extern int GetWindowRect(IntPtr hWnd, [In, Out]
    WinRect rect);

    [DllImport("user32.dll")]
    private static extern int GetClientRect(IntPtr hWnd, [In, Out]
    WinRect rect);

    [DllImport("user32.dll")]
    private static extern void MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

    [DllImport("user32.dll")]
    private static extern int ScreenToClient(IntPtr hWnd, [In, Out]
    WinPoint point);

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll")]
    private static extern IntPtr CreateWindowEx(
     int exStyle,
     string className,
     string windowName,
     int style,
     int x,
     int y,
     int width,
     int height,
     IntPtr parent,
     IntPtr menu,
     IntPtr instance,
     IntPtr param);

    /// <summary>
    /// Each instance registers its three handlers once. Checked only becomes true in the closing
    /// handler and is never cleared, so use one instance per shown box.
    /// </summary>
    public MessageBoxCheck()
    {
      hook = new MessageBoxHook();
      hook.AddCreatedHandler(new MessageBoxHook.HookHandler(OnDialogCreated));
      hook.AddDestroyedHandler(new MessageBoxHook.HookHandler(OnDialogClosing));
      hook.AddInitializedHandler(new MessageBoxHook.HookHandler(OnDialogInitialize));
    }

    /// <summary>
    /// Used to get the checkbox value.
    /// </summary>
    public bool Checked
    {
      get { return isChecked; }
    }

    /// <summary>
    /// The main show command.
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="strCheck">Text used for the checkbox.</param>
    /// <param name="strText">Text used for the message.</param>
    /// <param name="strTitle">Title of the message box.</param>
    /// <param name="buttons">Buttons to show.</param>
    /// <param name="icon">Icon to show.</param>
    /// <param name="defaultButton">Default button.</param>
    /// <param name="options">The options.</param>
    /// <returns>The same DialogResult as the Windows MessageBox class.</returns>
    public DialogResult Show(IWin32Window owner,
        string strCheck,
        string strText,
        string strTitle,
        MessageBoxButtons buttons,
        MessageBoxIcon icon,
        MessageBoxDefaultButton defaultButton,
        MessageBoxOptions options)
    {
      // Must be set before showing, because the initialize handler reads it while MessageBox.Show
      // blocks.
      checkText = strCheck;
      hook.Install();
      DialogResult dlgReturn = MessageBox.Show(owner, strText, strTitle, buttons, icon, defaultButton, options);
      hook.Uninstall();
      return dlgReturn;
    }

    /// <summary>
    /// Used to show the message box with check.
    /// </summary>
    /// <param name="owner">The window that owns this message box.</param>
    /// <param name="strCheck">The string to go by the checkbox.</param>
    /// <param name="strText">The text to display in this message box.</param>
    /// <param name="strTitle">The text to display in the title bar of this dialog.</param>
    /// <param name="buttons">The buttons to put on this message box.</param>
    /// <param name="icon">The icon to put on this message box.</param>
    /// <param name="defaultButton">The default button on this message box.</param>
    /// <returns>Returns a DialogResult value same as the Win32 message box would do.</returns>
    public DialogResult Show(IWin32Window owner,
        string strCheck,
        string strText,
        string strTitle,
        MessageBoxButtons buttons,
        MessageBoxIcon icon,
        MessageBoxDefaultButton defaultButton)
    {
      checkText = strCheck;
      hook.Install();
      DialogResult dlgReturn = MessageBox.Show(owner, strText, strTitle, buttons, icon, defaultButton);
      hook.Uninstall();
      return dlgReturn;
    }

    /// <summary>
    /// This function shows the message box with check.
    /// </summary>
    /// <param name="owner">The window that owns this message box.</param>
    /// <param name="strCheck">The string to go by the checkbox.</param>
    /// <param name="strText">The text to display in this message box.</param>
    /// <param name="strTitle">The text to display in the title bar of this dialog.</param>
    /// <param name="buttons">The buttons to put on this message box.</param>
    /// <param name="icon">The icon to put on this message box.</param>
    /// <returns>Returns a DialogResult value same as the Win32 message box would do.</returns>
    public DialogResult Show(IWin32Window owner,
        string strCheck,
        string strText,
        string strTitle,
        MessageBoxButtons buttons,
        MessageBoxIcon icon)
    {
      checkText = strCheck;
      hook.Install();
      DialogResult dlgReturn = MessageBox.Show(owner, strText, strTitle, buttons, icon);
      hook.Uninstall();
      return dlgReturn;
    }

    /// <summary>
    /// Remembers the handle of the message box dialog.
    /// </summary>
    /// <param name="sender">Unused</param>
    /// <param name="e">The hook data.</param>
    private void OnDialogCreated(object sender, MessageBoxHook.HookEventArgs e)
    {
      if (e.IsDialog)
      {
        // A new dialog starts with sizeChanged false, so the initialize handler enlarges it
        // exactly once.
        sizeChanged = false;
        dialogHandle = e.Handle;
      }
    }

    /// <summary>
    /// Event handler will be fired when window is closing.
    /// </summary>
    /// <param name="sender">Unused</param>
    /// <param name="e">The hook data.</param>
    private void OnDialogClosing(object sender, MessageBoxHook.HookEventArgs e)
    {
      // Determine that it is MessageBox closing
      if (e.Handle == dialogHandle)
      {
        // Clearing the handle stops later hook events from matching this closed dialog.
        sizeChanged = false;
        dialogHandle = IntPtr.Zero;

        // Set value based on check button value
        if (1 == (int)SendMessage(checkBoxHandle, 0x00f0, IntPtr.Zero, IntPtr.Zero))
          isChecked = true;
      }
    }

    /// <summary>
    /// During initialize event, enlarge the dialog and create the check button.
    /// </summary>
    /// <param name="sender">Unused</param>
    /// <param name="e">The hook data.</param>
    private void OnDialogInitialize(object sender, MessageBoxHook.HookEventArgs e)
    {
      // Both guards keep enlarging and checkbox creation to once per dialog. Without sizeChanged,
      // a repeated event would grow the window again and add a second checkbox.
      if (dialogHandle != e.Handle) return;
      if (true == sizeChanged) return;
      sizeChanged = true;

      WinRect rc;
      IntPtr hGameFont;

      IntPtr hButton = GetDlgItem(dialogHandle, 0xFFFF);

      if (hButton != IntPtr.Zero)
        hGameFont = SendMessage(hButton, 0x0031, IntPtr.Zero, IntPtr.Zero);
      else
        hGameFont = SendMessage(dialogHandle, 0x0031, IntPtr.Zero, IntPtr.Zero);

      // Without a font, the dialog stays unchanged and no checkbox is created, so Checked stays
      // false.
      if (IntPtr.Zero == hGameFont)
        return;

      Font fontDialog = Font.FromHfont(hGameFont);

      IntPtr lBase = GetDlgItem(dialogHandle, 20);
      WinPoint ptTmp;
      int DECX;

      // The checkbox's left edge lines up with that control's left edge in dialog client
      // coordinates. Without that control, the font height is used as the margin.
      if (lBase != IntPtr.Zero)
      {
        WinRect rcBase = new WinRect();
        GetWindowRect(lBase, rcBase);
        ptTmp = new WinPoint { X = rcBase.Left, Y = rcBase.Top };
        ScreenToClient(dialogHandle, ptTmp);
        DECX = ptTmp.X;
      }
      else
      {
        DECX = (int)fontDialog.GetHeight();
      }

      rc = new WinRect();
      GetClientRect(dialogHandle, rc);
      // Bottom - Top is the client height before enlarging. It becomes the checkbox's top, placing
      // it in the strip added below.
      int dlgClientWidth = rc.Bottom - rc.Top;
      GetWindowRect(dialogHandle, rc);
      // Adds two font heights to the window; a 15 px font grows it by 30 px, and the checkbox
      // takes one of them.
      MoveWindow(dialogHandle, rc.Left, rc.Top, rc.Right - rc.Left, ((rc.Bottom - rc.Top)) + ((int)fontDialog.GetHeight()) * 2, true);

      // The width runs from DECX to the right edge of the window rectangle, not the client
      // rectangle.
      checkBoxHandle = CreateWindowEx(0,
          ResourceStrings.GetString(-2146573802),
          checkText,
          0x50010003,

          DECX,
          dlgClientWidth,
          rc.Right - rc.Left - DECX,
          (int)fontDialog.GetHeight(),
          dialogHandle,
          IntPtr.Zero,
          IntPtr.Zero,
          IntPtr.Zero
          );
      SendMessage(checkBoxHandle, 0x0030, hGameFont, new IntPtr(1));
    }

    //--------------------------------------------------------------------------------------
    // Struct definitions
    //--------------------------------------------------------------------------------------
    [StructLayout(LayoutKind.Sequential)]
    private sealed class WinRect
    {
      /// <summary>
      /// Field order must stay left, top, right, bottom to match the native rectangle. As a class
      /// it is passed by reference, and [In, Out] copies results back.
      /// </summary>
      public int Left;
      public int Top;
      public int Right;
      public int Bottom;
    }

    /// <summary>
    /// Field order X, Y must match the native point, since ScreenToClient rewrites both in place.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private sealed class WinPoint
    {
      public int X;
      public int Y;
    }
  }
}

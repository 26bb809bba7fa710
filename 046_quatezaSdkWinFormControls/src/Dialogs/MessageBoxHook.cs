using System;
using System.Runtime.InteropServices;
using System.Text;

namespace quateza.Sdk.WinFormControls.Dialogs
{
  /// <summary>
  /// Window-procedure hook on the calling thread that reports when a dialog window is created,
  /// initialised and destroyed.
  /// </summary>
  internal class MessageBoxHook
  {
    public delegate void HookHandler(object sender, HookEventArgs e);

    public class HookEventArgs : EventArgs
    {
      /// <summary>
      /// Handle of the window the message went to.
      /// </summary>
      public IntPtr Handle;

      /// <summary>
      /// True when that window is a dialog box (window class "#32770").
      /// </summary>
      public bool IsDialog;
    }

    private delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);

    [StructLayout(LayoutKind.Sequential)]
    private struct CWPRETSTRUCT
    {
      public IntPtr lResult;
      public IntPtr lParam;
      public IntPtr wParam;
      public uint message;
      public IntPtr hwnd;
    }

    private const int WH_CALLWNDPROCRET = 12;
    private const int WM_CREATE = 0x0001;
    private const int WM_DESTROY = 0x0002;
    private const int WM_INITDIALOG = 0x0110;

    [DllImport("user32.dll")]
    private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

    [DllImport("user32.dll")]
    private static extern bool UnhookWindowsHookEx(IntPtr hhk);

    [DllImport("user32.dll")]
    private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

    // kept in a field, so the delegate handed to user32 is not collected while the hook is set
    private readonly HookProc hookProc;
    private IntPtr hookHandle = IntPtr.Zero;
    private HookHandler created;
    private HookHandler initialized;
    private HookHandler destroyed;

    public MessageBoxHook()
    {
      hookProc = OnHook;
    }

    /// <summary>
    /// Adds a handler for the creation of a window.
    /// </summary>
    public void AddCreatedHandler(HookHandler handler)
    {
      created += handler;
    }

    /// <summary>
    /// Adds a handler for the destruction of a window.
    /// </summary>
    public void AddDestroyedHandler(HookHandler handler)
    {
      destroyed += handler;
    }

    /// <summary>
    /// Adds a handler for the initialisation of a dialog.
    /// </summary>
    public void AddInitializedHandler(HookHandler handler)
    {
      initialized += handler;
    }

    /// <summary>
    /// Installs the hook on the calling thread.
    /// </summary>
    public void Install()
    {
      if (hookHandle == IntPtr.Zero)
        hookHandle = SetWindowsHookEx(WH_CALLWNDPROCRET, hookProc, IntPtr.Zero, AppDomain.GetCurrentThreadId());
    }

    /// <summary>
    /// Removes the hook.
    /// </summary>
    public void Uninstall()
    {
      if (hookHandle != IntPtr.Zero)
      {
        UnhookWindowsHookEx(hookHandle);
        hookHandle = IntPtr.Zero;
      }
    }

    private IntPtr OnHook(int code, IntPtr wParam, IntPtr lParam)
    {
      if (code >= 0)
      {
        CWPRETSTRUCT msg = (CWPRETSTRUCT)Marshal.PtrToStructure(lParam, typeof(CWPRETSTRUCT));
        HookHandler handler = null;
        if (msg.message == WM_CREATE)
          handler = created;
        else if (msg.message == WM_INITDIALOG)
          handler = initialized;
        else if (msg.message == WM_DESTROY)
          handler = destroyed;

        if (handler != null)
        {
          StringBuilder className = new StringBuilder(16);
          GetClassName(msg.hwnd, className, className.Capacity);
          handler(this, new HookEventArgs { Handle = msg.hwnd, IsDialog = className.ToString() == "#32770" });
        }
      }
      return CallNextHookEx(hookHandle, code, wParam, lParam);
    }
  }
}

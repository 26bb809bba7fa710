/*
 * Wraps a Win32 hook on the current thread. The constructor stores a hook type and a callback,
 * which is either the built-in HookCallback or the caller's delegate. Install registers it with
 * SetWindowsHookEx and keeps the handle, and Uninstall removes the hook by that handle.
 * HookCallback turns each call with a non-negative code into a HookEventArgs, raises it to
 * handlers added through AddHookEventHandler, and passes the call on with CallNextHookEx.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
partial class WindowHook
{
    #region Properties and Fields

    /// <summary>
    /// Holding the delegate in a field keeps it from being garbage-collected while native code
    /// still holds a pointer to it.
    /// </summary>
    protected HookProc hookProc;

    /// <summary>
    /// Stays zero until Install runs. CallNextHookEx receives it on every callback.
    /// </summary>
    protected IntPtr hookHandle = IntPtr.Zero;

    protected HookType hookType;

    private event HookEventHandler eventFiringHandler;

    #endregion

    #region Constructors

    public WindowHook(HookType p_HookType)
    {
        hookHandle = IntPtr.Zero;
        hookProc = null;
        hookType = p_HookType;
        hookProc = new HookProc(HookCallback);
    }

    public WindowHook(HookType p_HookType, HookProc p_HookProc)
    {
        hookHandle = IntPtr.Zero;
        hookProc = null;
        hookType = p_HookType;
        // With a custom proc, HookCallback is not registered, so the hook itself never calls the
        // handlers added through AddHookEventHandler.
        hookProc = p_HookProc;
    }

    #endregion

    #region Methods

    [DllImport("user32.dll")]
    protected extern static int CallNextHookEx(IntPtr pValuep_nCode, int p_wParam, IntPtr p_lParam, IntPtr pValue);

    public void AddHookEventHandler(HookEventHandler p_eventHandler)
    {
        eventFiringHandler += p_eventHandler;
    }

    public void RemoveHookEventHandler(HookEventHandler p_eventHandler)
    {
        eventFiringHandler -= p_eventHandler;
    }

    [DllImport("user32.dll")]
    protected static extern IntPtr SetWindowsHookEx(HookType p_secondParameter, HookProc p_hookProcedure, IntPtr p_thirdParameter, int p_fourthParameter);

    protected int HookCallback(int p_nCode, IntPtr p_wParam, IntPtr p_lParam)
    {
        // Negative codes must be passed straight on without processing, under the Win32 hook
        // rules.
        if (p_nCode >= 0)
        {
            HookEventArgs l_hookEventArgs = new HookEventArgs();
            l_hookEventArgs.message = p_nCode;
            l_hookEventArgs.lParam = p_wParam;
            l_hookEventArgs.wParam = p_lParam;

            RaiseHookEvent(l_hookEventArgs);   //Fire event that we have captured
        }

        return CallNextHookEx(hookHandle, p_nCode, p_wParam, p_lParam);
    }

    public void Install()
    {
        // A zero module handle and the current thread id make this a hook on the calling thread
        // only.
        hookHandle = SetWindowsHookEx(hookType, hookProc, IntPtr.Zero, AppDomain.GetCurrentThreadId());
    }

    protected void RaiseHookEvent(HookEventArgs p_event)
    {
        // With no handlers attached, the event is simply not raised.
        if (this.eventFiringHandler == null)
            return;

        this.eventFiringHandler(this, p_event);
    }

    [DllImport("user32.dll")]
    protected static extern int UnhookWindowsHookEx(IntPtr pValuep_nCode);

    public void Uninstall()
    {
        UnhookWindowsHookEx(hookHandle);
    }

    #endregion

    #region Nested Types

    public delegate int HookProc(int p_nCode, IntPtr p_wParam, IntPtr p_lParam);

    #region Nested type: HookEventArgs

    public sealed class HookEventArgs : EventArgs
    {
        public int message;
        public IntPtr wParam;
        public IntPtr lParam;
    }

    #endregion

    #region Nested type: HookEventHandler

    public delegate void HookEventHandler(object p_caller, HookEventArgs p_e);

    #endregion

    #endregion
}

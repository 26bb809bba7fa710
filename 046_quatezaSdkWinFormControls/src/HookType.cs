/// <summary>
/// Hook kinds of SetWindowsHookEx that WindowHook installs (values of the Windows API).
/// </summary>
internal enum HookType
{
	WH_CBT = 5
}

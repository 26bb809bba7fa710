/// <summary>
/// CBT hook codes that WindowWatcherControl tells apart (values of the Windows API).
/// </summary>
internal enum WindowMessageKind
{
	HCBT_CREATEWND = 3,
	HCBT_DESTROYWND = 4,
	HCBT_ACTIVATE = 5
}

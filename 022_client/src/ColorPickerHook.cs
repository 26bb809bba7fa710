using System;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// The system colour dialog (comdlg32 ChooseColor) for an owner window, opened with a default
/// colour and a hue index that the owner hands on as its custom data.
/// </summary>
internal sealed class ColorPickerHook : IDisposable
{
	private const int CC_RGBINIT = 0x1;
	private const int CC_FULLOPEN = 0x2;

	private readonly IntPtr owner;
	private readonly IntPtr customColors = Marshal.AllocCoTaskMem(16 * sizeof(int));
	private Color defaultColor = Color.Black;
	private int hueIndex;
	private Color selectedColor;

	public ColorPickerHook(IntPtr owner)
	{
		this.owner = owner;
		Marshal.Copy(new int[16], 0, customColors, 16);
	}

	public void SetDefaultColor(Color color)
	{
		defaultColor = color;
	}

	public void SetHueIndex(int index)
	{
		hueIndex = index;
	}

	public Color GetSelectedColor()
	{
		return selectedColor;
	}

	/// <summary>
	/// Shows the dialog; true when the user confirmed a colour.
	/// </summary>
	public bool ApplyToWindow()
	{
		NativeInfo info = new NativeInfo();
		info.lStructSize = Marshal.SizeOf(typeof(NativeInfo));
		info.hwndOwner = owner;
		info.rgbResult = ColorTranslator.ToWin32(defaultColor);
		info.lpCustColors = customColors;
		info.Flags = CC_RGBINIT | CC_FULLOPEN;
		info.lCustData = new IntPtr(hueIndex);
		if (!NativeMethods.ChooseColor(ref info))
		{
			return false;
		}
		selectedColor = ColorTranslator.FromWin32(info.rgbResult);
		return true;
	}

	public void Dispose()
	{
		Marshal.FreeCoTaskMem(customColors);
	}
}

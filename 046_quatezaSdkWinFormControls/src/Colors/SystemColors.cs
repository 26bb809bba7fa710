/*
 * Reads and changes the Windows system color of each element named by SysColorEnum through the
 * user32 GetSysColor and SetSysColors calls. When setting, each Color is converted to a Win32
 * color value and all changes go out in one native call. The single-color setter wraps its pair in
 * a one-item list. Reading converts the native value back to a Color.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

using quateza.Sdk.WinFormControls.Exceptions;

namespace quateza.Sdk.WinFormControls.Colors
{
  public static class SystemColors
  {
    /// <summary>
    /// Each member's position is cast to int and passed as the native element index (SCROLLBAR is
    /// 0, BTNHIGHLIGHT is 20), so the order must stay as it is.
    /// </summary>
    public enum SysColorEnum
    {
      SCROLLBAR,
      BACKGROUND,
      ACTIVECAPTION,
      INACTIVECAPTION,
      MENU,
      WINDOW,
      WINDOWFRAME,
      MENUTEXT,
      WINDOWTEXT,
      CAPTIONTEXT,
      ACTIVEBORDER,
      INACTIVEBORDER,
      APPWORKSPACE,
      HIGHLIGHT,
      HIGHLIGHTTEXT,
      BTNFACE,
      BTNSHADOW,
      GRAYTEXT,
      BTNTEXT,
      INACTIVECAPTIONTEXT,
      BTNHIGHLIGHT
    };

    /// <summary>
    /// Sets the system colors.
    /// </summary>
    /// <param name="changes">The changes.</param>
    /// <exception cref="Exceptions.WinFormException">throws a win form exception in case of errors</exception>
    public static void SetSystemColors(List<KeyValuePair<SysColorEnum, Color>> changes)
    {
      int[] elements = new int[changes.Count];
      int[] colors = new int[changes.Count];

      // A null list throws here on Count; the two arrays are filled index for index, so element i
      // gets color i.
      for (int i = 0; i < changes.Count; i += 1)
      {
        elements[i] = (int)changes[i].Key;
        colors[i] = ColorTranslator.ToWin32(changes[i].Value);
      }

      // A false return from the native call raises WinFormException.
      if (!SetSysColors(elements.Length, elements, colors))
      {
        throw new WinFormException("failed in setting the system color!");
      }
    }

    public static Color GetSystemcolor(SysColorEnum element)
    {
      return ColorTranslator.FromWin32(GetSysColor((int)element));
    }

    public static void SetSystemColor(SysColorEnum element, Color color)
    {
      SetSystemColors(new List<KeyValuePair<SysColorEnum, Color>>{new KeyValuePair<SysColorEnum, Color>(element, color)});
    }

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool SetSysColors(int numColorElements, int[] colorElements, int[] newColors);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern int GetSysColor(int el);
  }
}

/*
 * Puts one ColorPickerControl inside the menu by wrapping it in a ToolStripControlHost item that
 * is added at construction; GetHostedControl returns that picker.
 */
using System.Drawing;
using System.Windows.Forms;

internal sealed class HostedControlToolStrip : ActionMenu
{
   private readonly HostedControlItem m_item = new HostedControlItem();

   public HostedControlToolStrip()
   {
      Items.Add(m_item);
   }

   public ColorPickerControl GetHostedControl()
   {
      return m_item.GetControl();
   }

   internal sealed class HostedControlItem : ToolStripControlHost
   {
      public HostedControlItem()
         : base(new ColorPickerControl())
      {
      }

      public ColorPickerControl GetControl()
      {
         return Control as ColorPickerControl;
      }

      /// <summary>
      /// Ignores the constraining size and uses the picker's own Size, so the menu grows to fit the
      /// whole picker.
      /// </summary>
      public override Size GetPreferredSize(Size constrainingSize)
      {
         return GetControl().Size;
      }
   }
}

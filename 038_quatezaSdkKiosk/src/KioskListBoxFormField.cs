using System.Collections.Generic;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// List box field: the item-based field slots only.
    /// </summary>
    public class KioskListBoxFormField : KioskItemBasedFormField
    {
        public KioskListBoxFormField() : base()
        {
        }

        public KioskListBoxFormField(List<KioskFormFieldListItem> items) : base(items)
        {
        }
    }
}

/*
 * Extends cached-image rendering with text overlays: the base bitmap is produced first, then each
 * TextOverlay_v1 draws itself onto it in list order, so later texts paint over earlier ones.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    [KnownType(typeof(SignImageDescriptor_v1))]
    public class ImageDescriptorWithText_v1 : ImageDescriptor_v1
    {
        [DataMember]
        public List<TextOverlay_v1> Texts { get; set; }

        public override Bitmap RenderBitmap(Color optionalBackgroundColor)
        {
            Bitmap result = base.RenderBitmap(optionalBackgroundColor);
            // A null or empty Texts list skips creating a Graphics and returns the plain base
            // bitmap.
            if (Texts != null && Texts.Count > 0)
            {
                using (Graphics resultGraphics = Graphics.FromImage(result))
                {
                    foreach (TextOverlay_v1 write in Texts)
                    {
                        write.Draw(resultGraphics);
                    }
                }
            }
            return result;
        }
    }
}

/*
 * Float rectangle stored as an origin plus a size; ToString reports the opposite corner computed
 * from them.
 */
namespace quateza.WorkstepController.Types
{
    public class RectangleFloat
    {
        public RectangleFloat() { }

        public RectangleFloat(float x, float y, float width, float height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public override string ToString()
        {
            // For example, X=10, Y=20, Width=5, Height=8 prints (x1:10, y1:20, x2:15, y2:28).
            return $"(x1:{X}, y1:{Y}, x2:{X + Width}, y2:{Y + Height})";
        }
    }
}

namespace quateza.client.Classes.Sop.ServiceTypes
{
    /// <summary>
    /// Simple Rectangle defined by X, Y, Width and Height
    /// </summary>
    public class SimpleRectangle
    {
        /// <summary>
        /// Integer values, measured in pixels from the upper-left corner.
        /// </summary>
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}

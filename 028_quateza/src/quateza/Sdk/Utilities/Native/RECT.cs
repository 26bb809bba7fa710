/*
 * Four int edges laid out in the order Left, Top, Right, Bottom.
 */
namespace quateza.Sdk.Utilities.Native
{
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}

using System;

/// <summary>
///  class to describe an information entry
/// </summary>
internal sealed class SessionInfo
{
    public int Code;

    public int Count;

    public string Label = string.Empty;
}

/// <summary>
///  class to describe a bit map, if an area is occupied or not
/// </summary>
internal sealed class BitGrid
{
    /// <summary>
    ///  number of bits in the bit array (width * height)
    /// </summary>
    private readonly int MaxWidthInPixels;

    /// <summary>
    ///  bit mask teh bit field is based on
    /// </summary>
    private readonly bool[] OccupationBitArray;

    /// <summary>
    ///  height of the rectangle to be considered
    /// </summary>
    private int mHeightInPixels;

    /// <summary>
    ///  width of the rectangle to be considered
    /// </summary>
    private int mWidthInPixels;

    /// <summary>
    ///  constructor, creates a bit map, if an area is occupied or not
    /// </summary>
    /// <param name="width">width of the rectangle to be considered</param>
    /// <param name="height">height of the rectangle to be considered</param>
    public BitGrid(int width, int height)
    {
        // Width must be stored before any Get or Set, because every offset is computed as x + y *
        // width.
        this.WidthInPixels = width;
        this.HeightInPixels = height;
        // Cell count, for example 4 x 3 gives 12. A negative product makes the array allocation
        // below throw.
        this.MaxWidthInPixels = width * height;
        this.OccupationBitArray = new bool[this.MaxWidthInPixels];
        // Resets every one of the width * height cells to unoccupied.
        this.Clear();
    }

    /// <summary>
    ///  width of the rectangle to be considered
    /// </summary>
    /// <seealso cref="mWidthInPixels"/>
    private int WidthInPixels
    {
        get
        {
            return this.mWidthInPixels;
        }
        set
        {
            this.mWidthInPixels = value;
        }
    }

    /// <summary>
    ///  height of the rectangle to be considered
    /// </summary>
    /// <seealso cref="mHeightInPixels"/>
    private int HeightInPixels
    {
        get
        {
            return this.mHeightInPixels;
        }
        set
        {
            this.mHeightInPixels = value;
        }
    }

    /// <summary>
    ///  test, if an area is occupied or not
    /// </summary>
    /// <param name="x">x postion of the point to be tested</param>
    /// <param name="y">y postion of the point to be tested</param>
    /// <returns>returns true, if the point (x, y) is occupied. returns false otherwise.</returns>
    public bool Get(int x, int y)
    {
        // Cells are stored row by row. With width 4, (1, 2) maps to 1 + 2 * 4 = 9.
        int offsetInPixels = x + (y * this.WidthInPixels);
        bool result;
        // Only the upper bound of the whole array is checked here. A negative offset fails at the
        // array access instead, with the runtime's own index exception.
        if (offsetInPixels < this.OccupationBitArray.Length)
        {
            result = this.OccupationBitArray[offsetInPixels];
        }
        else
        {
            throw new Exception(
                StringResourceCache.GetCachedString(-1440389256) + x + StringResourceCache.GetCachedString(-1440389290) + 
                y + StringResourceCache.GetCachedString(-1440390996) + this.WidthInPixels + 
                StringResourceCache.GetCachedString(-1440390982) + this.HeightInPixels);
        }
        return result;
    }

    /// <summary>
    ///  Set the occupation bit for a certain position in the occupationmap
    /// </summary>
    /// <param name="val">new bit value at the certain position</param>
    /// <param name="x">x postion of the point to be set</param>
    /// <param name="y">y postion of the point to be set</param>
    public void Set(bool val, int x, int y)
    {
        // Uses the same row-by-row offset and bound check as Get, so both methods address the same
        // cell for a given (x, y).
        int offsetInPixels = x + (y * this.WidthInPixels);
        if (offsetInPixels < this.OccupationBitArray.Length)
        {
            this.OccupationBitArray[offsetInPixels] = val;
            return;
        }
        throw new Exception(
            StringResourceCache.GetCachedString(-1440390992) + x + StringResourceCache.GetCachedString(-1440389290) + y + 
            StringResourceCache.GetCachedString(-1440390996) + this.WidthInPixels + StringResourceCache.GetCachedString(-1440390982) + 
            this.HeightInPixels);
    }

    /// <summary>
    ///  initializes the bit field
    /// </summary>
    public void Clear()
    {
        // Loops over the stored cell count rather than recomputing it from the current width and
        // height.
        for (int num = 0; num < this.MaxWidthInPixels; num++)
        {
            this.OccupationBitArray[num] = false;
        }
    }
}

/*
 * Stores a fixed width-by-height grid of booleans in one flat row-major array, read and written by
 * x/y coordinate, with an exception for an index past the end.
 */
using System;

internal sealed class BitMatrix
{
	private readonly int size;
	private readonly bool[] cells;
	private int width;
	private int height;

	public BitMatrix(int width, int height)
	{
		this.width = width;
		this.height = height;
		this.size = width * height;
		this.cells = new bool[this.size];
		this.Clear();
	}

	public void Clear()
	{
		for (int i = 0; i < this.size; i++)
			this.cells[i] = false;
	}

	public bool GetCell(int x, int y)
	{
		// The index is row-major and only the flat index is tested against size: for a 4x3 matrix,
		// cell (1,2) gives 1 + 2*4 = 9, which is below 12 and is accepted.
		int index = x + y * this.width;
		if (index < this.size)
			return this.cells[index];

		throw new Exception("Cannot read cell " + x.ToString() + "/" + y.ToString() + " outside of matrix " + this.width.ToString() + "x" + this.height.ToString());
	}

	public void SetCell(bool value, int x, int y)
	{
		int index = x + y * this.width;
		if (index < this.size)
		{
			this.cells[index] = value;
			return;
		}

		throw new Exception("Cannot write cell " + x.ToString() + "/" + y.ToString() + " outside of matrix " + this.width.ToString() + "x" + this.height.ToString());
	}
}
